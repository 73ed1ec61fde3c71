using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities;

/// <summary>
/// Base grip that records which part of the mark a grip controls.
/// </summary>
public class FragmentGrip : GripData
{
    public GripTypeEnum PointType { get; set; }

    public FragmentGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
    {
        GripPoint = point;
        PointType = type;
    }
}

/*
 * Base grip for an axis-arc polyline: it stores the grip point, the polyline the grip belongs to
 * and a GripTypeEnum, which derived grips pass to their jigs. It also exposes the active
 * document's editor for starting drags.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    internal class AxisArcGrip : GripData
    {
        public AxisArcGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
            Polyline = pline;
        }
        public Editor Editor => Application.DocumentManager.MdiActiveDocument.Editor;
        public Polyline Polyline { get; }
        public GripTypeEnum PointType { get; set; }
    }
}

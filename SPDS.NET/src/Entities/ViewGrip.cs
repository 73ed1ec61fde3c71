/*
 * Base grip for view entities that carries a GripTypeEnum, which lets move handling tell which
 * part of the entity a grip drags.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    #endregion Using Directives

    public class ViewGrip : GripData
    {
        #region Constructors

        public ViewGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        #endregion Constructors

        #region Properties

        public GripTypeEnum PointType { get; set; }

        #endregion Properties
    }
}

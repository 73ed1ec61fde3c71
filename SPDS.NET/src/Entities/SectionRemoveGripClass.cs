/*
 * Provides a minus-shaped grip that, when clicked, deletes one vertex of the polyline it belongs
 * to. OnHotGrip scans the vertices in order for the first one lying at a fixed offset from the
 * grip point and removes it, but only while the polyline keeps more than two vertices. The change
 * is committed only when the entity is a polyline. The grip then returns from hot to warm instead
 * of asking for new grip points.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class SectionRemoveGripClass : SectionGripClass
    {
        private Polyline pline;
        /// <summary>
        /// Sets GripPoint and PointType again after the base constructor.
        /// </summary>
        public SectionRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        public override ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Entity _ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                _ent = (Entity)trans.GetObject(_entid, OpenMode.ForWrite);
                if (_ent is Polyline)
                {
                    pline = (Polyline)_ent;
                    for (int i = 0; i < pline.NumberOfVertices; i++)
                    {
                        // The grip sits offset from its vertex, 2 units left and 2 up, so a grip
                        // at (10, 10) matches a vertex at (12, 8). Both coordinates must be
                        // exactly equal, with no tolerance.
                        if (pline.GetPoint3dAt(i).X == GripPoint.X + 2.0d)
                        {
                            if (pline.GetPoint3dAt(i).Y == GripPoint.Y - 2.0d)
                            {
                                // A polyline with only two vertices is left as it is; after one
                                // removal the search stops.
                                if (pline.NumberOfVertices > 2)
                                {
                                    pline.RemoveVertexAt(i);
                                    break;
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
            }
            return ReturnValue.GripHotToWarm;
        }
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection res = new Point3dCollection();

            // GripMinus returns the outline of the minus sign, sized from the grip's pixel size
            // around GripPoint.
            res = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);

            // Drawn filled first, then outlined in the border color.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(res);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(res);
            return true;
        }
    }
}

/*
 * Draws the axis line's move grip as a filled square with an outline in BorderColor. The square is
 * turned to the direction of the polyline's first segment, from vertex 0 to vertex 1.
 * GripGeometryClass.GripSquare builds the corner points from the grip point, grip size and that
 * angle.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Квадрат перемещения
    /// </summary>
    public class AxisLineMoveGripClass : AxisLineGripClass
    {
        public AxisLineMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Called for each draw of the grip, so the angle is read from the database every time and
        /// the square follows the line as it rotates.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, Autodesk.AutoCAD.DatabaseServices.GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double _ang = 0;

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
            {
                Entity ent = (Entity)acTrans.GetObject(_entid, OpenMode.ForRead);
                // The exact type comparison excludes classes derived from Polyline; for any other
                // entity the angle stays 0 and the square is drawn unrotated.
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pline = (Polyline)ent;
                    // A temporary Line is made only to read its Angle, the direction from vertex 0
                    // to vertex 1 in the XY plane. The Line is disposed at once because it never
                    // enters the database.
                    using (Line line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
                    {
                        _ang = line.Angle;
                    }
                }
                acTrans.Commit();
            }
            Point3dCollection triangle = new Point3dCollection();
            triangle = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, _ang);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(triangle);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(triangle);
            return true;
        }
    }
}

/*
 * Draws the axis line's mid-point grip as a filled rectangle with an outline in BorderColor. The
 * rectangle is turned to match the polyline's first segment, from vertex 0 to vertex 1.
 * GripGeometryClass.GripRectangle builds the corners from the grip point, grip size and that
 * angle.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;


namespace SPDS.NET.Entities
{  
    /// <summary>
    /// Прямоугольник mid-точки
    /// </summary>
    public class AxisLineMoveMidGripClass : AxisLineGripClass
    {
        public AxisLineMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, Autodesk.AutoCAD.DatabaseServices.GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double _ang = 0;

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
            {
                Entity ent = (Entity)acTrans.GetObject(_entid, OpenMode.ForRead);
                // Only an object whose type is exactly Polyline sets the angle; any other entity
                // leaves it at 0, so the rectangle is drawn unrotated.
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pline = (Polyline)ent;
                    // The temporary, non-database Line exists only to read the XY-plane angle from
                    // vertex 0 to vertex 1, and is disposed straight after.
                    using (Line line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
                    {
                        _ang = line.Angle;
                    }
                }
                acTrans.Commit();
            }
            Point3dCollection triangle = new Point3dCollection();
            triangle = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(triangle);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(triangle);
            return true;
        }
    }
}

/*
 * Draws the axis line's end stretch grip as a filled triangle with an outline in BorderColor. The
 * triangle's angle is the polyline's first-segment direction minus a quarter turn.
 * GripGeometryClass.GripTriangle builds the points from the grip point, grip size and that angle.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;


namespace SPDS.NET.Entities
{
    /// <summary>
    /// Треугольник End
    /// без связи с конечной точкой
    /// </summary>
    public class AxisLineStretchEndGripClass : AxisLineGripClass
    {
        public AxisLineStretchEndGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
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
                // Only an exact Polyline gives the angle; for any other entity _ang stays 0, so
                // the triangle is drawn at -π/2.
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pline = (Polyline)ent;
                    using (Line line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
                    {
                        _ang = line.Angle;
                    }
                }
                acTrans.Commit();
            }
            Point3dCollection triangle = new Point3dCollection();

            // Subtracting π/2 turns the triangle a quarter turn from the segment direction. For a
            // segment along +X (_ang 0) it is drawn at -π/2; the start grip uses +π/2, so the two
            // triangles differ by π.
            triangle = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang - Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(triangle);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(triangle);
            return true;
        }
    }
}

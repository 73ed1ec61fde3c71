/*
 * Draws the axis line's start stretch grip as a filled triangle with an outline in BorderColor.
 * The triangle's angle is the polyline's first-segment direction, from vertex 0 to vertex 1, plus
 * a quarter turn. GripGeometryClass.GripTriangle builds the points from the grip point, grip size
 * and that angle.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Треугольник Start
    /// без связи с начальной точкой
    /// </summary>
    public class AxisLineStretchStartGripClass : AxisLineGripClass
    {
        public AxisLineStretchStartGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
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
                // Only an object whose type is exactly Polyline sets the angle; otherwise _ang
                // stays 0 and the triangle is drawn at π/2.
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
            
            // Adding π/2 turns the triangle a quarter turn from the segment direction. For a
            // segment along +Y (_ang π/2) it is drawn at π; the end grip uses -π/2 and would be at
            // 0, half a turn apart.
            triangle = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang + Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(triangle);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(triangle);

            return true;
        }

  
    }
}

/*
 * Grip for view labels that draws itself as a filled square turned to the direction of the label
 * polyline's first segment, then outlines the same square in the border colour.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class ViewLabelMoveGripClass : ViewLabelGripClass
    {
        public ViewLabelMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double _angle = 0;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (var trans = new OpenCloseTransaction())
            {
                Entity ds5 = (Entity)trans.GetObject(_entid, OpenMode.ForRead);
                // The exact-type test skips any class derived from Polyline, leaving the angle at
                // 0 and the square unrotated.
                if (object.Equals(typeof(Polyline), ds5.GetType()))
                {
                    Polyline pline = (Polyline)ds5;
                    // The angle runs from vertex 0 to vertex 1, so vertices (0,0) and (1,1) give
                    // π/4.
                    Line _tmpLine = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                    _angle = _tmpLine.Angle;
                }
                trans.Commit();
            }


            Point3dCollection pts = new Point3dCollection();
            pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, _angle);
            // Filling first and then drawing unfilled in BorderColor gives a solid square with an
            // edge.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }
}

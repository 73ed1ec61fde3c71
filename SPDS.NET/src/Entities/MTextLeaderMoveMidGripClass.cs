/*
 * Rectangle grip drawn across the leader direction. Unlike the square grip, it stores no angle: on
 * every draw it opens the entity, takes the start-to-end angle of a plain Polyline, and draws the
 * rectangle turned a quarter turn from it, first filled and then outlined.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class MTextLeaderMoveMidGripClass : MTextLeaderGripClass
    {
        #region Constructors (1) 

        public MTextLeaderMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        #endregion Constructors 

        #region Methods (1) 

        // Public Methods (1) 

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // Stays 0 when the entity is not exactly a Polyline, so the rectangle is then drawn at
            // π/2.
            double angle = 0;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            // Every redraw opens the entity in its own short read-only transaction.
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity entity = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                // This is an exact type match, so types derived from Polyline keep angle 0.
                if (typeof(Polyline).Equals(entity.GetType()))
                {
                    Polyline pline = (Polyline)entity;
                    Line line = new Line(pline.StartPoint, pline.EndPoint);
                    // The Line angle is measured in radians in its plane, from polyline start to
                    // end.
                    angle = line.Angle;
                }
                tr.Commit();
            }

            Point3dCollection point3dCollection = new Point3dCollection();
            // Adding π/2 turns the rectangle across the segment. For example, a horizontal leader
            // at angle 0 gives a rectangle at π/2.
            point3dCollection = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle + (Math.PI / 2));
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(point3dCollection);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(point3dCollection);
            return true;
        }

        #endregion Methods 
    }
}

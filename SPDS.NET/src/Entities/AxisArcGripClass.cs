/*
 * Draws custom grip glyphs for a polyline-based arc axis. A shared base grip stores the grip point
 * and a GripTypeEnum role, which the grip overrule switches on when grips move, and it can look up
 * an entity's coordinate system. Each subclass draws one shape from GripGeometryClass: a square, a
 * rectangle or a triangle. The shape's rotation is either passed in at construction or worked out
 * at draw time by reading the polyline through a short read-only OpenCloseTransaction. Every draw
 * fills the polygon first and then outlines the same points in the border colour.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// PointType is the only state this adds to GripData; MoveGripPointsAt in the overrule reads it
    /// to choose which polyline vertices to shift.
    /// </summary>
    public class AxisArcGripClass : GripData
    {
        public AxisArcGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Falls back to a world-aligned system at the origin when the id is null or the entity is
        /// neither planar nor a Wipeout. For a planar entity the plane is rebuilt from just its
        /// point and normal, so the axes come from the Plane constructor rather than from the
        /// entity. The Wipeout check runs second, so its Orientation origin and normalized Z axis
        /// replace any planar result.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane p = ent.GetPlane();
                            Plane p1 = new Plane(p.PointOnPlane, p.Normal);
                            ecs = p1.GetCoordinateSystem();
                        }

                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d cs = (ent as Wipeout).Orientation;
                            Plane p1 = new Plane(cs.Origin, cs.Zaxis.GetNormal());
                            ecs = p1.GetCoordinateSystem();
                        }
                    }

                    // The entity was opened only for read, so this commit changes nothing in the
                    // database.
                    tr.Commit();
                }
            }
            return ecs;
        }
    }

    public class AxisArcMoveGripClass : AxisArcGripClass
    {
        /// <summary>
        /// Rotation in radians passed to GripSquare; the overrule supplies the arc's start or end
        /// angle for end grips and 0 for the centre grip.
        /// </summary>
        private readonly double angle;

        public AxisArcMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(
            _point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Corner points come from GripGeometryClass, using the pixel grip size, the grip point and
        /// the stored angle. The polygon is filled with whatever colour the traits already hold,
        /// then drawn again unfilled in BorderColor on top. Returning true reports that the grip
        /// was drawn here.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pts = new Point3dCollection();
            pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }

    public class AxisArcMoveMidGripClass : AxisArcGripClass
    {
        public AxisArcMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point,
            _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // Stays 0 unless the entity is exactly a Polyline, because subclasses fail the GetType
            // test; the rectangle is then turned by π/2 only.
            double angle = 0;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (ent.GetType() == typeof(Polyline))
                {
                    Polyline arc = (Polyline)ent;
                    // The circle through the start, the half-length point and the end recovers the
                    // polyline's arc. Adding dev turns its start and end angles, which are
                    // measured from the reference vector, into angles from the X axis of a plane
                    // at the centre with the same normal; for a +Z normal that axis is world X.
                    CircularArc3d ca = new CircularArc3d(arc.StartPoint, arc.GetPointAtDist(arc.Length / 2),
                        arc.EndPoint);
                    double dev = ca.ReferenceVector.AngleOnPlane(new Plane(ca.Center, ca.Normal));
                    double stAn = ca.StartAngle + dev;
                    double enAn = ca.EndAngle + dev;
                    // Half the sweep between the two angles: start 0.5 and end 2.5 give 1.0, and
                    // the rectangle is then drawn at 1.0 + π/2.
                    angle = (enAn - stAn) / 2;
                }

                tr.Commit();
            }

            Point3dCollection pts = new Point3dCollection();
            pts = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint,
                angle + Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }

    public class AxisArcStretchStartGripClass : AxisArcGripClass
    {
        public AxisArcStretchStartGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(
            _point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double angle = 0;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (ent.GetType() == typeof(Polyline))
                {
                    Polyline arc = (Polyline)ent;
                    // Angle of the chord from vertex 0 to vertex 1 in the XY plane; reading vertex
                    // 1 requires a polyline with at least two vertices.
                    Line m = new Line(arc.GetPoint3dAt(0), arc.GetPoint3dAt(1));
                    angle = m.Angle;
                }

                tr.Commit();
            }

            Point3dCollection pts = new Point3dCollection();
            // +π/2 turns the triangle a quarter turn from the chord direction; the end grip uses
            // −π/2, so the two triangles face opposite ways.
            pts = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle + Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }

    public class AxisArcStretchEndGripClass : AxisArcGripClass
    {
        public AxisArcStretchEndGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(
            _point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double angle = 0;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (ent.GetType() == typeof(Polyline))
                {
                    Polyline arc = (Polyline)ent;
                    Line m = new Line(arc.GetPoint3dAt(0), arc.GetPoint3dAt(1));
                    angle = m.Angle;
                }

                tr.Commit();
            }

            Point3dCollection pts = new Point3dCollection();
            // Same chord angle as the start grip, but turned −π/2, a half turn from the start
            // triangle's rotation.
            pts = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle - Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }
}

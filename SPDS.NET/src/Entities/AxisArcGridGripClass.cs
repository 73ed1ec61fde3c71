/*
 * Defines the grip markers for a polyline that carries an arc (polar) axis grid. Each grip stores
 * its position and a PointType tag, which the grip overrule uses to decide what a drag changes.
 * Every ViewportDraw override asks GripGeometryClass for an outline (square, rectangle or
 * triangle) turned by an angle. It draws that outline once filled and once as an edge in the
 * border color. The move and radial-move grips read that angle from the polyline's first segment
 * each time they draw. The other grips receive it in their constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using System;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Base of all the grid grips: adds the PointType tag on top of GripData, so MoveGripPointsAt
    /// can switch on it to pick which grid value a drag edits.
    /// </summary>
    public class AxisArcGridGripClass : GripData
    {
        public AxisArcGridGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Defaults to None; a None grip matches no case in the overrule's move switch, so dragging
        /// it changes nothing.
        /// </summary>
        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Starts from the world XY system and keeps it for a null id or for an entity that is
        /// neither planar nor a Wipeout. The entity is opened read-only in an OpenCloseTransaction,
        /// and the commit only closes it.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)trans.GetObject(entityId, OpenMode.ForRead);

                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane plane = ent.GetPlane();
                            // The plane is rebuilt from point and normal alone, so its in-plane
                            // axes come from the normal rather than from the entity's own axes.
                            Plane plane2 = new Plane(plane.PointOnPlane, plane.Normal);
                            ecs = plane2.GetCoordinateSystem();
                        }

                        // Checked after the planar case, so for a Wipeout its own orientation
                        // replaces any plane result.
                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d csRW = (ent as Wipeout).Orientation;
                            Plane rw = new Plane(csRW.Origin, csRW.Zaxis.GetNormal());
                            ecs = rw.GetCoordinateSystem();
                        }
                    }
                    trans.Commit();
                }
            }
            return ecs;
        }
    }


    public class AxisArcGridMoveGripClass : AxisArcGridGripClass
    {
        public AxisArcGridMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Reads the direction of the first polyline segment (vertex 0 to 1) on every draw, so the
        /// square follows the grid's base line after it is moved or rotated; the test matches the
        /// exact Polyline type only, and any other type leaves the angle at 0.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double angle = 0;

            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;

            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Entity ent = (Entity)trans.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline).Equals(ent.GetType()))
                {
                    Polyline poly = (Polyline)ent;
                    Line line = new Line(poly.GetPoint3dAt(0), poly.GetPoint3dAt(1));
                    angle = line.Angle;
                }
                trans.Commit();
            }

            Point3dCollection grip = new Point3dCollection();
            grip = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            // Fill first, then switch FillNever and draw the same points again in the border
            // color, so the edge lies on top of the fill; without the reset the second pass would
            // fill again.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(grip);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(grip);

            return true;
        }
    }

    public class AxisArcGridMoveMidGripClass : AxisArcGridGripClass
    {
        /// <summary>
        /// Radians, fixed at construction; the overrule passes the polar axis direction, so the
        /// rectangle lines up with its axis.
        /// </summary>
        private double angle;
        public AxisArcGridMoveMidGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection grip = new Point3dCollection();
            grip = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(grip);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(grip);

            return true;
        }
    }

    public class AxisArcGridRadialMoveMidGripClass : AxisArcGridGripClass
    {
        public AxisArcGridRadialMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double angle = 0;

            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;

            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Entity ent = (Entity)trans.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline).Equals(ent.GetType()))
                {
                    Polyline poly = (Polyline)ent;
                    Line line = new Line(poly.GetPoint3dAt(0), poly.GetPoint3dAt(1));
                    // A quarter turn is added, so this rectangle lies across the base segment
                    // instead of along it as the move grip's square does.
                    angle = line.Angle + Math.PI / 2;
                }
                trans.Commit();
            }

            Point3dCollection grip = new Point3dCollection();
            grip = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(grip);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(grip);

            return true;
        }
    }

    public class AxisArcGridStretchStartGripClass : AxisArcGridGripClass
    {
        /// <summary>
        /// Axis direction in radians, given by the overrule for the polar axis this grip stretches.
        /// </summary>
        private double angle;
        public AxisArcGridStretchStartGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection grip = new Point3dCollection();
            // A quarter turn is added here, and the end grip subtracts one, so for the same axis
            // the start and end triangles point half a turn apart.
            grip = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle + Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(grip);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(grip);

            return true;
        }
    }

    public class AxisArcGridStretchEndGripClass : AxisArcGridGripClass
    {
        private double angle;
        public AxisArcGridStretchEndGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection grip = new Point3dCollection();
            grip = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle - Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(grip);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(grip);

            return true;
        }
    }
}

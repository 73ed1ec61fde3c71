/*
 * Defines the grip markers a positional leader shows: a base grip that carries a grip type, and
 * two kinds that draw themselves. The overrule's MoveGripPointsAt switches on the stored
 * GripTypeEnum to decide what a drag edits. The move grip draws a square turned by an angle fixed
 * when it is built. The mid grip works out its angle at draw time from the entity's own geometry.
 * Both draw the same polygon twice, once filled and once as an outline in the border colour.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

using SPDS.NET;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class PosLeaderGripClass : GripData
    {
        public PosLeaderGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// MoveGripPointsAt reads only this value to tell grips apart; the default None matches no
        /// case there, so a grip left at None moves nothing.
        /// </summary>
        public GripTypeEnum PointType { get; set; }
        /// <summary>
        /// Starts from the world XY system and replaces it when the entity opens. A planar entity
        /// gives a system on its own plane. A Wipeout's orientation is checked afterwards, so for a
        /// Wipeout it overrides the planar result. A null id returns the world system unchanged.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                // The entity is only read, but the transaction is still committed.
                using (OpenCloseTransaction oct = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)oct.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane plane = ent.GetPlane();
                            // Only the point and normal are kept, so the returned axes are the
                            // ones Plane derives from the normal, not the entity's own in-plane
                            // axes.
                            Plane pl = new Plane(plane.PointOnPlane, plane.Normal);
                            ecs = pl.GetCoordinateSystem();
                        }
                        if (ent is Wipeout)
                        {
                            //Получим вектор выравнивания вайпаута
                            CoordinateSystem3d xrefOrient = (ent as Wipeout).Orientation;
                            Plane plane = new Plane(xrefOrient.Origin, xrefOrient.Zaxis.GetNormal());
                            ecs = plane.GetCoordinateSystem();
                        }
                    }
                    oct.Commit();
                }
            }
            return ecs;
        }
    }

    public class PosLeaderMoveGripClass : PosLeaderGripClass
    {
        /// <summary>
        /// Rotation in radians handed to GripSquare; the overrule passes the leader line's angle or
        /// π.
        /// </summary>
        private double angle;

        public PosLeaderMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pts = new Point3dCollection();
            // Corner points come from GripGeometryClass.GripSquare, using this grip's position,
            // the grip size in pixels and the stored angle.
            pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, this.GripPoint, angle);

            // The filled pass uses whatever colour the traits hold at this point; the second pass
            // sets BorderColor and outlines the same points on top.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }

    public class PosLeaderMoveMidGripClass : PosLeaderGripClass
    {
        public PosLeaderMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// The angle stays 0 unless the entity is exactly a Polyline (a subclass fails the type
        /// equality) and its midpoint by length lies off the chord from start to end.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double angle = 0;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction oct = new OpenCloseTransaction())
            {
                Entity workEntity = (Entity)oct.GetObject(_entid, OpenMode.ForRead);
                if (Equals(typeof(Polyline), workEntity.GetType()))
                {
                    Polyline polyLine = (Polyline)workEntity;
                    Point3d midPoint = polyLine.GetPointAtDist(polyLine.Length / 2);
                    // A non-zero cross product means start, midpoint and end are not collinear,
                    // which CircularArc3d needs in order to pass an arc through the three points.
                    if (!(midPoint - polyLine.StartPoint).CrossProduct(polyLine.EndPoint - polyLine.StartPoint).IsZeroLength())
                    {
                        CircularArc3d arc = new CircularArc3d(
                            polyLine.StartPoint,
                            midPoint,
                            polyLine.EndPoint);
                        double plane = arc.ReferenceVector.AngleOnPlane(new Plane(arc.Center, arc.Normal));
                        double startAng = arc.StartAngle + plane;
                        double endAng = arc.EndAngle + plane;
                        // Half the difference between end and start angles: for an arc running
                        // from 0 to π this gives π/2, and the rectangle below is then turned by π.
                        angle = (endAng - startAng) / 2;
                    }
                }
                oct.Commit();
            }

            Point3dCollection pts = new Point3dCollection();
            // The quarter turn is added in every case, so a straight polyline still gets its
            // rectangle turned by π/2.
            pts = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, this.GripPoint, angle + Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }
}

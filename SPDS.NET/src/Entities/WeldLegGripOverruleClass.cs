/*
 * Replaces the default grips of a polyline carrying weld-leg extended data with three custom
 * square grips on its first three vertices, and applies their drags. Dragging the start grip
 * translates the shape. Dragging either other grip sets a new leg length, applies it to both legs
 * from vertex 0 and writes it back to the extended data. GetGripPoints creates the grips that
 * MoveGripPointsAt later receives, and MoveGripPointsAt tells them apart by their GripTypeEnum
 * value.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class WeldLegGripOverruleClass : GripOverrule
    {
        public static WeldLegGripOverruleClass Instance = new WeldLegGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // Any entity that is not a Polyline makes this cast throw an InvalidCastException.
            Polyline p = (Polyline)entity;
            WeldLegClass t = new WeldLegClass();

            // Custom grips are returned only when the polyline has at least three vertices,
            // carries the weld-leg key and its data reads into t; otherwise the base grips are
            // used.
            if (p.NumberOfVertices > 2 && XDataClass.IsEntHasXData(p, XDataClass.XDataKeyWeldLeg) && XDataClass.XDataRead(p, out t))
            {
                // Angle 0 draws axis-aligned squares, and each grip records its vertex role so
                // MoveGripPointsAt can dispatch on it.
                WeldLegMoveGripClass g1 = new WeldLegMoveGripClass(p.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
                WeldLegMoveGripClass g2 = new WeldLegMoveGripClass(p.GetPoint3dAt(1), 0, GripTypeEnum.MainMid);
                WeldLegMoveGripClass g3 = new WeldLegMoveGripClass(p.GetPoint3dAt(2), 0, GripTypeEnum.MainEnd);

                grips.Add(g1);
                grips.Add(g2);
                grips.Add(g3);
                // Returning here keeps the base grips out, so only these three appear.
                return;
            }

            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // An empty collection means nothing is being dragged, so the polyline is left
            // unchanged.
            if (grips.Count == 0)
                return;

            Polyline p = (Polyline)_ent;
            WeldLegClass t = new WeldLegClass();

            // Only the first grip decides between the custom path and the base behaviour.
            if (grips[0] is WelLegGripClass gr1)
            {
                // If the weld-leg data cannot be read, the method returns without moving anything
                // and without calling the base.
                if (p.NumberOfVertices > 2 && XDataClass.IsEntHasXData(p, XDataClass.XDataKeyWeldLeg) && XDataClass.XDataRead(p, out t))
                {
                    // Each selected grip is applied in turn with the same offset.
                    foreach (WelLegGripClass g in grips)
                    {
                        switch (g.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                // The start grip shifts every vertex by the same offset, so leg
                                // lengths and angles are kept.
                                p.SetPointAt(0, SupportClass.Point3dTo2d(p.GetPoint3dAt(0) + offset));
                                p.SetPointAt(1, SupportClass.Point3dTo2d(p.GetPoint3dAt(1) + offset));
                                p.SetPointAt(2, SupportClass.Point3dTo2d(p.GetPoint3dAt(2) + offset));
                                // Vertex 3 is moved as well when the polyline has one.
                                if (p.NumberOfVertices > 3)
                                    p.SetPointAt(3, SupportClass.Point3dTo2d(p.GetPoint3dAt(3) + offset));
                                break;
                            case GripTypeEnum.MainMid:
                                // The new leg length is the distance from vertex 0 to where vertex
                                // 1 is being dragged.
                                Point3d pp1 = p.GetPoint3dAt(1) + offset;
                                double len = p.GetPoint3dAt(0).DistanceTo(pp1);

                                t.CathLen = len;
                                p.SetPointAt(1, SupportClass.Point3dTo2d(p.GetPoint3dAt(1) + offset));
                                // l keeps the current bearing from vertex 0 to vertex 2, and l1 is
                                // a horizontal segment of length CathLen rotated onto that
                                // bearing. For example, with vertex 0 at (0,0), vertex 1 dragged
                                // to (0,3) and vertex 2 at (5,0), CathLen becomes 3, l.Angle is 0
                                // and vertex 2 moves to (3,0).
                                Line l = new Line(p.GetPoint3dAt(0), p.GetPoint3dAt(2));
                                Line l1 = new Line(p.GetPoint3dAt(0), new Point3d(p.GetPoint2dAt(0).X + t.CathLen, p.GetPoint2dAt(0).Y, 0));
                                l1.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, p.GetPoint3dAt(0)));
                                p.SetPointAt(2, SupportClass.Point3dTo2d(l1.EndPoint));

                                // Stores the new CathLen so the extended data matches the
                                // geometry.
                                XDataClass.XDataUpdate(ref p, t);
                                break;
                            case GripTypeEnum.MainEnd:
                                // This mirrors MainMid with the roles swapped: vertex 2 sets the
                                // length, and vertex 1 keeps its bearing from vertex 0.
                                Point3d pp2 = p.GetPoint3dAt(2) + offset;
                                double len1= p.GetPoint3dAt(0).DistanceTo(pp2);

                                t.CathLen = len1;
                                p.SetPointAt(2, SupportClass.Point3dTo2d(p.GetPoint3dAt(2) + offset));
                                Line l2 = new Line(p.GetPoint3dAt(0), p.GetPoint3dAt(1));
                                Line l3 = new Line(p.GetPoint3dAt(0), new Point3d(p.GetPoint2dAt(0).X + t.CathLen, p.GetPoint2dAt(0).Y, 0));
                                l3.TransformBy(Matrix3d.Rotation(l2.Angle, Vector3d.ZAxis, p.GetPoint3dAt(0)));
                                p.SetPointAt(1, SupportClass.Point3dTo2d(l3.EndPoint));

                                XDataClass.XDataUpdate(ref p, t);
                                break;
                            case GripTypeEnum.None:
                                break;
                        }
                    }
                }
                return;
            }

            // Grips not created by this overrule are passed to the default handling.
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }

    public class WelLegGripClass : GripData
    {
        /// <summary>
        /// With the default None type, MoveGripPointsAt ignores the grip.
        /// </summary>
        public WelLegGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Starts from the world XY system and replaces it with the plane of a planar entity. A
        /// Wipeout is checked last, so its own orientation wins.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction transaction = new OpenCloseTransaction())
                {
                    Entity entity = (Entity)transaction.GetObject(entityId, OpenMode.ForRead);

                    if (entity != null)
                    {
                        if (entity.IsPlanar)
                        {
                            Plane plane = entity.GetPlane();
                            Plane plane2 = new Plane(plane.PointOnPlane, plane.Normal);

                            ecs = plane2.GetCoordinateSystem();
                        }

                        if (entity is Wipeout)
                        {
                            CoordinateSystem3d coordinateSystem3d = (entity as Wipeout).Orientation;
                            Plane plane = new Plane(coordinateSystem3d.Origin, coordinateSystem3d.Zaxis.GetNormal());

                            ecs = plane.GetCoordinateSystem();
                        }
                    }

                    // The transaction only reads, and committing it closes the opened entity.
                    transaction.Commit();
                }
            }

            return ecs;
        }
    }

    public class WeldLegMoveGripClass : WelLegGripClass
    {
        /// <summary>
        /// This is the rotation passed to GripSquare when the grip is drawn.
        /// </summary>
        private double angle;

        public WeldLegMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection p3d = new Autodesk.AutoCAD.Geometry.Point3dCollection();

            p3d = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, this.GripPoint, angle);

            // The square is drawn twice: first filled, then as an outline in the border colour.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(p3d);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(p3d);

            // Returning true reports that the grip was drawn here.
            return true;
        }
    }
}

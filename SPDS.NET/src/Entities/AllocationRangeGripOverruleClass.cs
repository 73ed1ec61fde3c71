/*
 * Gives allocation-range polylines three custom grips and turns their drags into changes to the
 * geometry and the XData. GetGripPoints reads the range record from the polyline's XData and
 * places grips on vertices 0, 1 and 2. All three grips are rotated to the angle of the segment
 * from vertex 1 to vertex 2. Without that record, the default grips are used. MoveGripPointsAt
 * reads the same record again and acts on each grip's type: it slides an end vertex along its
 * segment or shifts the whole shape, and writes the new edge lengths back to the XData. The grip
 * classes below carry the type tag that links the two methods, and they draw each grip as a
 * filled, bordered square.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class AllocationRangeGripOverruleClass : GripOverrule
    {
        public AllocationRangeGripOverruleClass() { }

        /// <summary>
        /// Single shared instance of the overrule. The constructor does nothing, so all state comes
        /// from the entity passed to each call.
        /// </summary>
        public static AllocationRangeGripOverruleClass Instance = new AllocationRangeGripOverruleClass();

        public override void GetGripPoints(
            Entity entity,
            GripDataCollection grips,
            double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // Any entity that is not a polyline makes this cast throw, so the overrule must only
            // be given polylines.
            Polyline pline = (Polyline)entity;

            AllocationRangeClass item = new AllocationRangeClass();
            // Custom grips are built only when the polyline has vertices, carries the
            // allocation-range XData key and the record reads back. Otherwise the base grips are
            // kept.
            if (pline.NumberOfVertices > 0
                && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAllocationRange)
                && XDataClass.XDataRead(pline, out item))
            {
                // Add the grips
                Point3d startP = pline.GetPoint3dAt(0);
                Point3d firstP = pline.GetPoint3dAt(1);
                Point3d secondP = pline.GetPoint3dAt(2);
                // The temporary line only supplies the direction from vertex 1 to vertex 2. Its
                // Angle rotates all three grip squares to match that segment.
                Line line = new Line(firstP, secondP);
                // Each grip stores its type (MainStart, MainMid or MainEnd). MoveGripPointsAt
                // switches on that tag, not on the grip's position.
                AllocationRangeMoveGripClass startGrip = new AllocationRangeMoveGripClass(startP, line.Angle, GripTypeEnum.MainStart);
                grips.Add(startGrip);
                AllocationRangeMoveGripClass midGrip = new AllocationRangeMoveGripClass(firstP, line.Angle, GripTypeEnum.MainMid);
                grips.Add(midGrip);
                AllocationRangeMoveGripClass endGrip = new AllocationRangeMoveGripClass(secondP, line.Angle, GripTypeEnum.MainEnd);
                grips.Add(endGrip);
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        public override void MoveGripPointsAt(
            Entity _ent, GripDataCollection grips,
            Vector3d offset, MoveGripPointsFlags bitFlags
        )
        {
            // With no selected grips there is nothing to move.
            if (grips.Count == 0)
            {
                return;
            }

            Polyline pline = (Polyline)_ent;

            AllocationRangeClass item = new AllocationRangeClass();
            // Only the first grip's type is checked. If it is not one of these grips, the whole
            // move is passed to the base overrule.
            AllocationRangeGripClass grip = grips[0] as AllocationRangeGripClass;
            if (grip != null)
            {
                if (pline.NumberOfVertices > 0
                    && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAllocationRange)
                    && XDataClass.XDataRead(pline, out item))
                {
                    // The three vertices are read once before the loop, so each case works from
                    // the positions they had before this move.
                    Point3d startP = pline.GetPoint3dAt(0);
                    Point3d firstP = pline.GetPoint3dAt(1);
                    Point3d secondP = pline.GetPoint3dAt(2);

                    foreach (AllocationRangeGripClass itemGrip in grips)
                    {
                        switch (itemGrip.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                // Project offset to axis (pline) only
                                Line line1 = new Line(startP, firstP);
                                // With extend false, the result is clamped to the segment from
                                // vertex 0 to vertex 1, so the start can slide toward vertex 1 but
                                // not past either end. Example: start (0,0), vertex 1 (10,0) and
                                // offset (3,5) give (3,0) and a FirstEdge of 7.
                                Point3d distancePoint = line1.GetClosestPointTo(
                                    startP + offset,
                                    extend: false);
                                // Set pline point
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(distancePoint));
                                // Update scope first edge
                                item.FirstEdge = distancePoint.DistanceTo(firstP);
                                // Update dictionary
                                XDataClass.XDataUpdate(ref pline, item);
                                break;
                            // Moving the middle grip translates all three vertices. The edge
                            // lengths are measured from vertex 1 and do not change, so the XData
                            // is not rewritten.
                            case GripTypeEnum.MainMid:
                                // Offset the whole alloc range
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(startP + offset));
                                pline.SetPointAt(1, SupportClass.Point3dTo2d(firstP + offset));
                                pline.SetPointAt(2, SupportClass.Point3dTo2d(secondP + offset));
                                break;
                            case GripTypeEnum.MainEnd:
                                // Project offset to axis (pline) only
                                Line line2 = new Line(firstP, secondP);
                                // Same clamping, along the segment from vertex 1 to vertex 2.
                                // Example: vertex 1 (10,0), end (30,0) and offset (-5,2) give
                                // (25,0) and a SecondEdge of 15.
                                Point3d distancePoint2 = line2.GetClosestPointTo(
                                    secondP + offset,
                                    extend: false);
                                // Set pline point
                                pline.SetPointAt(2, SupportClass.Point3dTo2d(distancePoint2));
                                // Update scope second edge
                                item.SecondEdge = distancePoint2.DistanceTo(firstP);
                                // Update dictionary
                                XDataClass.XDataUpdate(ref pline, item);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }

    /// <summary>
    /// Base grip for allocation ranges. It holds the grip point and the type tag that the overrule
    /// reads.
    /// </summary>
    public class AllocationRangeGripClass : GripData
    {
        public AllocationRangeGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        // Import grip type of the grip
        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Adjust 2d UCS relative to the passed in entity.
        /// </summary>
        /// <param name="entityId">the objectId of the entity whose plane will be transformed into UCS</param>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // The default result is the world XY system at the origin. It is returned unchanged
            // for a null id, or for an entity that is neither planar nor a wipeout.
            CoordinateSystem3d csdECS = new CoordinateSystem3d(Point3d.Origin,
                                                               Vector3d.XAxis,
                                                               Vector3d.YAxis
                                        );

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction octr = new OpenCloseTransaction())
                {
                    Entity entity = (Entity)octr.GetObject(entityId, OpenMode.ForRead);
                    if (entity != null)
                    {
                        // For a planar entity, the system is rebuilt from its plane's point and
                        // normal, and the in-plane axes come from GetCoordinateSystem on that
                        // plane.
                        if (entity.IsPlanar)
                        {
                            Plane plane = entity.GetPlane();
                            Plane newPlane = new Plane(plane.PointOnPlane, plane.Normal);
                            csdECS = newPlane.GetCoordinateSystem();
                        }

                        // A wipeout's own orientation takes precedence: its origin and Z axis
                        // replace any plane result from above.
                        if (entity is Wipeout)
                        {
                            CoordinateSystem3d imgCsd = ((Wipeout)entity).Orientation;
                            Plane wipeOutPlane = new Plane(imgCsd.Origin, imgCsd.Zaxis.GetNormal());
                            csdECS = wipeOutPlane.GetCoordinateSystem();
                        }
                    }

                    // The entity is only read, so the commit just closes the transaction.
                    octr.Commit();
                }
            }

            return csdECS;
        }
    }

    /// <summary>
    /// Grip that keeps a rotation angle so its square lines up with the range's main segment.
    /// </summary>
    public class AllocationRangeMoveGripClass : AllocationRangeGripClass
    {
        private double angle;

        public AllocationRangeMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        // Override the viewport draw of the grip point
        public override bool ViewportDraw(
            Autodesk.AutoCAD.GraphicsInterface.ViewportDraw _wd,
            ObjectId _entid,
            DrawType _type,
            Point3d? _imageGripPoint,
            int _gripSizeInPixels
        )
        {
            Point3dCollection pts = new Point3dCollection();

            // new GripGeometryClass
            pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            // The square is drawn twice from the same points: first filled in the current trait
            // color, then as an outline in BorderColor.
            _wd.SubEntityTraits.FillType
                = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType
                = Autodesk.AutoCAD.GraphicsInterface.FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);

            // Returning true reports that the grip was drawn here.
            return true;
        }
    }
}

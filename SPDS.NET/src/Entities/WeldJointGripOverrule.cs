/*
 * Supplies custom grips for polylines that carry weld-joint extended data and have more than one
 * vertex. Each line or arc segment gets a midpoint grip and each vertex gets a MainStart grip. The
 * eight angular joint types also get a mirror grip placed just behind the first vertex. Before the
 * grips are built, the polyline's entry is removed from the base class's non-public EntityMap
 * through reflection. Segment geometry is wrapped in disposable PolylineSegment objects, and each
 * one is disposed right after its grip is constructed. Other polylines get the default grips.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class WeldJointGripOverrule : GripOverrule
    {
        /// <summary>
        /// Holds one segment's kind, its geometry and the index of its starting vertex. Only the
        /// field matching SegmentType is set. Dispose frees whichever geometry exists and
        /// suppresses the empty finalizer.
        /// </summary>
        public sealed class PolylineSegment : System.IDisposable
        {
            public SegmentType SegmentType;
            public LineSegment3d LineSegment;
            public CircularArc3d ArcSegment;
            public int VertexNumber;
            ~PolylineSegment() { }

            public void Dispose()
            {
                LineSegment?.Dispose();
                ArcSegment?.Dispose();
                System.GC.SuppressFinalize(this);
            }
        }

        public static WeldJointGripOverrule Instance = new WeldJointGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pLine = (Polyline) entity;
            // Grip size in pixels times world units per pixel gives the grip size in drawing
            // units. For example, 5 px × 0.2 = 1.0, which places the mirror grip 3 units from the
            // first vertex.
            var tolerance = gripSize * curViewUnitSize;

            if (pLine.NumberOfVertices > 1 &&
                XDataClass.XDataRead(pLine, out WeldJointClass id))
            {
                // The entry is keyed by the polyline's unmanaged pointer. If the property is not
                // found, this step is skipped.
                PropertyInfo property = this.GetType().GetProperty("EntityMap",
                    BindingFlags.NonPublic | BindingFlags.Instance);

                if (property != null)
                {
                    Dictionary<System.IntPtr, List<GripData>> entityMap =
                        property.GetValue(this) as Dictionary<System.IntPtr, List<GripData>>;

                    if (entityMap.ContainsKey(pLine.UnmanagedObject))
                        entityMap.Remove(pLine.UnmanagedObject);
                }

                // Sized to the vertex count. Vertices whose segment is neither a line nor an arc
                // add nothing, so their slots stay null and are filtered out below. The counter i
                // keeps the filled slots packed at the front.
                var segments = new PolylineSegment[pLine.NumberOfVertices];
                var i = 0;
                for (var j = 0; j < pLine.NumberOfVertices; j++)
                    if (pLine.GetSegmentType(j) == SegmentType.Line)
                    {
                        var ls = pLine.GetLineSegmentAt(j);
                        PolylineSegment seg = new PolylineSegment
                        {
                            SegmentType = SegmentType.Line,
                            LineSegment = ls,
                            VertexNumber = j
                        };
                        segments[i++] = seg;
                    }
                    else if (pLine.GetSegmentType(j) == SegmentType.Arc)
                    {
                        var ac = pLine.GetArcSegmentAt(j);
                        PolylineSegment seg = new PolylineSegment
                        {
                            SegmentType = SegmentType.Arc,
                            ArcSegment = ac,
                            VertexNumber = j
                        };
                        segments[i++] = seg;
                    }

                foreach (var s in segments.Where(s => s != null))
                {
                    switch (s.SegmentType)
                    {
                        case SegmentType.Line:
                            grips.Add(new WeldJointMoveLineMidGrip(s));
                            break;
                        case SegmentType.Arc:
                            grips.Add(new WeldJointMoveArcMidGrip(pLine, s));
                            break;
                    }
                    // Disposed right after the grip constructor runs, so the grips must copy any
                    // geometry they need.
                    s.Dispose();
                }

                // Each vertex grip carries its index, so the move jig changes only that vertex.
                for (int j = 0; j < pLine.NumberOfVertices; j++)
                {
                    grips.Add(new WeldJointMoveGrip(j, pLine.GetPoint3dAt(j), GripTypeEnum.MainStart));
                }

                if (pLine.NumberOfVertices > 1)
                {
                    // Only these eight angular joint types get the mirror grip.
                    if (id.JointType == WeldTypeEnum.AngularFactorySolidVisible ||
                        id.JointType == WeldTypeEnum.AngularFactorySolidInvisible ||
                        id.JointType == WeldTypeEnum.AngularFactoryDiscreteVisible ||
                        id.JointType == WeldTypeEnum.AngularFactoryDiscreteInvisible ||
                        id.JointType == WeldTypeEnum.AngularMountingSolidVisible ||
                        id.JointType == WeldTypeEnum.AngularMountingSolidInvisible ||
                        id.JointType == WeldTypeEnum.AngularMountingDiscreteVisible ||
                        id.JointType == WeldTypeEnum.AngularMountingDiscreteInvisible)
                    {
                        var pFirst = pLine.GetPoint3dAt(0);
                        var pNext = pLine.GetPoint3dAt(1);
                        // lint starts at the first vertex and runs 3 grip sizes along +X. It is
                        // then turned by the first segment's angle plus π, so its end lies
                        // opposite the second vertex. For example, with the first segment along +X
                        // and tolerance 1, the grip lands at pFirst + (−3, 0, 0).
                        using (var lintMid = new Line(pFirst, pNext))
                        using (var lint = new Line(pFirst, SupportClass.Point3dIncrease(pFirst, 3 * tolerance, 0, 0)))
                        {
                            lint.TransformBy(Matrix3d.Rotation(lintMid.Angle + Math.PI, Vector3d.ZAxis, lint.StartPoint));
                            grips.Add(new WeldJointMirrorGrip(lint.EndPoint, Math.PI * 0.5, GripTypeEnum.Mirror));
                        }
                    }
                }

                // Returns without calling the base, so only these custom grips appear.
                return;
            }

            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }
}

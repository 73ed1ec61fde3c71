/*
 * Builds the grip set for an axis-arc polyline. It reads the AxisArcClass settings from the
 * entity's XData, regenerates the display entities with AxisArcBuilder, and walks that list in a
 * fixed order to place grips. Move grips go on the arc's centre and ends, a rectangle grip on its
 * midpoint, stretch grips at the ends of leader and marker lines, and angle grips where a marker
 * line is bent, with menu or select grips under each marker circle. Each stretch or angle grip
 * carries lambdas that change one AxisArcClass field. The grip classes therefore edit settings
 * without knowing which field they drive.
 */
using SPDS.NET.Helpers;
using System;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using DBText = Autodesk.AutoCAD.DatabaseServices.DBText;

namespace SPDS.NET.Entities
{
    internal class AxisArcGripOverrule : GripOverrule
    {
        /// <summary>
        /// Shared instance. The overrule keeps no per-call state, because each GetGripPoints call
        /// holds all its data in locals.
        /// </summary>
        public static AxisArcGripOverrule Instance = new AxisArcGripOverrule();
        /// <summary>
        /// The direct cast throws for any entity that is not a Polyline.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var polyline = (Polyline) entity;
            // With fewer than two vertices there is no arc to measure, so the grip collection is
            // left untouched.
            if (polyline.NumberOfVertices < 2) return;
            AxisArcClass axis;
            // Without axis XData the polyline is not treated as an axis arc and gets no grips from
            // here.
            if (!XDataClass.XDataRead(entity.Id, out axis)) return;
            // Read cursor into the builder's entity list. Every block below must advance it
            // exactly as the builder emitted entities, including entities it ignores, or a later
            // cast fails or the index runs past the list.
            int idx = 0;
            // The same conversion factor is read again by the move grips when they start their
            // jigs.
            var factor = DatabaseHelper.GetConversionFactor();
            using (var builder = new AxisArcBuilder(axis, factor))
            {
                // The first entity is the arc itself as a polyline. A circular arc through its
                // start, its midpoint by length and its end recovers the true centre and angles.
                var entities = builder.GetEntities(polyline);

                // Арка
                var arc = (Polyline) entities[idx++];
                double startangle, endangle;
                Vector3d vectorIn, vectorOut;
                using (var carc = new CircularArc3d(arc.StartPoint,
                    arc.GetPointAtDist(arc.Length / 2),
                    arc.EndPoint))
                {
                    // The tangent at the middle of the polyline is intersected with the tangents
                    // at its start and end. The unit vector from each intersection to the matching
                    // endpoint runs along the end tangent and points away from the arc's middle.
                    using (var l1 = carc.GetTangent(polyline.GetPointAtDist(polyline.Length / 2)))
                    {
                        using (var l2 = carc.GetTangent(polyline.StartPoint))
                        {
                            var pts = l1.IntersectWith(l2, Tolerance.Global);
                            // vectorIn belongs to the start of the polyline and later orients the
                            // begin-side angle grip; vectorOut does the same for the end side.
                            vectorIn = pts[0].GetVectorTo(polyline.StartPoint).GetNormal();
                        }
                        using (var l4 = carc.GetTangent(polyline.EndPoint))
                        {
                            var pts = l1.IntersectWith(l4, Tolerance.Global);
                            vectorOut = pts[0].GetVectorTo(polyline.EndPoint).GetNormal();
                        }
                    }
                    // Углы захвата для начала и конца
                    using (var plane = new Plane(carc.Center, carc.Normal))
                    {
                        // StartAngle and EndAngle are measured from the arc's ReferenceVector, so
                        // adding that vector's angle in the arc's plane gives angles from the
                        // plane's X axis. For example, a reference at 30° and a start angle of 10°
                        // give 40°.
                        var refAngle = carc.ReferenceVector.AngleOnPlane(plane);
                        startangle = carc.StartAngle + refAngle;
                        endangle = carc.EndAngle + refAngle;
                        // The rectangle is rotated by the radius direction plus 90°, which lines
                        // it up with the tangent at the midpoint. A radius pointing at 0° gives a
                        // rectangle at 90°.
                        using (var lmid = new Line(carc.Center, arc.GetPointAtDist(arc.Length / 2)))
                        {
                            grips.Add(new AxisArcMoveMidGrip(polyline, lmid.EndPoint, lmid.Angle + Math.PI / 2));
                        }
                    }
                    // The centre grip is drawn unrotated, and its GripTypeEnum tells the end-move
                    // jig which point is being dragged.
                    grips.Add(new AxisArcMoveGrip(polyline, carc.Center, 0, GripTypeEnum.Center));
                }
                // End squares are rotated by the arc's start and end angles computed above.
                grips.Add(new AxisArcMoveGrip(polyline, arc.StartPoint, startangle, GripTypeEnum.MainStart));
                grips.Add(new AxisArcMoveGrip(polyline, arc.EndPoint, endangle, GripTypeEnum.MainEnd));
                
                // Выноска-Начало
                var begline = (Line) entities[idx++];
                // A zero-length leader gets no grip, but idx has already moved past it, so the
                // marker entities stay aligned.
                if (begline.Length > 0)
                {
                    // The grip sits at the leader's end point with its start point as base,
                    // oriented perpendicular to the line. Stretch adds the drag offset but clamps
                    // at zero (offset 3 dragged by -5 gives 0), while Length sets BeginOffset
                    // outright.
                    grips.Add(new AxisArcStretchGrip(polyline, 
                        begline.EndPoint, begline.StartPoint, 
                        begline.Angle - Math.PI / 2)
                    {
                        Stretch = (ax, offset) => { ax.BeginOffset = Math.Max(ax.BeginOffset + offset, 0d); },
                        Length = (ax, len) => { ax.BeginOffset = len; }
                    });
                }
                
                // Выноска-Конец
                var endline = (Line) entities[idx++];
                if (endline.Length > 0)
                {
                    // Same scheme for the end leader, driving EndOffset.
                    grips.Add(new AxisArcStretchGrip(polyline,
                        endline.EndPoint, endline.StartPoint,
                        endline.Angle - Math.PI / 2)
                    {
                        Stretch = (ax, offset) => { ax.EndOffset = Math.Max(ax.EndOffset + offset, 0d); },
                        Length = (ax, len) => { ax.EndOffset = len; }
                    });
                }

                // Маркеры-Конец
                var mebegline = (Line) entities[idx++];
                var mebegcircle = (Circle) entities[idx++];
                // Unit direction from the marker line's start to its circle centre. It is used
                // below to nudge the stretch grip and to place the angle handle.
                var mebegvec = mebegline.StartPoint.GetVectorTo(mebegcircle.Center).GetNormal();

                // When EndIzlom exceeds the radius, the stretch grip sits at the marker line's
                // end. Otherwise it goes 0.5 units past that end toward the circle and is oriented
                // along the start-to-centre line.
                if (axis.EndIzlom > axis.Radius)
                {
                    grips.Add(new AxisArcStretchGrip(polyline,
                        mebegline.EndPoint, mebegline.StartPoint,
                        mebegline.Angle - Math.PI / 2)
                    {
                        Stretch = (ax, offset) =>
                        {
                            // Divides by the cosine to get the slanted length, adds the offset,
                            // then projects back and clamps at zero. With an angle of 60° (cos
                            // 0.5), EndIzlom 5 gives slanted length 10, plus offset 2 gives 12,
                            // which becomes 6.
                            ax.EndIzlom = Math.Max(Math.Cos(ax.IzlomEndAngle) * ((ax.EndIzlom / Math.Cos(ax.IzlomEndAngle)) + offset), 0d);
                            // Falling below the radius resets IzlomEndAngle to 0. The comparison
                            // uses axis.Radius as it was when the grips were built.
                            if (ax.EndIzlom < axis.Radius) ax.IzlomEndAngle = 0d;
                        },
                        Length = (ax, len) =>
                        {
                            // Length is measured beyond the radius: len 8 with Radius 4 gives
                            // EndIzlom 12 at angle 0, and 6 at 60°.
                            ax.EndIzlom = Math.Cos(ax.IzlomEndAngle) * (len + axis.Radius);
                            if (ax.EndIzlom < axis.Radius) ax.IzlomEndAngle = 0d;
                        }
                    });
                }
                else
                {
                    // The temporary line exists only to supply an angle and is disposed right
                    // after the grip is created.
                    using (var line = new Line(mebegline.StartPoint, mebegcircle.Center))
                    {
                        grips.Add(new AxisArcStretchGrip(polyline,
                        mebegline.EndPoint + mebegvec * 0.5, mebegline.StartPoint,
                        line.Angle - Math.PI / 2)
                        {
                            Stretch = (ax, offset) =>
                            {
                                ax.EndIzlom = Math.Max(Math.Cos(ax.IzlomEndAngle) * ((ax.EndIzlom / Math.Cos(ax.IzlomEndAngle)) + offset), 0d);
                                if (ax.EndIzlom < axis.Radius) ax.IzlomEndAngle = 0d;
                            },
                            Length = (ax, len) =>
                            {
                                ax.EndIzlom = Math.Cos(ax.IzlomEndAngle) * (len + axis.Radius);
                                if (ax.EndIzlom < axis.Radius) ax.IzlomEndAngle = 0d;
                            }
                        });
                    }
                }
                
                // The angle grip pivots at the marker line's start, uses vectorOut as its
                // reference, and puts its handle on the circle at the point farthest along the
                // marker direction.
                if (axis.EndIzlom > axis.Radius)
                {
                    grips.Add(new AxisArcMarkerAngleGrip(polyline, mebegline.StartPoint, vectorOut, mebegcircle.Center + mebegvec * mebegcircle.Radius)
                    {
                        Angle = (ax, angle) => { ax.IzlomEndAngle = angle; }
                    });
                }

                // Placed under the circle centre with a Y offset of -(r/2)*1.3, which is -0.65 r;
                // a radius of 4 gives -2.6.
                grips.Add(new AxisArcMarker1ContextMenuGrip(polyline, SupportClass.Point3dIncrease(mebegcircle.Center, 0, -(mebegcircle.Radius / 2) * 1.3, 0)));

                // When Type1 is 1, one more entity follows for this marker and is skipped.
                if(axis.Type1 == 1)
                    idx++;

                // A following DBText is optional, so it is skipped only when it exists and has
                // that type.
                if (entities.Count > idx && entities[idx] is DBText)
                    idx++;

                // Marker2 and Marker3 each consume a circle, then an optional extra entity and an
                // optional text, and get only a menu grip.
                if (axis.Marker2)
                {
                    var me2circle = (Circle)entities[idx++];
                    grips.Add(new AxisArcMarker2ContextMenuGrip(polyline, SupportClass.Point3dIncrease(me2circle.Center, 0, -(me2circle.Radius / 2) * 1.3, 0)));
                    if (axis.Type2 == 1)
                        idx++;
                    if (entities.Count > idx && entities[idx] is DBText)
                        idx++;
                }
                if (axis.Marker3)
                {
                    var me3circle = (Circle)entities[idx++];
                    grips.Add(new AxisArcMarker3ContextMenuGrip(polyline, SupportClass.Point3dIncrease(me3circle.Center, 0, -(me3circle.Radius / 2) * 1.3, 0)));
                    if (axis.Type3 == 1)
                        idx++;
                    if (entities.Count > idx && entities[idx] is DBText)
                        idx++;
                }

                // The Marker0 block reads its line, skips two entities, then reads the end circle.
                // It adds a stretch grip on Marker0Offset that clamps at zero, and a menu grip
                // under that circle.
                if (axis.Marker0)
                {
                    var me0line = (Line)entities[idx++];
                    idx++; //me0startCircle
                    idx++; //me0startText
                    var me0endcircle = (Circle)entities[idx++];
                    grips.Add(new AxisArcStretchGrip(polyline,
                        me0line.EndPoint, me0line.StartPoint,
                        me0line.Angle - Math.PI / 2)
                    {
                        Stretch = (ax, offset) => { ax.Marker0Offset = Math.Max(ax.Marker0Offset + offset, 0d); },
                        Length = (ax, len) => { ax.Marker0Offset = len; }
                    });
                    grips.Add(new AxisArcMarker0ContextMenuGrip(polyline, SupportClass.Point3dIncrease(me0endcircle.Center, 0, -(me0endcircle.Radius / 2) * 1.3, 0)));
                    if (axis.Type0 == 1)
                        idx++;
                    if (entities.Count > idx && entities[idx] is DBText)
                        idx++;
                }

                // The begin side repeats the end-side scheme with BegIzlom, IzlomBegAngle and
                // vectorIn, and reuses Type1 to decide the extra entity.
                if (axis.MarkersDblSide)
                {
                    // Маркеры-Начало
                    var mebegline2 = (Line)entities[idx++];
                    var mebegcircle2 = (Circle)entities[idx++];
                    var mebegvec2 = mebegline2.StartPoint.GetVectorTo(mebegcircle2.Center).GetNormal();
                    // This test uses the absolute value of BegIzlom, while the angle grip further
                    // down requires BegIzlom itself to be above the radius.
                    if (Math.Abs(axis.BegIzlom) > axis.Radius)
                    {
                        grips.Add(new AxisArcStretchGrip(polyline,
                            mebegline2.EndPoint, mebegline2.StartPoint,
                            mebegline2.Angle - Math.PI / 2)
                        {
                            Stretch = (ax, offset) =>
                            {
                                ax.BegIzlom = Math.Max(Math.Cos(ax.IzlomBegAngle) * ((ax.BegIzlom / Math.Cos(ax.IzlomBegAngle)) + offset), 0d);
                                if (ax.BegIzlom < axis.Radius) ax.IzlomBegAngle = 0d;
                            },
                            Length = (ax, len) =>
                            {
                                // The new length is built from ax.Radius, while the reset test
                                // compares with axis.Radius.
                                ax.BegIzlom = Math.Cos(ax.IzlomBegAngle) * (len + ax.Radius);
                                if (ax.BegIzlom < axis.Radius) ax.IzlomBegAngle = 0d;
                            }
                        });
                    }
                    else
                    {
                        // In this case the helper line starts at the marker line's end, not its
                        // start, and that end is also the grip's base point.
                        using (var line = new Line(mebegline2.EndPoint, mebegcircle2.Center))
                        {
                            grips.Add(new AxisArcStretchGrip(polyline,
                            mebegline2.EndPoint + mebegvec2 * 0.5, mebegline2.EndPoint,
                            line.Angle - Math.PI / 2)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    ax.BegIzlom = Math.Max(Math.Cos(ax.IzlomBegAngle) * ((ax.BegIzlom / Math.Cos(ax.IzlomBegAngle)) + offset), 0d);
                                    if (ax.BegIzlom < axis.Radius) ax.IzlomBegAngle = 0d;
                                },
                                Length = (ax, len) =>
                                {
                                    ax.BegIzlom = Math.Cos(ax.IzlomBegAngle) * (len + ax.Radius);
                                    if (ax.BegIzlom < axis.Radius) ax.IzlomBegAngle = 0d;
                                }
                            });
                        }
                    }

                    if (axis.BegIzlom > axis.Radius)
                    {
                        grips.Add(new AxisArcMarkerAngleGrip(polyline, mebegline2.StartPoint, vectorIn, mebegcircle2.Center + mebegvec2 * mebegcircle2.Radius)
                        {
                            Angle = (ax, angle) => { ax.IzlomBegAngle = angle; }
                        });
                    }
                    // The begin-side circle gets a select grip rather than a context-menu grip, at
                    // the same -0.65 r offset.
                    grips.Add(new AxisArcMarker1BegSelectGrip(polyline, SupportClass.Point3dIncrease(mebegcircle2.Center, 0, -(mebegcircle2.Radius / 2) * 1.3, 0)));
                    if (axis.Type1 == 1)
                        idx++;
                    if (entities.Count > idx && entities[idx] is DBText)
                        idx++;
                }
            }
        }

    }
}

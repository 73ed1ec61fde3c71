/*
 * Supplies the custom grips for an axis-line polyline whose parameters are stored as an
 * AxisLineClass in the entity's extended data. GetGripPoints reads that data, rebuilds the axis
 * geometry with AxisLineBuilder, and walks the resulting entity list in a fixed order to place
 * each grip. Move grips drag the main segment through AxisLineEndMoveJig and write the polyline
 * directly. Stretch grips change numeric fields on a copy of the axis data for preview, then write
 * the result back to the extended data. All grips share AxisLineGrip, which keeps the polyline and
 * the grip kind, and every grip draws itself in ViewportDraw.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.Jigs;
using SPDS.NET.UI.Axis;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Math = System.Math;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    class AxisLineGripOverrule : GripOverrule
    {
        /// <summary>
        /// Shared instance, so the same overrule object can be registered and later removed.
        /// </summary>
        public static readonly AxisLineGripOverrule Instance = new AxisLineGripOverrule();
        /// <summary>
        /// Grips are positioned on the rebuilt geometry rather than on the raw vertices, so each
        /// index into mainEntities must match the order AxisLineBuilder emits. A mismatch makes the
        /// casts below throw InvalidCastException or run past the list.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline)entity;
            // Needs vertices 0 and 1 to define the main direction. Without readable axis data no
            // grips are added at all.
            if (pline.NumberOfVertices < 2) return;
            if (!XDataClass.XDataRead(entity.Id, out AxisLineClass axis)) return;
            using (var segment = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
            {
                // Angle of the first polyline segment in radians. It orients the square and
                // rectangle move grips and, rotated by ±π/2, the two offset stretch grips.
                var angle = segment.Angle;
                var k = 0;
                var cf = DatabaseHelper.GetConversionFactor();

                using (var axisBuilder = new AxisLineBuilder(axis, cf))
                {
                    // Entity 0 is the main segment and may come back as either a Polyline or a
                    // Line, so both cases are read for its ends.
                    var mainEntities = axisBuilder.GetEntities(pline);
                    var mainSegmentStart = mainEntities[0] is Polyline p
                        ? p.StartPoint
                        : ((Line)mainEntities[0]).StartPoint;
                    var mainSegmentEnd = mainEntities[0] is Polyline polyline
                        ? polyline.EndPoint
                        : ((Line)mainEntities[0]).EndPoint;
                    // k is the cursor into mainEntities. Here it steps past the main segment, and
                    // every later read advances it by the number of entities that feature
                    // occupies.
                    k++;



                    var mainStart = mainSegmentStart.GetAsVector();
                    var mainEnd = mainSegmentEnd.GetAsVector();
                    // Unit vectors along the main segment in opposite directions: end-to-start for
                    // the begin side and start-to-end for the end side. They serve as the
                    // reference directions for the two marker angle grips.
                    var mainNormalStart = (mainStart - mainEnd).GetNormal();
                    var mainNormalEnd = (mainEnd - mainStart).GetNormal();

                    // The start and end grips carry GripTypeEnum values so AxisLineEndMoveJig
                    // knows which end, or the whole line for MainMid, it is moving.
                    grips.Add(new AxisLineMoveGrip(pline, mainSegmentStart, angle, GripTypeEnum.MainStart));
                    grips.Add(new AxisLineMoveGrip(pline, mainSegmentEnd, angle, GripTypeEnum.MainEnd));
                    // Midpoint is averaged per coordinate. For example, (0,0,0) and (10,4,0) give
                    // (5,2,0).
                    var midX = (mainSegmentStart.X + mainSegmentEnd.X) / 2;
                    var midY = (mainSegmentStart.Y + mainSegmentEnd.Y) / 2;
                    var midZ = (mainSegmentStart.Z + mainSegmentEnd.Z) / 2;
                    grips.Add(new AxisLineMoveMidGrip(pline, new Point3d(midX, midY, midZ), angle, GripTypeEnum.MainMid));

                    // Entities 1 and 2 are the begin and end offset lines. Their grips are added
                    // only when the line has non-zero length, so a zero offset shows no grip.
                    var beg1 = (Line)mainEntities[k++];
                    if (beg1.Length > 0)
                    {
                        grips.Add(new AxisLineStretchGrip(pline, beg1.EndPoint, beg1.StartPoint,
                            angle + (Math.PI / 2), GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {
                                // Stretch adds the dragged distance and clamps at 0. With
                                // BeginOffset 3 and an offset of −5, the result is 0, not −2.
                                // Length replaces the value outright.
                                ax.BeginOffset = Math.Max(ax.BeginOffset + offset, 0);
                            },
                            Length = (ax, len) =>
                            {
                                ax.BeginOffset = len;
                            }
                        });
                    }

                    var end1 = (Line)mainEntities[k++];
                    if (end1.Length > 0)
                    {
                        grips.Add(new AxisLineStretchGrip(pline, end1.EndPoint, end1.StartPoint,
                            angle - (Math.PI / 2), GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {

                                ax.EndOffset = Math.Max(ax.EndOffset + offset, 0);
                            },
                            Length = (ax, len) =>
                            {
                                ax.EndOffset = len;
                            }
                        });
                    }

                    // Next come the end-side leader line and its marker circle. The unit vector
                    // from the leader's start to the circle centre is used below to shift grips
                    // toward the marker.
                    var main1 = (Line)mainEntities[k++];
                    var mainMarkerLeft = (Circle)mainEntities[k++];
                    var mainNormal = main1.StartPoint.GetVectorTo(mainMarkerLeft.Center).GetNormal();

                    // When EndIzlom exceeds the marker radius the leader is long enough for a grip
                    // at its own end. Otherwise the grip is pushed 0.5 units toward the marker and
                    // aimed along the start-to-centre line.
                    if (axis.EndIzlom > axis.Radius)
                    {
                        grips.Add(new AxisLineStretchGrip(pline, main1.EndPoint, main1.StartPoint,
                            main1.Angle - (Math.PI / 2), GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {
                                // The stored EndIzlom is treated as the projection of a slanted
                                // length. Dividing by cos(IzlomEndAngle) recovers the slanted
                                // length, the offset is added, and the sum is projected back,
                                // clamped at 0. With angle π/3 (cos 0.5), EndIzlom 5 and offset 2,
                                // the result is (10+2)*0.5 = 6.
                                ax.EndIzlom = Math.Max(Math.Cos(ax.IzlomEndAngle) * ((ax.EndIzlom / Math.Cos(ax.IzlomEndAngle)) + offset), 0);
                                // The Radius compared here belongs to the axis captured when the
                                // grips were built. Once the value drops below it, the angle is
                                // reset to 0, matching the case where no angle grip is offered.
                                if (ax.EndIzlom < axis.Radius)
                                {
                                    ax.IzlomEndAngle = 0;
                                }
                            },
                            Length = (ax, len) =>
                            {
                                // Length is measured beyond the marker radius. With len 8, Radius
                                // 4 and angle 0, EndIzlom becomes 12.
                                ax.EndIzlom = Math.Cos(ax.IzlomEndAngle) * (len + axis.Radius);
                                if (ax.EndIzlom < axis.Radius)
                                {
                                    ax.IzlomEndAngle = 0;
                                }
                            }
                        });
                    }
                    else
                    {


                        // Temporary line used only for its Angle, so the triangle grip points from
                        // the leader start toward the marker centre.
                        using (var mainSecondary = new Line(main1.StartPoint, mainMarkerLeft.Center))
                        {



                            grips.Add(new AxisLineStretchGrip(pline, main1.EndPoint + (mainNormal * 0.5), main1.StartPoint,
                                mainSecondary.Angle - (Math.PI / 2), GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    ax.EndIzlom = Math.Max(Math.Cos(ax.IzlomEndAngle) * ((ax.EndIzlom / Math.Cos(ax.IzlomEndAngle)) + offset), 0);
                                    if (ax.EndIzlom < axis.Radius)
                                    {
                                        ax.IzlomEndAngle = 0;
                                    }
                                },
                                Length = (ax, len) =>
                                {
                                    ax.EndIzlom = Math.Cos(ax.IzlomEndAngle) * (len + axis.Radius);
                                    if (ax.EndIzlom < axis.Radius)
                                    {
                                        ax.IzlomEndAngle = 0;
                                    }
                                }
                            });
                        }
                    }

                    // An angle grip is offered only when the leader outruns the marker radius. Its
                    // handle sits on the circle's edge along mainNormal.
                    if (axis.EndIzlom > axis.Radius)
                    {
                        grips.Add(new AxisLineMarkerAngleGrip(pline, main1.StartPoint, mainNormalEnd,
                            mainMarkerLeft.Center + (mainNormal * mainMarkerLeft.Radius))
                        {
                            Angle = (ax, a) =>
                            {
                                ax.IzlomEndAngle = a;
                            }
                        });
                    }
                    // Context-menu grip placed below the marker centre with a Y offset of
                    // −(Radius/2)*1.3, which is 0.65 of the radius. A radius of 4 puts it 2.6
                    // units down.
                    grips.Add(new AxisLineMarker1ContextMenuGrip(pline, SupportClass.Point3dIncrease(mainMarkerLeft.Center, 0, -(mainMarkerLeft.Radius / 2) * 1.3, 0), GripTypeEnum.MarkerSelection));
                    // A marker with Type1 equal to 1 occupies one extra entity. An optional DBText
                    // label follows, and both are skipped so k lands on the next marker's circle.
                    if (axis.Type1 == 1) k++;
                    if (k < mainEntities.Count && mainEntities[k] is DBText) k++;
                    // Markers 2 and 3 are read only when enabled, in this order, each as a circle
                    // plus the same optional extra entity and label.
                    if (axis.Marker2)
                    {
                        var mainMarkerRight = (Circle)mainEntities[k++];
                        grips.Add(new AxisLineMarker2ContextMenuGrip(pline, SupportClass.Point3dIncrease(mainMarkerRight.Center, 0, -(mainMarkerRight.Radius / 2) * 1.3, 0), GripTypeEnum.MarkerSelection));

                        if (axis.Type2 == 1) k++;
                        if (k < mainEntities.Count && mainEntities[k] is DBText) k++;
                    }




                    if (axis.Marker3)
                    {
                        var mainMarkerRight2 = (Circle)mainEntities[k++];
                        grips.Add(new AxisLineMarker3ContextMenuGrip(pline, SupportClass.Point3dIncrease(mainMarkerRight2.Center, 0, -(mainMarkerRight2.Radius / 2) * 1.3, 0), GripTypeEnum.MarkerSelection));

                        if (axis.Type3 == 1) k++;
                        if (k < mainEntities.Count && mainEntities[k] is DBText) k++;
                    }

                    if (axis.Marker0)
                    {
                        // Marker0 spans a leader line, two entities that are skipped, and then its
                        // circle. Its offset grip and menu grip follow the same pattern as the
                        // main end.
                        var markZeroL = (Line)mainEntities[k++];
                        k++; k++;
                        var markZeroTxt = (Circle)mainEntities[k++];
                        grips.Add(new AxisLineStretchGrip(pline, markZeroL.EndPoint, markZeroL.StartPoint,
                            markZeroL.Angle - (Math.PI / 2), GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {
                                ax.Marker0Offset = Math.Max(ax.Marker0Offset + offset, 0);
                            },
                            Length = (ax, len) =>
                            {
                                ax.Marker0Offset = len;
                            }
                        });
                        grips.Add(new AxisLineMarker0ContextMenuGrip(pline, SupportClass.Point3dIncrease(markZeroTxt.Center, 0, -(markZeroTxt.Radius / 2) * 1.3, 0), GripTypeEnum.MarkerSelection));
                        if (axis.Type0 == 1) k++;
                        if (k < mainEntities.Count && mainEntities[k] is DBText) k++;

                    }

                    // With markers on both sides, the next leader and circle belong to the begin
                    // side. main1, mainMarkerLeft and mainNormal are reused for it, and the same
                    // stretch and angle formulas are applied to BegIzlom and IzlomBegAngle.
                    if (axis.MarkersDblSide)
                    {
                        main1 = (Line)mainEntities[k++];
                        mainMarkerLeft = (Circle)mainEntities[k++];
                        mainNormal = main1.StartPoint.GetVectorTo(mainMarkerLeft.Center).GetNormal();
                        // This branch tests the absolute value of BegIzlom, while the angle grip
                        // below tests the signed value.
                        if (Math.Abs(axis.BegIzlom) > axis.Radius)
                        {
                            grips.Add(new AxisLineStretchGrip(pline, main1.EndPoint, main1.StartPoint,
                                main1.Angle - (Math.PI / 2), GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    // Same projection as the end side. With IzlomBegAngle 0, a
                                    // BegIzlom of 7 plus an offset of 3 gives 10.
                                    ax.BegIzlom = Math.Max(Math.Cos(ax.IzlomBegAngle) * ((ax.BegIzlom / Math.Cos(ax.IzlomBegAngle)) + offset), 0);
                                    if (ax.BegIzlom < axis.Radius)
                                    {
                                        ax.IzlomBegAngle = 0;
                                    }
                                },
                                Length = (ax, len) =>
                                {
                                    ax.BegIzlom = Math.Cos(ax.IzlomBegAngle) * (len + ax.Radius);
                                    if (ax.BegIzlom < axis.Radius)
                                    {
                                        ax.IzlomBegAngle = 0;
                                    }
                                }
                            });
                        }
                        else
                        {
                            using (var mainSecondary = new Line(main1.EndPoint, mainMarkerLeft.Center))
                            {
                                // Grip shifted 0.5 units toward the begin marker. Its base point
                                // is main1.EndPoint, so the drag direction runs from that end
                                // toward the shifted grip.
                                grips.Add(new AxisLineStretchGrip(pline, main1.EndPoint + (mainNormal * 0.5), main1.EndPoint,
                                    mainSecondary.Angle - (Math.PI / 2), GripTypeEnum.None)
                                {
                                    Stretch = (ax, offset) =>
                                    {
                                        ax.BegIzlom = Math.Max(Math.Cos(ax.IzlomBegAngle) * ((ax.BegIzlom / Math.Cos(ax.IzlomBegAngle)) + offset), 0);
                                        if (ax.BegIzlom < axis.Radius)
                                        {
                                            ax.IzlomBegAngle = 0;
                                        }
                                    },
                                    Length = (ax, len) =>
                                    {
                                        ax.BegIzlom = Math.Cos(ax.IzlomBegAngle) * (len + ax.Radius);
                                        if (ax.BegIzlom < axis.Radius)
                                        {
                                            ax.IzlomBegAngle = 0;
                                        }
                                    }
                                });
                            }
                        }

                        // The angle grip uses mainNormalStart, the end-to-start direction of the
                        // main segment, as its reference.
                        if (axis.BegIzlom > axis.Radius)
                        {
                            grips.Add(new AxisLineMarkerAngleGrip(pline, main1.StartPoint, mainNormalStart,
                                mainMarkerLeft.Center + (mainNormal * mainMarkerLeft.Radius))
                            {
                                Angle = (ax, a) =>
                                {
                                    ax.IzlomBegAngle = a;
                                }
                            });
                        }

                        // Context-menu grip for the begin-side marker, at the same 0.65-radius
                        // drop below its centre.
                        grips.Add(new AxisLineMarker1BegSelectGrip(pline, SupportClass.Point3dIncrease(mainMarkerLeft.Center, 0, -(mainMarkerLeft.Radius / 2) * 1.3, 0), GripTypeEnum.MarkerSelection));
                        if (axis.Type1 == 1) k++;
                        if (k < mainEntities.Count && mainEntities[k] is DBText) k++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Common base for every axis grip. It records the owning polyline, the grip location and the
    /// grip kind.
    /// </summary>
    class AxisLineGrip : GripData
    {
        public AxisLineGrip(Polyline pline, Point3d gripPoint, GripTypeEnum type = GripTypeEnum.None)
        {
            Polyline = pline;
            GripPoint = gripPoint;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }



        public Polyline Polyline { get; }
        /// <summary>
        /// Looked up on every access, so it always refers to the document active at that moment.
        /// </summary>
        public Editor Editor => Application.DocumentManager.MdiActiveDocument.Editor;

        /// <summary>
        /// Returning false leaves drawing to each subclass's ViewportDraw, where the grip shape
        /// depends on view size.
        /// </summary>
        public override bool WorldDraw(WorldDraw worldDraw, ObjectId entityId, DrawType type, Point3d? imageGripPoint, double dGripSize) => false;
    }

    /// <summary>
    /// Grip that opens the axis-line dialog on click instead of dragging.
    /// </summary>
    class AxisLineEditGrip : AxisLineGrip
    {
        public AxisLineEditGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(pline, point, type)
        {
        }

        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            // The shape is filled first and then outlined in the border colour. Fill is turned off
            // before the second pass, so the outline is not drawn solid.
            using (var poly = GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(poly);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(poly);
            }

            return true;
        }

        /// <summary>
        /// Edits the AxisLineClass instance in the dialog. Only on OK is it written back and the
        /// entity regenerated.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out AxisLineClass axis))
            {
                using (var dlg = new FormAxisLineCreate(axis))
                {
                    if (Application.ShowModalDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                    {
                        XDataClass.XDataUpdate(entid, axis);
                        Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    }
                }
            }

            // Every path returns GripHotToWarm, so the existing grips stay in place after the
            // dialog closes.
            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Square grip that drags the ends or the whole main segment.
    /// </summary>
    class AxisLineMoveGrip : AxisLineGrip
    {
        protected readonly double _angle;

        public AxisLineMoveGrip(Polyline pline, Point3d point, double angle, GripTypeEnum type) : base(pline, point,
            type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            using (var poly = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(poly);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(poly);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out AxisLineClass axis))
            {
                // The polyline is changed from inside a grip callback, so the active document is
                // locked for the duration of the drag.
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Opened for write. The fourth argument allows opening on a locked layer.
                        // Anything other than a Polyline fails the grip.
                        if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
                        {
                            return ReturnValue.Failure;
                        }

                        // The jig receives PointType, so the same class serves the start, end and
                        // middle grips. The conversion factor is read fresh for each drag.
                        using (var jig = new AxisLineEndMoveJig(pline, PointType, axis, DatabaseHelper.GetConversionFactor()))
                        {
                            var jigResult = jig.Editor.Drag(jig);
                            // On cancel the transaction is aborted, so any changes the jig made to
                            // the polyline are discarded.
                            if (jigResult.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                return ReturnValue.GripHotToWarm;
                            }

                            // Commit keeps the moved polyline. GetNewGripPoints makes AutoCAD call
                            // GetGripPoints again so the grips follow the new geometry.
                            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                            tr.Commit();
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }

    /// <summary>
    /// Same drag behaviour as AxisLineMoveGrip. Only the drawn shape differs: a rectangle instead
    /// of a square.
    /// </summary>
    class AxisLineMoveMidGrip : AxisLineMoveGrip
    {
        public AxisLineMoveMidGrip(Polyline pline, Point3d point, double angle, GripTypeEnum type) : base(pline, point,
            angle, type)
        {
        }

        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            using (var poly = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(poly);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(poly);
            }
            return true;
        }
    }

    /// <summary>
    /// Triangle grip that changes one numeric axis field by dragging along a fixed direction. The
    /// caller decides which field through the two delegates.
    /// </summary>
    class AxisLineStretchGrip : AxisLineGrip
    {
        public delegate void StretchAspectDelegate(AxisLineClass axis, double offset);
        public delegate void LengthAspectDelegate(AxisLineClass axis, double len);
        /// <summary>
        /// Both delegates must be assigned before the grip goes hot, since OnHotGrip calls them
        /// directly. Stretch applies a relative change and Length sets an absolute one.
        /// </summary>
        public StretchAspectDelegate Stretch;
        public LengthAspectDelegate Length;
        private readonly double _angle;
        private readonly Point3d _basePoint;
        private readonly Vector3d _direction;

        public AxisLineStretchGrip(Polyline pline, Point3d gripPoint, Point3d basePoint, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(pline, gripPoint, type)
        {
            _angle = angle;
            _basePoint = basePoint;
            // Unit vector from the base point to the grip point. Both jigs measure the drag along
            // this line.
            _direction = basePoint.GetVectorTo(gripPoint).GetNormal();
        }

        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            using (var poly = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(poly);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(poly);
            }
            return true;
        }

        /// <summary>
        /// Lets the user switch between two jigs: stretch, which adds the dragged distance, and
        /// length, which measures from the base point. The chosen one is then applied to the axis
        /// data.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead(entid, out AxisLineClass axis)) return ReturnValue.Failure;
            var cf = DatabaseHelper.GetConversionFactor();
            using (var stretchJig = new StretchJig(Polyline, GripPoint, GripPoint, _direction))
            {
                using (var lenJig = new LengthJig(Polyline, GripPoint, _basePoint, _direction))
                {
                    // The preview works on a new AxisLineClass built from axis and redraws the
                    // whole axis from it, so the stored axis is untouched until the drag is
                    // accepted.
                    stretchJig.Draw = (wd, offset) =>
                    {
                        var ax = new AxisLineClass(axis);

                        using (var builder = new AxisLineBuilder(ax, cf))
                        {
                            // The preview converts the drawing distance with builder.Scale, while
                            // the final result uses the factor computed below.
                            Stretch(ax, offset / builder.Scale);
                            foreach (var entity in builder.GetEntities(Polyline))
                            {
                                wd.Geometry.Draw(entity);
                            }
                        }

                        return true;
                    };

                    // Keys are localized keyword strings. The text returned when a keyword is
                    // picked selects the jig to switch to.
                    var keywords = new Dictionary<string, Jig>
                    {
                        {MainClass.lang.Common.Length, lenJig },
                        {MainClass.lang.Common.Lengthen, stretchJig }
                    };

                    PromptResult jigResult = null;
                    Jig jig = stretchJig;

                    // Each keyword reply restarts the drag with the selected jig. The loop ends on
                    // OK, cancel or any other status.
                    while (jigResult == null || jigResult.Status == PromptStatus.Keyword)
                    {
                        jigResult = Editor.Drag(jig);
                        if (jigResult.Status == PromptStatus.Keyword)
                        {
                            jig = keywords[jigResult.StringResult];
                        }
                    }

                    if (jigResult.Status == PromptStatus.OK)
                    {
                        // Turns drawing distance into axis units. With a conversion factor 1,
                        // UserScale 2 and an annotative overall scale of 50, cf is 100, so a
                        // 250-unit drag changes the field by 2.5.
                        cf *= axis.UserScale;
                        if (axis.Anno) cf *= SupportClass.GetOverallScale();
                        // The jig that finished decides which delegate applies: StretchJig calls
                        // Stretch and LengthJig calls Length.
                        if (jig is StretchJig stretchjig)
                        {
                            Stretch(axis, stretchjig.GetOffset() / cf);
                        }
                        else if (jig is LengthJig jig1)
                        {
                            Length(axis, jig1.GetOffset() / cf);

                        }

                        // Changes reach the entity only through its extended data and a regen.
                        // GetNewGripPoints then rebuilds the grips from the new geometry.
                        XDataClass.XDataUpdate(entid, axis);
                        Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // Reached on cancel or any non-OK status. The axis data is left as it was.
            return ReturnValue.GripHotToWarm;
        }
    }
}

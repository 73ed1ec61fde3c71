/*
 * Supplies grips for an axis grid that is stored as a polyline, with every grid parameter held in
 * that polyline's XData as an AxisLineGridClass. GetGripPoints reads the grid and positions an
 * AxisLineGridBuilder on the polyline. It adds a scale-edit grip and a move grip, then asks the
 * private helper for the grips of each alphabetical axis and then each digital axis. The helper
 * walks the builder's entities for one axis in their fixed emission order and places stretch,
 * angle and context-menu grips; their Stretch and Length delegates write straight into grid
 * fields. MoveGripPointsAt handles only the mid-move grip types: it shifts axis offsets and steps,
 * clamped by Style.MinDist, moves the first two vertices and writes the grid back to XData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip overrule for grid polylines; grip positions are rebuilt from XData on each call, and
    /// the only instance-level state is the conversion factor in _cf.
    /// </summary>
    internal class AxisLineGridGripOverrule : GripOverrule
    {
        /// <summary>
        /// One shared instance; it keeps no per-entity data besides _cf, which each GetGripPoints
        /// call overwrites.
        /// </summary>
        public static AxisLineGridGripOverrule Instance = new AxisLineGridGripOverrule();

        /// <summary>
        /// Conversion factor from DatabaseHelper.GetConversionFactor, refreshed at the start of
        /// each GetGripPoints call before the builder is created; MoveGripPointsAt asks for the
        /// factor again instead of reading this field.
        /// </summary>
        private double _cf;

        // Пересчет навигационных точек сетки
        private List<GripData> GetGripPoints(
            Polyline pline, AxisLineGridBuilder builder, AxisLineGridClass grid, AxisLineGridClass.AxisGridLine axis,
            AxisGridTypeEnum axisType)
        {
            // Builds the grips for one axis by reading builder.GetAxisLineEntities in order: the
            // axis line, the begin-offset line, the end-offset line, the main break line and its
            // marker circle, optional entities for markers 1, 2, 3 and 0, and a second break line
            // and circle when MarkersDblSide is set. The index n must advance exactly in step with
            // the builder's emission order, because each later cast assumes a specific entity type
            // at its position.
            List<GripData> grips = new List<GripData>();

            // Зазоры от линий до размерных цепочек
            var dimOffset = 0d;

            // Подсчитывает смещение для расчета точек контекстного меню
            if (axisType == AxisGridTypeEnum.Alphabetical)
            {
                if (grid.DimChainAlph || grid.DimTotalAlph)
                    dimOffset += grid.DimOffsetAlph;
                if (grid.DimChainAlph && grid.DimTotalAlph)
                    dimOffset += grid.DimStepAlph;
            }
            else
            {
                // Digital axes use the same rule with the Digt fields.
                if (grid.DimChainDigt || grid.DimTotalDigt)
                    dimOffset += grid.DimOffsetDigt;
                if (grid.DimChainDigt && grid.DimTotalDigt)
                    dimOffset += grid.DimStepDigt;
            }

            // The builder gets a copy, so nothing it does to its polyline argument reaches the
            // entity being edited; the copy is disposed when the block ends.
            using (var tempPline = (Polyline)pline.Clone())
            {
                // This method owns the returned entities and disposes them all at the end,
                // including the ones it skips without reading.
                var entities = builder.GetAxisLineEntities(tempPline, axis);

                var n = 0;
                // The first entity is the axis line; the later grip positions are measured from
                // its EndPoint.
                var line = (Line)entities[n++];

                // Despite its name, this is the unit vector along the axis from EndPoint back
                // toward StartPoint; axisDirection keeps this original value for the begin-side
                // angle grip, because perpendicular is reassigned several times below.
                var perpendicular = line.EndPoint.GetVectorTo(line.StartPoint).GetNormal();
                var axisDirection = perpendicular;

                if (axisType == AxisGridTypeEnum.Alphabetical)
                {
                    // The mid grip goes between this axis and its neighbour in the other family:
                    // halfway along the line when that family has one axis, otherwise half of that
                    // family's second Offset from EndPoint; an Offset of 6000 gives a point 3000
                    // from the end. Offset is used here without multiplying by builder.Scale.
                    var p = grid.GridDigt.Count == 1
                        ? line.EndPoint + perpendicular * line.Length / 2
                        : line.EndPoint + perpendicular * grid.GridDigt[1].Offset / 2;
                    // AxisAlphMid sends this grip to the matching case in MoveGripPointsAt, which
                    // moves it along Y.
                    grips.Add(new AxisGridMoveMidGrip(axis.Id, line.Angle, p,
                        GripTypeEnum.AxisAlphMid));
                }
                else
                {
                    // Digital axes take their midpoint from the alphabetical family's second axis
                    // and get the AxisDigitMid type, which MoveGripPointsAt handles along X.
                    var p = grid.GridAlph.Count == 1
                        ? line.EndPoint + perpendicular * line.Length / 2
                        : line.EndPoint + perpendicular * grid.GridAlph[1].Offset / 2;
                    grips.Add(new AxisGridMoveMidGrip(axis.Id, line.Angle, p,
                        GripTypeEnum.AxisDigitMid));
                }

                // Reversed so that the dimension offsets below point outward past EndPoint, away
                // from the start of the axis.
                perpendicular = -perpendicular;

                if (axisType == AxisGridTypeEnum.Alphabetical)
                {
                    // Chain-dimension grip placed DimOffsetAlph × Scale beyond the end, so
                    // DimOffsetAlph 10 at Scale 100 puts it 1000 units out. The delegates receive
                    // the grid as their first argument: Stretch adds the drag and clamps at 0 (10
                    // dragged by −15 gives 0), and Length sets the value directly.
                    if (grid.DimChainAlph)
                    {
                        grips.Add(new AxisGridStretchGrip(pline,
                            line.EndPoint + perpendicular * grid.DimOffsetAlph * builder.Scale,
                            line.EndPoint, line.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                                ((AxisLineGridClass)ax).DimOffsetAlph =
                                Math.Max(((AxisLineGridClass)ax).DimOffsetAlph + offset, 0),
                            Length = (ax, len) => ((AxisLineGridClass)ax).DimOffsetAlph = len
                        });
                    }
                }
                else
                {
                    // Same chain-dimension grip for digital axes, editing DimOffsetDigt.
                    if (grid.DimChainDigt)
                    {
                        grips.Add(new AxisGridStretchGrip(pline,
                            line.EndPoint + perpendicular * grid.DimOffsetDigt * builder.Scale,
                            line.EndPoint, line.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                                ((AxisLineGridClass)ax).DimOffsetDigt =
                                Math.Max(((AxisLineGridClass)ax).DimOffsetDigt + offset, 0),
                            Length = (ax, len) => ((AxisLineGridClass)ax).DimOffsetDigt = len
                        });
                    }
                }

                if (axisType == AxisGridTypeEnum.Alphabetical)
                {
                    // The total-dimension grip is added only on the first or last axis of its
                    // family, where the total dimension ends; the list cannot be empty because
                    // this helper is called only from a loop over that same list. Without a chain,
                    // the total lies at DimOffset and the grip edits DimOffset. With a chain, the
                    // total lies at dimOffset (offset plus step) and the grip edits DimStep,
                    // measured from the chain position.
                    if (grid.DimTotalAlph && (grid.GridAlph.First().Id == axis.Id ||
                                              grid.GridAlph.Last().Id == axis.Id))
                        grips.Add(!grid.DimChainAlph
                            ? new AxisGridStretchGrip(pline,
                                line.EndPoint + perpendicular * grid.DimOffsetAlph * builder.Scale,
                                line.EndPoint, line.Angle - Math.PI / 2, GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                    ((AxisLineGridClass)ax).DimOffsetAlph =
                                    Math.Max(((AxisLineGridClass)ax).DimOffsetAlph + offset, 0),
                                Length = (ax, len) => ((AxisLineGridClass)ax).DimOffsetAlph = len
                            }
                            : new AxisGridStretchGrip(pline, line.EndPoint + perpendicular * dimOffset * builder.Scale,
                                line.EndPoint + perpendicular * grid.DimOffsetAlph, line.Angle - Math.PI / 2,
                                GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                    ((AxisLineGridClass)ax).DimStepAlph =
                                    Math.Max(((AxisLineGridClass)ax).DimStepAlph + offset, 0),
                                Length = (ax, len) => ((AxisLineGridClass)ax).DimStepAlph = len
                            });
                }
                else
                {
                    // Digital counterpart, editing DimOffsetDigt or DimStepDigt under the same
                    // first-or-last rule.
                    if (grid.DimTotalDigt && (grid.GridDigt.First().Id == axis.Id ||
                                              grid.GridDigt.Last().Id == axis.Id))
                        grips.Add(!grid.DimChainDigt
                            ? new AxisGridStretchGrip(pline,
                                line.EndPoint + perpendicular * grid.DimOffsetDigt * builder.Scale,
                                line.EndPoint, line.Angle - Math.PI / 2, GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                    ((AxisLineGridClass)ax).DimOffsetDigt =
                                    Math.Max(((AxisLineGridClass)ax).DimOffsetDigt + offset, 0),
                                Length = (ax, len) => ((AxisLineGridClass)ax).DimOffsetDigt = len
                            }
                            : new AxisGridStretchGrip(pline, line.EndPoint + perpendicular * dimOffset * builder.Scale,
                                line.EndPoint + perpendicular * grid.DimOffsetDigt, line.Angle - Math.PI / 2,
                                GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                    ((AxisLineGridClass)ax).DimStepDigt =
                                    Math.Max(((AxisLineGridClass)ax).DimStepDigt + offset, 0),
                                Length = (ax, len) => ((AxisLineGridClass)ax).DimStepDigt = len
                            });
                }

                // The second entity is the begin-offset line; a grip is added only when it has
                // length, and it runs from StartPoint to EndPoint. The drag changes BeginOffset
                // for the whole family, clamped at 0.
                line = (Line)entities[n++];
                if (line.Length > 0)
                    grips.Add(axisType == AxisGridTypeEnum.Alphabetical
                        ? new AxisGridStretchGrip(pline, line.EndPoint, line.StartPoint, line.Angle - Math.PI / 2,
                            GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                                ((AxisLineGridClass)ax).BeginOffsetAlph =
                                Math.Max(((AxisLineGridClass)ax).BeginOffsetAlph + offset, 0),
                            Length = (ax, len) => ((AxisLineGridClass)ax).BeginOffsetAlph = len
                        }
                        : new AxisGridStretchGrip(pline, line.EndPoint, line.StartPoint, line.Angle - Math.PI / 2,
                            GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                                ((AxisLineGridClass)ax).BeginOffsetDigt =
                                Math.Max(((AxisLineGridClass)ax).BeginOffsetDigt + offset, 0),
                            Length = (ax, len) => ((AxisLineGridClass)ax).BeginOffsetDigt = len
                        });

                // The third entity is the end-offset line; its grip edits EndOffset, again clamped
                // at 0.
                line = (Line)entities[n++];
                if (line.Length > 0)
                {
                    // The base is pushed dimOffset × Scale along this line, so the measured length
                    // leaves out the dimension zone; dimOffset 18 at Scale 100 moves the base 1800
                    // units toward EndPoint.
                    perpendicular = line.StartPoint.GetVectorTo(line.EndPoint).GetNormal();
                    grips.Add(axisType == AxisGridTypeEnum.Alphabetical
                        ? new AxisGridStretchGrip(pline, line.EndPoint, line.StartPoint + perpendicular * dimOffset * builder.Scale,
                            line.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                                ((AxisLineGridClass)ax).EndOffsetAlph =
                                Math.Max(((AxisLineGridClass)ax).EndOffsetAlph + offset, 0),
                            Length = (ax, len) => ((AxisLineGridClass)ax).EndOffsetAlph = len
                        }
                        : new AxisGridStretchGrip(pline, line.EndPoint,
                            line.StartPoint + perpendicular * dimOffset * builder.Scale, line.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                                ((AxisLineGridClass)ax).EndOffsetDigt =
                                Math.Max(((AxisLineGridClass)ax).EndOffsetDigt + offset, 0),
                            Length = (ax, len) => ((AxisLineGridClass)ax).EndOffsetDigt = len
                        });
                }

                // The fourth and fifth entities are the main break line and its marker circle;
                // perpendicular becomes the direction from the break start to the circle centre.
                var izlomLine = (Line)entities[n++];
                var izlomCircle = (Circle)entities[n++];
                perpendicular = izlomLine.StartPoint.GetVectorTo(izlomCircle.Center).GetNormal();

                // Grips for marker angles arrows

                // Главная угловая ось
                if (axis.EndIzlom > axis.Radius)
                    grips.Add(axisType != AxisGridTypeEnum.Alphabetical
                        ? new AxisGridStretchGrip(pline, izlomLine.EndPoint, izlomLine.StartPoint,
                            izlomLine.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {
                                // The axis is found again by captured Id in the grid passed to the
                                // delegate; if no record matches, nothing changes.
                                var id = axis.Id;
                                var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                if (axs != null)
                                {
                                    ((AxisLineGridClass)ax).EndIzlomDigt = Math.Max(
                                        Math.Cos(axs.IzlomEndAngle) *
                                        (((AxisLineGridClass)ax).EndIzlomDigt / Math.Cos(axs.IzlomEndAngle) + offset), 0);

                                    // When the projected length drops below the marker radius, the
                                    // break angle for this axis is reset to 0.
                                    if (((AxisLineGridClass)ax).EndIzlomDigt < axis.Radius)
                                        axs.IzlomEndAngle = 0;
                                }
                            },
                            Length = (ax, len) =>
                            {
                                // The typed length counts from the circle edge, so Radius is added
                                // before projecting: 300 at Radius 400 and angle 0 stores 700.
                                var id = axis.Id;
                                var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                if (axs != null)
                                {
                                    ((AxisLineGridClass)ax).EndIzlomDigt =
                                        Math.Max(Math.Cos(axs.IzlomEndAngle) * (len + axis.Radius), 0);

                                    if (((AxisLineGridClass)ax).EndIzlomDigt < axis.Radius)
                                        axs.IzlomEndAngle = 0;
                                }
                            }
                        }
                        : new AxisGridStretchGrip(pline, izlomLine.EndPoint, izlomLine.StartPoint,
                            izlomLine.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {
                                // Alphabetical counterpart, editing EndIzlomAlph and the matching
                                // GridAlph record.
                                var id = axis.Id;
                                var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                if (axs != null)
                                {
                                    ((AxisLineGridClass)ax).EndIzlomAlph = Math.Max(
                                        Math.Cos(axs.IzlomEndAngle) *
                                        (((AxisLineGridClass)ax).EndIzlomAlph / Math.Cos(axs.IzlomEndAngle) + offset), 0);

                                    if (((AxisLineGridClass)ax).EndIzlomAlph < axis.Radius)
                                        axs.IzlomEndAngle = 0;
                                }
                            },
                            Length = (ax, len) =>
                            {
                                var id = axis.Id;
                                var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                if (axs != null)
                                {
                                    ((AxisLineGridClass)ax).EndIzlomAlph =
                                        Math.Max(Math.Cos(axs.IzlomEndAngle) * (len + axis.Radius), 0);

                                    if (((AxisLineGridClass)ax).EndIzlomAlph < axis.Radius)
                                        axs.IzlomEndAngle = 0;
                                }
                            }
                        });
                else
                    using (var izlomChainLine = new Line(izlomLine.StartPoint, izlomCircle.Center))
                    {
                        grips.Add(axisType != AxisGridTypeEnum.Alphabetical
                            ? new AxisGridStretchGrip(pline, izlomLine.EndPoint + perpendicular * 0.5, izlomLine.StartPoint,
                                izlomChainLine.Angle - Math.PI / 2, GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    // In this short-break form, Stretch treats the drag as an
                                    // absolute distance from the circle edge: a drag of 10 at
                                    // Radius 4 and angle 0 stores 14.
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).EndIzlomDigt =
                                            Math.Max(Math.Cos(axs.IzlomEndAngle) * (offset + axs.Radius), 0);
                                        if (((AxisLineGridClass)ax).EndIzlomDigt < axs.Radius)
                                        {
                                            axs.IzlomEndAngle = 0;
                                        }
                                    }

                                },
                                Length = (ax, len) =>
                                {
                                    // Length uses the same formula as Stretch, with the typed
                                    // value in place of the drag.
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).EndIzlomDigt =
                                            Math.Max(Math.Cos(axs.IzlomEndAngle) * (len + axs.Radius), 0);
                                        if (((AxisLineGridClass)ax).EndIzlomDigt < axis.Radius)
                                            axs.IzlomEndAngle = 0;
                                    }
                                }
                            }
                            : new AxisGridStretchGrip(pline, izlomLine.EndPoint + perpendicular * 0.5, izlomLine.StartPoint,
                                izlomChainLine.Angle - Math.PI / 2, GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    // Alphabetical counterpart of the short-break grip, writing
                                    // EndIzlomAlph.
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).EndIzlomAlph =
                                            Math.Max(Math.Cos(axs.IzlomEndAngle) * (offset + axs.Radius), 0);
                                        if (((AxisLineGridClass)ax).EndIzlomAlph < axis.Radius)
                                            axs.IzlomEndAngle = 0;
                                    }
                                },
                                Length = (ax, len) =>
                                {
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).EndIzlomAlph =
                                            Math.Max(Math.Cos(axs.IzlomEndAngle) * (len + axs.Radius), 0);
                                        if (((AxisLineGridClass)ax).EndIzlomAlph < axis.Radius)
                                            axs.IzlomEndAngle = 0;
                                    }
                                }
                            });
                    }

                // Arrows moving grips
                // Точка регулировки угла поворота основной угловой оси
                if (axis.EndIzlom > axis.Radius)
                    grips.Add(axisType == AxisGridTypeEnum.Alphabetical
                        ? new AxisLineGridMarkerAngleGrip(pline, axis.Id, axisType, AxisMarkerSideEnum.End,
                            izlomCircle.Center + perpendicular * izlomCircle.Radius, line.Angle)
                        : new AxisLineGridMarkerAngleGrip(pline, axis.Id, axisType, AxisMarkerSideEnum.End,
                            izlomCircle.Center + perpendicular * izlomCircle.Radius, line.Angle + Math.PI));

                // Контекстное меню поменять маркер
                grips.Add(new AxisGridMarker1ContextMenuGrip(pline, axis.Id, axisType,
                    SupportClass.Point3dIncrease(izlomCircle.Center, 0, -(izlomCircle.Radius / 2) * 1.3, 0)));

                // When Type1 is 1 the builder emits one extra entity for marker 1, which is
                // skipped here. An optional DBText label follows; the bounds check keeps the
                // look-ahead inside the list.
                if (axis.Type1 == 1)
                    n++;
                if (n < entities.Count && entities[n] is DBText)
                    n++;

                // Marker 2 starts with its circle and then follows the same skip pattern, driven
                // by Type2.
                if (axis.Marker2)
                {
                    var izlomCircle2 = (Circle)entities[n++];

                    // Контекстное меню поменять маркер
                    grips.Add(new AxisGridMarker2ContextMenuGrip(pline, axis.Id, axisType,
                        SupportClass.Point3dIncrease(izlomCircle2.Center, 0, -(izlomCircle2.Radius / 2) * 1.3, 0)));

                    if (axis.Type2 == 1)
                        n++;

                    if (n < entities.Count && entities[n] is DBText)
                        n++;
                }

                // Marker 3 follows the same layout, driven by Type3.
                if (axis.Marker3)
                {
                    var izlomCircle3 = (Circle)entities[n++];

                    // Контекстное меню поменять маркер
                    grips.Add(new AxisGridMarker3ContextMenuGrip(pline, axis.Id, axisType,
                        SupportClass.Point3dIncrease(izlomCircle3.Center, 0, -(izlomCircle3.Radius / 2) * 1.3, 0)));

                    if (axis.Type3 == 1)
                        n++;

                    if (n < entities.Count && entities[n] is DBText)
                        n++;
                }

                // Marker 0 starts with a line, then two entities that are skipped here, then its
                // circle. Its gap is stored per axis in Marker0Offset rather than on the grid.
                if (axis.Marker0)
                {
                    // Точка регулировки зазора нулевого маркера
                    var izlomLine0 = (Line)entities[n++];
                    // These two entities are skipped without a type check, so the count must match
                    // what the builder emits for marker 0.
                    n++;
                    n++;
                    var izlomCircle4 = (Circle)entities[n++];

                    // The gap grip lies along the marker-0 line; the delegate picks GridAlph or
                    // GridDigt from the captured axisType. Stretch clamps at 0, and Length assigns
                    // the typed value.
                    grips.Add(new AxisGridStretchGrip(pline, izlomLine0.EndPoint, izlomLine0.StartPoint,
                            izlomLine0.Angle - Math.PI / 2, GripTypeEnum.None)
                        {
                            Stretch = (ax, offset) =>
                            {
                                var id = axis.Id;
                                var axs = axisType == AxisGridTypeEnum.Alphabetical
                                    ? ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id)
                                    : ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                if (axs != null)
                                    axs.Marker0Offset = Math.Max(axs.Marker0Offset + offset, 0);
                            },
                            Length = (ax, len) =>
                            {
                                var id = axis.Id;
                                var axs = axisType == AxisGridTypeEnum.Alphabetical
                                    ? ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id)
                                    : ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                if (axs != null)
                                    axs.Marker0Offset = len;
                            }
                        });

                    // Контекстное меню поменять маркер
                    grips.Add(new AxisGridMarker0ContextMenuGrip(pline, axis.Id, axisType,
                        SupportClass.Point3dIncrease(izlomCircle4.Center, 0, -(izlomCircle4.Radius / 2) * 1.3, 0)));

                    // Trailing entities for marker 0 are skipped by Type0 and the optional text,
                    // as for the other markers.
                    if (axis.Type0 == 1)
                        n++;

                    if (n < entities.Count && entities[n] is DBText)
                        n++;
                }

                // With markers on both sides, the next line and circle belong to the begin-side
                // marker; its grips edit BegIzlom and IzlomBegAngle.
                if (axis.MarkersDblSide)
                {
                    // Переходим к правому маркеру
                    izlomLine = (Line)entities[n++];
                    izlomCircle = (Circle)entities[n++];
                    perpendicular = izlomLine.StartPoint.GetVectorTo(izlomCircle.Center).GetNormal();

                    // Правая угловая ось
                    if (Math.Abs(axis.BegIzlom) > axis.Radius)
                        grips.Add(axisType != AxisGridTypeEnum.Alphabetical
                            ? new AxisGridStretchGrip(pline, izlomLine.EndPoint, izlomLine.StartPoint,
                                izlomLine.Angle - Math.PI / 2, GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).BegIzlomDigt = Math.Max(
                                            Math.Cos(axs.IzlomBegAngle) *
                                            (((AxisLineGridClass)ax).BegIzlomDigt / Math.Cos(axs.IzlomBegAngle) + offset),
                                            0);
                                        // On this side, falling below the radius zeroes the
                                        // BegIzlom length itself and leaves IzlomBegAngle as it
                                        // is.
                                        if (((AxisLineGridClass)ax).BegIzlomDigt < axis.Radius)
                                            ((AxisLineGridClass)ax).BegIzlomDigt = 0;
                                    }
                                },
                                Length = (ax, len) =>
                                {
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                    // The begin-side Length adds the radius and projects by
                                    // cos(IzlomBegAngle), like the end side: 300 at Radius 400 and
                                    // angle 0 stores 700.
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).BegIzlomDigt =
                                            Math.Cos(axs.IzlomBegAngle) * (len + axs.Radius);
                                        if (((AxisLineGridClass)ax).BegIzlomDigt < axs.Radius)
                                            ((AxisLineGridClass)ax).BegIzlomDigt = 0;
                                    }
                                }
                            }
                            : new AxisGridStretchGrip(pline, izlomLine.EndPoint, izlomLine.StartPoint,
                                izlomLine.Angle - Math.PI / 2, GripTypeEnum.None)
                            {
                                Stretch = (ax, offset) =>
                                {
                                    // Alphabetical counterpart, editing BegIzlomAlph.
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).BegIzlomAlph = Math.Max(
                                            Math.Cos(axs.IzlomBegAngle) *
                                            (((AxisLineGridClass)ax).BegIzlomAlph / Math.Cos(axs.IzlomBegAngle) + offset),
                                            0);
                                        if (((AxisLineGridClass)ax).BegIzlomAlph < axis.Radius)
                                            ((AxisLineGridClass)ax).BegIzlomAlph = 0;
                                    }
                                },
                                Length = (ax, len) =>
                                {
                                    var id = axis.Id;
                                    var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                    if (axs != null)
                                    {
                                        ((AxisLineGridClass)ax).BegIzlomAlph =
                                            Math.Cos(axs.IzlomBegAngle) * (len + axs.Radius);
                                        if (((AxisLineGridClass)ax).BegIzlomAlph < axs.Radius)
                                            ((AxisLineGridClass)ax).BegIzlomAlph = 0;
                                    }
                                }
                            });
                    else
                        using (var izlomChainLine = new Line(izlomLine.EndPoint, izlomCircle.Center))
                        {
                            grips.Add(axisType != AxisGridTypeEnum.Alphabetical
                                ? new AxisGridStretchGrip(pline, izlomLine.EndPoint + perpendicular * 0.5,
                                    izlomLine.StartPoint,
                                    izlomChainLine.Angle - Math.PI / 2, GripTypeEnum.None)
                                {
                                    Stretch = (ax, offset) =>
                                    {
                                        // Here Stretch uses the slanted-length round trip like the
                                        // long form, and resets IzlomBegAngle when the result
                                        // falls below the radius.
                                        var id = axis.Id;
                                        var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                        if (axs != null)
                                        {
                                            ((AxisLineGridClass)ax).BegIzlomDigt = Math.Max(
                                                Math.Cos(axs.IzlomBegAngle) *
                                                (((AxisLineGridClass)ax).BegIzlomDigt / Math.Cos(axs.IzlomBegAngle) +
                                                 offset), 0);
                                            if (((AxisLineGridClass)ax).BegIzlomDigt < axis.Radius) axs.IzlomBegAngle = 0;

                                        }
                                    },
                                    Length = (ax, len) =>
                                    {
                                        var id = axis.Id;
                                        var axs = ((AxisLineGridClass)ax).GridDigt.FirstOrDefault(o => o.Id == id);
                                        if (axs != null)
                                        {
                                            ((AxisLineGridClass)ax).BegIzlomDigt =
                                                Math.Cos(axs.IzlomBegAngle) * (len + axs.Radius);
                                            if (((AxisLineGridClass)ax).BegIzlomDigt < axs.Radius)
                                                axs.IzlomBegAngle = 0;
                                        }
                                    }
                                }
                                : new AxisGridStretchGrip(pline, izlomLine.EndPoint + perpendicular * 0.5,
                                    izlomLine.StartPoint,
                                    izlomChainLine.Angle - Math.PI / 2, GripTypeEnum.None)
                                {
                                    Stretch = (ax, offset) =>
                                    {
                                        // Alphabetical counterpart of the short begin-side grip.
                                        var id = axis.Id;
                                        var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                        if (axs != null)
                                        {
                                            ((AxisLineGridClass)ax).BegIzlomAlph = Math.Max(
                                                Math.Cos(axs.IzlomBegAngle) *
                                                (((AxisLineGridClass)ax).BegIzlomAlph / Math.Cos(axs.IzlomBegAngle) +
                                                 offset), 0);
                                            if (((AxisLineGridClass)ax).BegIzlomAlph < axis.Radius)
                                                axs.IzlomBegAngle = 0;

                                        }
                                    },
                                    Length = (ax, len) =>
                                    {
                                        var id = axis.Id;
                                        var axs = ((AxisLineGridClass)ax).GridAlph.FirstOrDefault(o => o.Id == id);
                                        if (axs != null)
                                        {
                                            ((AxisLineGridClass)ax).BegIzlomAlph =
                                                Math.Cos(axs.IzlomBegAngle) * (len + axs.Radius);
                                            if (((AxisLineGridClass)ax).BegIzlomAlph < axs.Radius)
                                                axs.IzlomBegAngle = 0;
                                        }
                                    }
                                });
                        }

                    // Arrows moving grips
                    if (axis.BegIzlom > axis.Radius)
                        // точка регулировки правой угловой оси
                        grips.Add(new AxisLineGridMarkerAngleGrip(pline, axis.Id, axisType, AxisMarkerSideEnum.Begin,
                            izlomCircle.Center + perpendicular * izlomCircle.Radius,
                            axisDirection.GetAngleTo(Vector3d.XAxis)));

                    // Trailing entities after the begin-side marker are skipped by Type1 and the
                    // optional text.
                    if (axis.Type1 == 1)
                        n++;
                    if (n < entities.Count && entities[n] is DBText)
                        n++;
                }

                // Disposes every entity the builder returned, whether read or skipped.
                entities.ForEach(e => e.Dispose());
            }
            return grips;
        }


        /// <summary>
        /// Builds the grip set for a grid polyline; a polyline with fewer than two vertices, or
        /// without readable grid XData, gets no grips from this override.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline)entity;
            if (pline.NumberOfVertices < 2)
                return;

            if (!XDataClass.XDataRead<AxisLineGridClass>(pline, out var grid))
                return;
            // Refreshed before the builder is created, because the builder is constructed with it.
            _cf = DatabaseHelper.GetConversionFactor();

            // UpdateCoords runs before the helper asks for entities, so the builder's coordinates
            // follow the polyline's current vertices; the builder is disposed once all grips are
            // gathered.
            using (var builder = new AxisLineGridBuilder(grid, _cf))
            {
                builder.UpdateCoords(pline);

                // Start point of grid edit scale
                // Начальные точки изменения масштаба сетки
                var p = pline.EndPoint;
                var vector = p.GetVectorTo(pline.StartPoint);
                vector = vector.RotateBy(0.7479982508547126, Vector3d.ZAxis);
                var perpendicular = vector.GetNormal();
                grips.Add(new AxisLineGridEditGrip(pline, pline.StartPoint + perpendicular * curViewUnitSize * gripSize * 3));

                // Move grid point 
                // Точка перемещения вертикальной сетки
                grips.Add(new AxisGridMoveGrip(pline, pline.StartPoint));

                // Axis Alphabetical grips points
                // Координаты навигационных точек линий
                foreach (var axis in grid.GridAlph)
                    foreach (var grip in GetGripPoints(pline, builder, grid, axis, AxisGridTypeEnum.Alphabetical))
                        grips.Add(grip);

                // Axis Digital grips points
                // Координаты навигационных точек линий
                foreach (var axis in grid.GridDigt)
                    foreach (var grip in GetGripPoints(pline, builder, grid, axis, AxisGridTypeEnum.Digital))
                        grips.Add(grip);
            }
        }
   
        /// <summary>
        /// Applies a drag to the selected grips. It acts only when the first grip is an
        /// AxisGridGrip, the XData reads and the polyline has at least two vertices. Cast expects
        /// every selected grip to be an AxisGridGrip and throws on any other type. Only the two
        /// mid-grip types change anything here.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset,
           MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
                return;

            // Digital axes move by the X part of the drag and alphabetical axes by the Y part; the
            // other part is ignored.
            var dX = offset.X;
            var dY = offset.Y;

            var pline = (Polyline)_ent;
            if (!(grips[0] is AxisGridGrip grip) || !XDataClass.XDataRead<AxisLineGridClass>(pline, out var grid) ||
                pline.NumberOfVertices <= 1)
                return;

            using (var builder = new AxisLineGridBuilder(grid, DatabaseHelper.GetConversionFactor()))
            {
                builder.UpdateCoords(pline);

                foreach (var ax in grips.Cast<AxisGridGrip>())
                {
                    switch (ax.PointType)
                    {
                        case GripTypeEnum.AxisDigitMid:
                            // Finds the axis whose Id matches the grip; the inner break stops
                            // after the first match.
                            for (var i = 0; i < grid.GridDigt.Count; i++)

                                if (grid.GridDigt[i].Id == ((AxisGridMoveMidGrip)ax).Id)
                                {
                                    // Dragging the first axis moves the grid origin. Step 1
                                    // shrinks by dX and is clamped to MinDist. The offsets from
                                    // index 1 on are then shifted so that axis 1's Offset equals
                                    // its new Step, and the first two vertices move by dX. For
                                    // example, Offsets 0, 6000, 12000 with dX 1000 give Step 5000,
                                    // a shift of 1000 and Offsets 5000, 11000, so axes 1 and 2
                                    // keep their drawing positions.
                                    if (i == 0)
                                    {
                                        if (grid.GridDigt.Count > 1)
                                        {
                                            grid.GridDigt[1].Step -= dX;

                                            if (grid.GridDigt[1].Step < grid.Style.MinDist)
                                                grid.GridDigt[1].Step = grid.Style.MinDist;

                                            double xOld = grid.GridDigt[1].Offset - grid.GridDigt[1].Step;
                                            for (var k = 1; k < grid.GridDigt.Count; k++)
                                            {
                                                // The loop starts at 1, so GridDigt[0].Offset is
                                                // left as it is.
                                                grid.GridDigt[k].Offset -= xOld;
                                            }
                                        }
                                        // Both vertices get the same shift, so the segment keeps
                                        // its length and direction.
                                        pline.SetPointAt(0, SupportClass.Point2dIncrease(pline.GetPoint2dAt(0), dX, 0));
                                        pline.SetPointAt(1, SupportClass.Point2dIncrease(pline.GetPoint2dAt(1), dX, 0));
                                    }
                                    else
                                    {
                                        // Dragging any other axis adds dX to its Offset and to its
                                        // Step from the previous axis. If the step falls under
                                        // MinDist, it is clamped and the Offset is rebuilt from
                                        // the previous axis.
                                        grid.GridDigt[i].Offset += dX;
                                        grid.GridDigt[i].Step += dX;
                                        if (grid.GridDigt[i].Step < grid.Style.MinDist)
                                        {
                                            grid.GridDigt[i].Step = grid.Style.MinDist;
                                            grid.GridDigt[i].Offset = grid.GridDigt[i - 1].Offset + grid.GridDigt[i].Step;
                                        }

                                        // An axis is not allowed closer than MinDist to the next
                                        // one. With Offsets 0, 6000, 12000, MinDist 1000 and dX
                                        // 5500, the raw Offset of 11500 is pulled back to 11000,
                                        // this Step becomes 11000 and the next Step becomes 1000.
                                        if (i != grid.GridDigt.Count - 1 && grid.GridDigt[i].Offset > grid.GridDigt[i + 1].Offset - grid.Style.MinDist)
                                        {
                                            grid.GridDigt[i].Offset = grid.GridDigt[i + 1].Offset - grid.Style.MinDist;
                                            grid.GridDigt[i].Step = grid.GridDigt[i].Offset - grid.GridDigt[i - 1].Offset;
                                            grid.GridDigt[i + 1].Step = grid.GridDigt[i + 1].Offset - grid.GridDigt[i].Offset;

                                        }
                                    }
                                    // The changed grid is written back to the polyline's XData
                                    // right after each match.
                                    XDataClass.XDataUpdate<AxisLineGridClass>(pline, grid);
                                    break;
                                }

                            break;
                        // Alphabetical axes follow the same rules using dY and move the first two
                        // vertices along Y.
                        case GripTypeEnum.AxisAlphMid:
                            for (var i = 0; i < grid.GridAlph.Count; i++)

                                if (grid.GridAlph[i].Id == ((AxisGridMoveMidGrip)ax).Id)
                                {
                                    if (i == 0)
                                    {
                                        if (grid.GridAlph.Count > 1)
                                        {
                                            // Step 1 shrinks by dY and is clamped to MinDist; the
                                            // offsets from index 1 on are shifted so that axis 1's
                                            // Offset equals its new Step.
                                            grid.GridAlph[1].Step -= dY;

                                            if (grid.GridAlph[1].Step < grid.Style.MinDist)
                                                grid.GridAlph[1].Step = grid.Style.MinDist;

                                            double xOld = grid.GridAlph[1].Offset - grid.GridAlph[1].Step;
                                            for (var k = 1; k < grid.GridAlph.Count; k++)
                                            {
                                                grid.GridAlph[k].Offset -= xOld;
                                            }
                                        }
                                        pline.SetPointAt(0, SupportClass.Point2dIncrease(pline.GetPoint2dAt(0), 0, dY));
                                        pline.SetPointAt(1, SupportClass.Point2dIncrease(pline.GetPoint2dAt(1), 0, dY));
                                    }
                                    else
                                    {
                                        // The same MinDist clamps against the previous and next
                                        // axis apply as in the digital case.
                                        grid.GridAlph[i].Offset += dY;
                                        grid.GridAlph[i].Step += dY;
                                        if (grid.GridAlph[i].Step < grid.Style.MinDist)
                                        {
                                            grid.GridAlph[i].Step = grid.Style.MinDist;
                                            grid.GridAlph[i].Offset = grid.GridAlph[i - 1].Offset + grid.GridAlph[i].Step;
                                        }

                                        if (i != grid.GridAlph.Count - 1 && grid.GridAlph[i].Offset > grid.GridAlph[i + 1].Offset - grid.Style.MinDist)
                                        {
                                            grid.GridAlph[i].Offset = grid.GridAlph[i + 1].Offset - grid.Style.MinDist;
                                            grid.GridAlph[i].Step = grid.GridAlph[i].Offset - grid.GridAlph[i - 1].Offset;
                                            grid.GridAlph[i + 1].Step = grid.GridAlph[i + 1].Offset - grid.GridAlph[i].Offset;

                                        }
                                    }
                                    // Writes the alphabetical changes back to the polyline's
                                    // XData.
                                    XDataClass.XDataUpdate<AxisLineGridClass>(pline, grid);
                                    break;
                                }

                            break;
                    }
                }
            }
        }
    }


}

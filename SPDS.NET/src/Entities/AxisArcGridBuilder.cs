/*
 * Builds the drawable entities of a polar axis grid from its contour polyline. The start point is
 * the centre, and the direction towards the end point is the first radial axis. UpdateCoords
 * stores computed points on the grid's axis objects: radial ("digit") axes become straight lines
 * and arc ("alpha") axes become arcs around the centre. GetEntities runs UpdateCoords, then draws
 * every axis through the line and arc builders, then adds aligned dimensions for the arc radii and
 * angular dimensions between radial axes. SetEntitiesProps then sets layer and colour on
 * everything collected in _ents. The scale factor _cf set in the constructor is used for every
 * size.
 */
using Acad = Autodesk.AutoCAD.Runtime;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcCo = Autodesk.AutoCAD.Colors;
using System.Collections.Generic;
using System.Linq;
using SPDS.NET.Styles;
using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Works on the AxisArcGridClass held in _ent and collects its output in _ents.
    /// </summary>
    class AxisArcGridBuilder : BaseEntityBuilder<AxisArcGridClass>
    {
        public AxisArcGridBuilder(AxisArcGridClass axis, double cf = 1)
            : base(axis, cf)
        {
            // The factor passed in is recomputed here with the grid's own user scale, and with the
            // overall annotation scale for annotative grids; for example cf 1, UserScale 2 and an
            // annotation scale of 100 give 200.
            _cf = cf * axis.UserScale;
            if (axis.Anno) _cf *= SupportClass.GetOverallScale();
        }

        /// <summary>
        /// Расчет координат всех элементов
        /// </summary>
        /// <param name="pline">контур сетки</param>
        internal void UpdateCoords(AcDb.Polyline pline)
        {
            // The contour's start point is the grid centre, and xdir is the unit direction of the
            // first radial axis.
            AcGe.Point3d origin = pline.StartPoint;
            AcGe.Vector3d xdir = pline.StartPoint.GetVectorTo(pline.EndPoint).GetNormal();
            double ang1 = 0; double ang2 = 0;
            // Radial axes are as long as the largest arc offset, so they reach the outermost arc;
            // GridAlph must not be empty, because Max throws on an empty sequence.
            double longest = _ent.GridAlph.Max(i => i.Offset);
            using (AcDb.Line line = new AcDb.Line(origin, origin + xdir * longest))
            {
                // One line is rotated step by step, so each Step is measured from the previous
                // axis, not from the first.
                for (int i = 0; i < _ent.GridDigt.Count; i++)
                {
                    AxisPolarGridLine axis = _ent.GridDigt[i];
                    // The first axis keeps the contour direction and its Step is ignored; later
                    // axes are rotated by minus Step degrees about Z, which is clockwise.
                    if (i > 0)
                        line.TransformBy(AcGe.Matrix3d.Rotation(-SupportClass.ToRadian(axis.Step),
                            AcGe.Vector3d.ZAxis, origin));
                    axis.StartPoint = origin;
                    axis.EndPoint = line.EndPoint;
                    // Because rotation is clockwise, ang1 (first axis) is the larger angle of the
                    // fan and ang2 (last axis) is the smaller one.
                    if (i == 0)
                        ang1 = line.Angle;
                    if (i == _ent.GridDigt.Count - 1)
                        ang2 = line.Angle;
                }
            }

            foreach (AxisArcGridLine axis in _ent.GridAlph)
            {
                // An Arc runs counter-clockwise from start to end angle, so going from ang2 to
                // ang1 covers exactly the fan of radial axes; for example a first axis at 90° with
                // steps 30 and 30 puts the last axis at 30° and gives arcs from 30° to 90°. Each
                // arc's start point lies on the last radial axis and its end point lies on the
                // first.
                using (AcDb.Arc arc = new AcDb.Arc(origin, axis.Offset, ang2, ang1))
                {
                    axis.StartPoint = arc.StartPoint;
                    axis.EndPoint = arc.EndPoint;
                    axis.Bulge = SupportClass.GetBulge(arc);
                }
            }
        }


        /// <summary>
        /// отрисовка линии (старый движок)
        /// </summary>
        /// <param name="pline">контур сетки</param>
        public List<AcDb.Entity> GetAxisLineEntities(AcDb.Polyline pline, AxisPolarGridLine axis)
        {
            // для автоматической вставки
            axis.Radius = _ent.AxisStyle.Radius; axis.ArrowSize = _ent.AxisStyle.ArrowSize;
            // The axis takes its marker size, arrow and text settings from the grid and its style
            // before it is drawn.
            axis.TextHeight = _ent.TextHeight; axis.TextProps.Height = _ent.TextHeight;
            axis.TextProps.StyleHandle = _ent.TextProps.StyleHandle;

            // The axis end is pushed out past the dimension rows: for example DimOffsetDigt 10 and
            // DimStepDigt 8 give 10 with one row (chain or total) and 18 with both.
            double bo = 0;
            if (_ent.DimChainDigt || _ent.DimTotalDigt) bo += _ent.DimOffsetDigt;
            if (_ent.DimChainDigt && _ent.DimTotalDigt) bo += _ent.DimStepDigt;

            axis.BeginOffset = _ent.BeginOffsetDigt;
            axis.EndOffset = _ent.EndOffsetDigt + bo;
            axis.BegIzlom = _ent.BegIzlomDigt;
            axis.EndIzlom = _ent.EndIzlomDigt;
            // The _cf passed below already holds the grid's user scale and annotation scale, and
            // the axis gets neutral scale values.
            axis.Anno = false;
            axis.UserScale = 1;
            return AxisLineBuilder.GetEntities(pline, axis, _cf);
        }

        /// <summary>
        /// Prepares an arc axis the same way as GetAxisLineEntities, using the alpha settings, and
        /// draws it with AxisArcBuilder.
        /// </summary>
        public List<AcDb.Entity> GetAxisArcEntities(AcDb.Polyline pline, AxisArcGridLine axis)
        {
            // для автоматической вставки
            axis.Radius = _ent.AxisStyle.Radius; axis.ArrowSize = _ent.AxisStyle.ArrowSize;
            axis.TextHeight = _ent.TextHeight; axis.TextProps.Height = _ent.TextHeight;
            axis.TextProps.StyleHandle = _ent.TextProps.StyleHandle;

            // The extra end offset is worked out the same way as for radial axes, from the alpha
            // dimension settings.
            double bo = 0;
            if (_ent.DimChainAlph || _ent.DimTotalAlph) bo += _ent.DimOffsetAlph;
            if (_ent.DimChainAlph && _ent.DimTotalAlph) bo += _ent.DimStepAlph;
            
            axis.BeginOffset = _ent.BeginOffsetAlph;
            axis.EndOffset = _ent.EndOffsetAlph + bo;
            axis.BegIzlom = _ent.BegIzlomAlph;
            axis.EndIzlom = _ent.EndIzlomAlph;
            axis.Anno = false;
            axis.UserScale = 1;
            return AxisArcBuilder.GetEntities(pline, axis, _cf);
        }

        /// <summary>
        /// отрисовка сетки (старый движок)
        /// </summary>
        /// <param name="pline">контур сетки</param>
        public List<AcDb.Entity> GetEntities(AcDb.Polyline pline)
        {
            // Axis points must be current before the template and dimensions below read them.
            UpdateCoords(pline);
            // The clone is a template: vertices 0 and 1 are overwritten for each axis, so the
            // contour needs at least two vertices; the contour itself is not changed.
            using (AcDb.Polyline pline2 = (AcDb.Polyline)pline.Clone())
            {
                // сначала алфавитные
                foreach (AxisArcGridLine ag in _ent.GridAlph)
                {
                    pline2.SetPointAt(0, SupportClass.Point3DTo2D(ag.StartPoint));
                    pline2.SetPointAt(1, SupportClass.Point3DTo2D(ag.EndPoint));
                    // A bulge on vertex 0 turns the template's first segment into the computed
                    // arc.
                    pline2.SetBulgeAt(0, ag.Bulge);
                    _ents.AddRange(GetAxisArcEntities(pline2, ag));
                }

                // потом цифирные
                pline2.SetBulgeAt(0, 0);
                // Because the bulge was cleared just above, each radial axis is drawn as a
                // straight segment.
                foreach (AxisPolarGridLine dg in _ent.GridDigt)
                {
                    pline2.SetPointAt(0, SupportClass.Point3DTo2D(dg.StartPoint));
                    pline2.SetPointAt(1, SupportClass.Point3DTo2D(dg.EndPoint));
                    _ents.AddRange(GetAxisLineEntities(pline2, dg));
                }

                // отрисовываем измерения
                AcCo.Color dimColor = _ent.DimColor.ColorMethod == AcCo.ColorMethod.ByLayer ? SupportClass.GetLayerColor(_ent.DimLayer.Handle) : _ent.DimColor;
                if (_ent.GridAlph.Count > 0)
                {
                    // The first dimension row sits DimOffsetAlph (scaled) from the contour.
                    double offset = _ent.DimOffsetAlph * _cf;
                    AcGe.Vector3d normal = AcGe.Vector3d.YAxis;
                    if (_ent.DimChainAlph || _ent.DimTotalAlph)
                    {
                        // The dimension offset direction is the contour direction turned 90°
                        // counter-clockwise; the Y axis default is used only when no alpha
                        // dimensions are drawn.
                        using (AcDb.Line l = new AcDb.Line(pline.StartPoint, pline.EndPoint))
                        {
                            l.TransformBy(AcGe.Matrix3d.Rotation(System.Math.PI / 2, AcGe.Vector3d.ZAxis, pline.StartPoint));
                            normal = l.StartPoint.GetVectorTo(l.EndPoint).GetNormal();
                        }
                    }
                    if (_ent.DimChainAlph)
                    {
                        // Every arc end point lies on the first radial axis, so the chain runs
                        // along the contour: first from the centre to the first arc, then between
                        // arcs taken in list order.
                        AcGe.Point3d p1 = pline.StartPoint;
                        // измерения по линиям
                        for (int i = 0; i < _ent.GridAlph.Count; i++)
                        {
                            AxisArcGridLine axis = _ent.GridAlph[i];
                            AcGe.Point3d p2 = axis.EndPoint;

                            AcDb.AlignedDimension dimension = new AcDb.AlignedDimension()
                            {
                                DimensionStyle = _ent.DimStyle.Id,
                                Dimtih = false,
                                Dimjust = 0,
                                Dimtad = 1,
                                Dimdec = 2,
                                XLine1Point = p1,
                                XLine2Point = p2,
                                DimLinePoint = p1 + normal * offset,
                                Color = dimColor
                            };
                            p1 = p2;
                            SupportClass.RescaleDim(dimension, _cf);

                            SupportClass.SetLayer(dimension, _ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                            _ents.Add(dimension);
                        }
                        // When a chain row exists, the total dimension moves one DimStepAlph
                        // further out.
                        offset = (_ent.DimOffsetAlph + _ent.DimStepAlph) * _cf;
                    }
                    // The total dimension spans from the centre to the end point of the last arc
                    // in the list.
                    if (_ent.DimTotalAlph)
                    {
                        // общее измерение
                        AcDb.AlignedDimension dimension = new AcDb.AlignedDimension()
                        {
                            DimensionStyle = _ent.DimStyle.Id,
                            Dimtih = false,
                            Dimjust = 0,
                            Dimtad = 1,
                            Dimdec = 2,
                            XLine1Point = pline.StartPoint,
                            XLine2Point = _ent.GridAlph.Last().EndPoint,
                            DimLinePoint = pline.StartPoint + normal * offset,
                            Color = dimColor
                        };
                        SupportClass.RescaleDim(dimension, _cf);
                        SupportClass.SetLayer(dimension, _ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                        _ents.Add(dimension);
                    }
                }
                // дуги и измерения
                if (_ent.GridDigt.Count > 1)
                {
                    // Angular dimensions need at least two radial axes; the first row sits
                    // DimOffsetDigt (scaled) beyond the axis ends.
                    double offset = _ent.DimOffsetDigt * _cf;
                    if (_ent.DimChainDigt)
                    {
                        // измерения по линиям
                        for (int i = 1; i < _ent.GridDigt.Count; i++)
                        {
                            AxisPolarGridLine axis1 = _ent.GridDigt[i - 1];
                            AxisPolarGridLine axis = _ent.GridDigt[i];
                            // The helper arc has radius axis length plus offset and runs
                            // counter-clockwise from the later axis to the earlier one. Its
                            // midpoint places the dimension arc between the two axes, outside the
                            // grid.
                            using (AcDb.Line l1 = new AcDb.Line(axis1.StartPoint, axis1.EndPoint))
                            using (AcDb.Line l2 = new AcDb.Line(axis.StartPoint, axis.EndPoint))
                            using (AcDb.Arc arc2 = new AcDb.Arc(l1.StartPoint, l1.Length + offset, l2.Angle, l1.Angle))
                            {
                                // The angle is measured at the centre between the end points of
                                // the two neighbouring axes and shown with no decimals.
                                AcDb.Point3AngularDimension dimension = new AcDb.Point3AngularDimension()
                                {
                                    DimensionStyle = _ent.DimAngularStyle.Id,
                                    Dimtih = false,
                                    Dimjust = 0,
                                    Dimtad = 1,
                                    Dimdec = 0,
                                    CenterPoint = axis1.StartPoint,
                                    XLine1Point = axis1.EndPoint,
                                    XLine2Point = axis.EndPoint,
                                    ArcPoint = arc2.GetPointAtDist(arc2.Length / 2),
                                    Color = dimColor
                                };
                                SupportClass.RescaleDim(dimension, _cf);

                                SupportClass.SetLayer(dimension, _ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                                _ents.Add(dimension);
                            }
                        }
                        // When a chain row exists, the total angular dimension moves one
                        // DimStepDigt further out.
                        offset = (_ent.DimOffsetDigt + _ent.DimStepDigt) * _cf;
                    }
                    if (_ent.DimTotalDigt)
                    {
                        // The total angle spans from the first radial axis to the last, using the
                        // same helper arc method.
                        AxisPolarGridLine axis1 = _ent.GridDigt.First();
                        AxisPolarGridLine axis = _ent.GridDigt.Last();
                        using (AcDb.Line l1 = new AcDb.Line(axis1.StartPoint, axis1.EndPoint))
                        using (AcDb.Line l2 = new AcDb.Line(axis.StartPoint, axis.EndPoint))
                        using (AcDb.Arc arc2 = new AcDb.Arc(l1.StartPoint, l1.Length + offset, l2.Angle, l1.Angle))
                        {
                            AcDb.Point3AngularDimension dimension = new AcDb.Point3AngularDimension()
                            {
                                DimensionStyle = _ent.DimAngularStyle.Id,
                                Dimtih = false,
                                Dimjust = 0,
                                Dimtad = 1,
                                Dimdec = 0,
                                CenterPoint = axis1.StartPoint,
                                XLine1Point = axis1.EndPoint,
                                XLine2Point = axis.EndPoint,
                                ArcPoint = arc2.GetPointAtDist(arc2.Length / 2),
                                Color = dimColor
                            };
                            SupportClass.RescaleDim(dimension, _cf);

                            SupportClass.SetLayer(dimension, _ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                            _ents.Add(dimension);
                        }
                    }
                }
            }

            // The contour polyline supplies the current layer, colour, lineweight and plot style
            // for the generated entities.
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }

        /// <summary>
        /// Установка базовых свойств объекта
        /// </summary>
        protected override void SetEntitiesProps(AcDb.Entity entity, BaseStyleClass baseStyle)
        {
            AcCo.Color entColor = entity.Color;
            ObjectId entLayer = entity.LayerId;

            // A contour not yet in the database takes colour and layer from the grid style instead
            // of its own.
            if (entity.IsNewObject)
            {
                // установка параметров
                entColor = baseStyle.Color;
                entLayer = SupportClass.GetLayerIdByName(baseStyle.LayerName);
            }

            // Here the dimension colour is taken as stored, and the layer is looked up by
            // DimLayer's name. They replace the colour and layer that GetEntities gave each
            // dimension.
            AcCo.Color dimColor = _ent.DimColor;
            ObjectId dimLayer = SupportClass.GetLayerIdByName(_ent.DimLayer.Name);

            foreach (AcDb.Entity el in _ents)
            {
                AcDb.Dimension dim = el as AcDb.Dimension;
                if (dim != null)
                {
                    // If the layer cannot be assigned, the exception is swallowed and the
                    // dimension keeps its previous layer.
                    try
                    {
                        dim.LayerId = dimLayer;
                    }
                    catch (Exception)
                    {
                    }
                    dim.Color = dimColor;
                }
                else
                {
                    // Axis entities follow the contour's layer; a failed assignment is ignored the
                    // same way.
                    try
                    {
                        el.LayerId = entLayer;
                    }
                    catch (Exception)
                    {
                    }

                    el.Color = entColor;
                    // Lineweight and plot style always come from the contour itself, not from the
                    // style.
                    el.LineWeight = entity.LineWeight;
                    el.PlotStyleNameId = entity.PlotStyleNameId;
                }
            }
        }
    }
}

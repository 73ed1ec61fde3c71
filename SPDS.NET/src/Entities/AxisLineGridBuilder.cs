/*
 * Turns axis-grid data kept with a polyline into drawable entities. The polyline's start point is
 * the grid origin and its start-to-end direction sets the grid orientation. GetEntities first
 * calls UpdateCoords to place every alphabetical and digital axis from its offset, then builds
 * each axis through AxisLineBuilder by way of GetAxisLineEntities, adds chain and total aligned
 * dimensions for each family with more than one axis, and lets SetEntitiesProps set colour and
 * layer on everything gathered in _ents. Axis coordinates and styling values are written back into
 * the grid's own axis objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Styles;
using Ent = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace SPDS.NET.Entities
{
    internal class AxisLineGridBuilder : BaseEntityBuilder<AxisLineGridClass>
    {
        #region Constructors

        public AxisLineGridBuilder(AxisLineGridClass axis, double cf) : base(axis, cf)
        {
            // Scale for lengths passed to axes and dimensions: the conversion factor times the
            // user scale, and also times the overall scale for an annotative grid. For example, cf
            // 1, UserScale 2 and overall scale 50 give 100.
            _cf = cf * axis.UserScale;
            if (axis.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }

        #endregion

        #region Methods

        internal void UpdateCoords(Polyline pline)
        {
            Point3d pt = pline.StartPoint;
            // The last digital offset sets how long the alphabetical axes are, and the last
            // alphabetical offset sets how long the digital ones are. Last() throws on an empty
            // list, so both families need at least one axis.
            double add1 = Convert.ToDouble(_ent.GridDigt.Last().Offset);
            double add2 = Convert.ToDouble(_ent.GridAlph.Last().Offset);



            // vecA is the unit start-to-end direction of the polyline and vecD is a unit vector
            // perpendicular to it. Alphabetical axes run along vecA and are spaced along vecD;
            // digital axes are the other way round.
            Vector3d vecA;
            Vector3d vecD;
            var firstPt = pline.StartPoint;
            var angVec = firstPt.GetVectorTo(pline.EndPoint);
            vecA = angVec.GetNormal();
            firstPt = pline.StartPoint;
            angVec = firstPt.GetVectorTo(pline.EndPoint);
            angVec = angVec.GetPerpendicularVector();
            vecD = angVec.GetNormal();

            // For example, an alphabetical offset of 4000 with a last digital offset of 12000
            // gives an axis from pt + 12000·vecA + 4000·vecD to pt + 4000·vecD, so every
            // alphabetical EndPoint lies on the line through pt along vecD.
            foreach (var axisA in _ent.GridAlph)
            {
                axisA.StartPoint = pt + vecA * add1 + vecD * axisA.Offset;
                axisA.EndPoint = pt + vecD * axisA.Offset;
            }

            // Digital axes likewise end on the line through pt along vecA and reach out to the
            // last alphabetical offset.
            foreach (var axisD in _ent.GridDigt)
            {
                axisD.StartPoint = pt + vecA * axisD.Offset + vecD * add2;
                axisD.EndPoint = pt + vecA * axisD.Offset;
            }
        }

        /// <summary>
        /// Copies the axis ends into the reusable polyline, copies radius, arrow size and text
        /// settings from the grid, and gives the axis its family's begin and end offsets and breaks
        /// before building it.
        /// </summary>
        public List<Ent> GetAxisLineEntities(Polyline pline, AxisLineGridClass.AxisGridLine axis)
        {
            // The polyline needs at least two vertices. Only the first two are overwritten, so one
            // clone serves every axis.
            pline.SetPointAt(0, axis.StartPoint.Point3DTo2D());
            pline.SetPointAt(1, axis.EndPoint.Point3DTo2D());
            axis.Radius = _ent.AxisStyle.Radius;
            axis.ArrowSize = _ent.AxisStyle.ArrowSize;
            axis.TextProps.Height = _ent.TextHeight;
            axis.TextProps.StyleHandle = _ent.TextProps.StyleHandle;

            // The axis end is lengthened past the dimension rows drawn in GetEntities: one offset
            // is added if chain or total dimensions are on, plus one step if both are. For
            // example, offset 10 and step 8 with both on add 18.
            double dim_ofs = 0;
            if (axis.AxisType == AxisGridTypeEnum.Alphabetical)
            {
                if (_ent.DimChainAlph || _ent.DimTotalAlph)
                {
                    dim_ofs += _ent.DimOffsetAlph;
                }
                if (_ent.DimChainAlph && _ent.DimTotalAlph)
                {
                    dim_ofs += _ent.DimStepAlph;
                }

                axis.BeginOffset = _ent.BeginOffsetAlph;
                axis.EndOffset = _ent.EndOffsetAlph + dim_ofs;
                axis.BegIzlom = _ent.BegIzlomAlph;
                axis.EndIzlom = _ent.EndIzlomAlph;
            }
            else
            {
                if (_ent.DimChainDigt || _ent.DimTotalDigt)
                {
                    dim_ofs += _ent.DimOffsetDigt;
                }
                if (_ent.DimChainDigt && _ent.DimTotalDigt)
                {
                    dim_ofs += _ent.DimStepDigt;
                }

                axis.BeginOffset = _ent.BeginOffsetDigt;
                axis.EndOffset = _ent.EndOffsetDigt + dim_ofs;
                axis.BegIzlom = _ent.BegIzlomDigt;
                axis.EndIzlom = _ent.EndIzlomDigt;
            }

            // _cf already carries the grid's user and annotative scale, so the axis goes in as
            // non-annotative with a user scale of 1.
            axis.Anno = false;
            axis.UserScale = 1;
            return AxisLineBuilder.GetEntities(pline, axis, _cf);
        }

        public List<Ent> GetEntities(Polyline pline)
        {
            // Positions must match the polyline's current ends before building, because both the
            // axis entities and the dimension points read them.
            UpdateCoords(pline);
            // Scratch copy whose vertices GetAxisLineEntities overwrites for each axis, so the
            // original polyline keeps its own vertices.
            using (var axisPline = (Polyline)pline.Clone())
            {
                foreach (var axis in _ent.GridAlph)
                {
                    _ents.AddRange(GetAxisLineEntities(axisPline, axis));
                }
                foreach (var axis in _ent.GridDigt)
                {
                    _ents.AddRange(GetAxisLineEntities(axisPline, axis));
                }


                Autodesk.AutoCAD.Colors.Color col = _ent.DimColor.ColorMethod == Autodesk.AutoCAD.Colors.ColorMethod.ByLayer ?
                    _ent.DimLayer.Handle.GetLayerColor() : _ent.DimColor;


                /// размеры вдоль осей буквенных
                if (_ent.GridAlph.Count > 1)
                {
                    // Distance of the current dimension row from the axis ends. The chain row sits
                    // at DimOffsetAlph, and the total row sits one DimStepAlph further out when a
                    // chain was drawn.
                    double plusOfs = _ent.DimOffsetAlph;
                    var firstPt = pline.EndPoint;
                    var angVec = firstPt.GetVectorTo(pline.StartPoint);
                    // Points from the polyline end back to its start, opposite to vecA, so for
                    // positive offsets the rows lie beyond the alphabetical axis ends, outside the
                    // grid.
                    var normVecA = angVec.GetNormal();
                    if (_ent.DimChainAlph)
                    {
                        // Chain dimensions follow GridAlph list order, measuring between
                        // neighbouring EndPoints.
                        for (var i = 0; i < _ent.GridAlph.Count - 1; i++)
                        {
                            var axisCurr = _ent.GridAlph[i];
                            var axisNext = _ent.GridAlph[i + 1];
                            var dim = new AlignedDimension
                            {
                                DimensionStyle = _ent.DimStyle.Id,
                                Dimtih = false,
                                Dimjust = 0,
                                Dimtad = 1,
                                Dimdec = 2,
                                XLine1Point = new Point3d(axisCurr.EndPoint.X, axisCurr.EndPoint.Y, axisCurr.EndPoint.Z),
                                XLine2Point = new Point3d(axisNext.EndPoint.X, axisNext.EndPoint.Y, axisNext.EndPoint.Z),
                                DimLinePoint = axisNext.EndPoint + normVecA * plusOfs * _cf,
                                Color = col
                            };
                            dim.RescaleDim(_cf);
                            dim.SetLayer(_ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                            _ents.Add(dim);
                        }
                        plusOfs += _ent.DimStepAlph;
                    }

                    if (_ent.DimTotalAlph)
                    {
                        var axisCurr = _ent.GridAlph.First();
                        var axisNext = _ent.GridAlph.Last();
                        var dim = new AlignedDimension
                        {
                            DimensionStyle = _ent.DimStyle.Id,
                            Dimtih = false,
                            Dimjust = 0,
                            Dimtad = 1,
                            Dimdec = 2,
                            XLine1Point = new Point3d(axisCurr.EndPoint.X, axisCurr.EndPoint.Y, axisCurr.EndPoint.Z),
                            XLine2Point = new Point3d(axisNext.EndPoint.X, axisNext.EndPoint.Y, axisNext.EndPoint.Z),
                            DimLinePoint = axisNext.EndPoint + normVecA * plusOfs * _cf,
                            Color = col
                        };
                        dim.RescaleDim(_cf);
                        dim.SetLayer(_ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                        _ents.Add(dim);
                    }

                }

                /// размеры вдоль осей цифровых
                if (_ent.GridDigt.Count > 1)
                {
                    double plusOfs = _ent.DimOffsetDigt;
                    var firstPt = pline.EndPoint;
                    var angVec = firstPt.GetVectorTo(pline.StartPoint);
                    angVec = angVec.GetPerpendicularVector();
                    // Digital rows are pushed along this unit perpendicular of the polyline
                    // direction, with the same chain-then-total order as above.
                    var normVecD = angVec.GetNormal();

                    if (_ent.DimChainDigt)
                    {
                        for (var i = 0; i < _ent.GridDigt.Count - 1; i++)
                        {
                            var axisCurr = _ent.GridDigt[i];
                            var axisNext = _ent.GridDigt[i + 1];
                            var dim = new AlignedDimension
                            {
                                DimensionStyle = _ent.DimStyle.Id,
                                Dimtih = false,
                                Dimjust = 0,
                                Dimtad = 1,
                                Dimdec = 2,
                                XLine1Point = new Point3d(axisCurr.EndPoint.X, axisCurr.EndPoint.Y, axisCurr.EndPoint.Z),
                                XLine2Point = new Point3d(axisNext.EndPoint.X, axisNext.EndPoint.Y, axisNext.EndPoint.Z),
                                DimLinePoint = axisCurr.EndPoint + normVecD * plusOfs * _cf,
                                Color = col
                            };
                            dim.RescaleDim(_cf);
                            dim.SetLayer(_ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                            _ents.Add(dim);
                        }
                        plusOfs += _ent.DimStepDigt;
                    }

                    if (_ent.DimTotalDigt)
                    {
                        var axisCurr = _ent.GridDigt.First();
                        var axisNext = _ent.GridDigt.Last();
                        var dim = new AlignedDimension
                        {
                            DimensionStyle = _ent.DimStyle.Id,
                            Dimtih = false,
                            Dimjust = 0,
                            Dimtad = 1,
                            Dimdec = 2,
                            XLine1Point = new Point3d(axisCurr.EndPoint.X, axisCurr.EndPoint.Y, axisCurr.EndPoint.Z),
                            XLine2Point = new Point3d(axisNext.EndPoint.X, axisNext.EndPoint.Y, axisNext.EndPoint.Z),
                            DimLinePoint = axisCurr.EndPoint + normVecD * plusOfs * _cf,
                            Color = col
                        };
                        dim.RescaleDim(_cf);
                        dim.SetLayer(_ent.DimLayer.IsCurrent ? pline.Layer : _ent.DimLayer.Name);
                        _ents.Add(dim);
                    }
                }
            }
            // Runs after all entities are gathered, so the colour, layer, lineweight and plot
            // style set there are the values they keep.
            SetEntitiesProps(pline, _ent.Style);

            return _ents;
        }

        /// <summary>
        /// Dimensions get the grid's dimension colour and DimLayer's layer. Other entities take
        /// colour and layer from the polyline, or from the style while the polyline reports
        /// IsNewObject, and always take the polyline's lineweight and plot style.
        /// </summary>
        protected override void SetEntitiesProps(Ent entity, BaseStyleClass baseStyle)
        {
            var col = entity.Color;
            var id = entity.LayerId;

            if (entity.IsNewObject)
            {
                col = baseStyle.Color;
                id = baseStyle.LayerName.GetLayerIdByName();
            }

            var col2 = _ent.DimColor;
            var id2 = _ent.DimLayer.Name.GetLayerIdByName();

            foreach (var e in _ents)
            {
                if (e is Dimension dim)
                {
                    dim.Color = col2;
                    dim.LayerId = id2;
                }
                else
                {
                    e.Color = col;
                    e.LayerId = id;
                    e.LineWeight = entity.LineWeight;
                    e.PlotStyleNameId = entity.PlotStyleNameId;
                }
            }
        }


        #endregion
    }
}

/*
 * Builds an AutoCAD axis grid: one list of horizontal axis rows and one of vertical axis columns,
 * each placed by its offset from a polyline's start point. The second constructor rebuilds an
 * instance from tagged text lines. GetEntities first recomputes every axis's endpoints from the
 * polyline through UpdateCoords. It then asks AxisLineClass to draw each axis and adds aligned
 * dimensions: an overall dimension plus a chain of dimensions between neighbouring axes. The
 * result is one flat entity list, coloured from the polyline and the grid style.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace SPDS.NET.Entities.Ver2019
{
    /// <summary>
    /// Owns the horizontal and vertical axis lists together with the grid style, the per-axis
    /// style, the text settings and the scale settings that GetEntities reads when it builds
    /// entities.
    /// </summary>
    internal class AxisLineGridClass : BaseEntityClass
    {
        /// <summary>
        /// One axis of the grid: its label parts, its offset along the grid, its step, its end
        /// extensions and the endpoints that UpdateCoords fills in.
        /// </summary>
        internal class AxisGridClass
        {

            /// <summary>
            /// Gives every new axis the default end extensions of 10 and 5, so an axis read from
            /// text without "sof" or "eof" keys still has both values.
            /// </summary>
            private void inti()
            {
                StartOffset = 10;
                EndOffset = 5;
            }

            public AxisGridClass()
            {
                inti();
            }
            /// <summary>
            /// Takes the defaults from inti first and then sets the remaining values from the
            /// arguments; StartOffset and EndOffset keep their defaults of 10 and 5.
            /// </summary>
            public AxisGridClass(string _prefix, string _name, string _suffix, double _offset, double _step, Point3d _startpoint, Point3d _endpoint)
            {
                inti();
                Prefix = _prefix;
                Name = _name;
                Suffix = _suffix;
                Offset = _offset;
                Step = _step;
                StartPoint = _startpoint;
                EndPoint = _endpoint;

            }

            /// <summary>
            /// Browsable(false) on each property here hides it from a property grid, so axes are
            /// edited only through code or the text format.
            /// </summary>
            [Browsable(false)]
            public double StartOffset { get; set; }
            [Browsable(false)]
            public double EndOffset { get; set; }
            [Browsable(false)]
            public string Prefix { get; set; }
            [Browsable(false)]
            public string Name { get; set; }
            [Browsable(false)]        
            public string Suffix { get; set; }
            [Browsable(false)]
            public double Offset { get; set; }
            [Browsable(false)]
            public double Step { get; set; }
            [Browsable(false)]
            public Point3d StartPoint { get; set; }
            [Browsable(false)]
            public Point3d EndPoint { get; set; }

            /// <summary>
            /// Formats the label and then step and offset in the current culture, e.g. Prefix "",
            /// Name "A", Suffix "1", Step 6000, Offset 12000 gives "A1 [6000 | 12000]".
            /// </summary>
            public override string ToString()
            {
                return Prefix + Name + Suffix + " [" + Step.ToString() + " | " + Offset.ToString() + "]";
            }

        }

        /// <summary>
        /// Starts from the document's default styles and marks the object as valid because nothing
        /// was parsed.
        /// </summary>
        public AxisLineGridClass()
        {
            init();
            p_correct = true;
        }

        /// <summary>
        /// Each line starts with a 12-character tag: "spdsnetalgcm" holds common settings,
        /// "spdsnetalghg" one horizontal axis and "spdsnetalgvg" one vertical axis. The rest of the
        /// line is '|'-separated fields, each made of a 3-character key followed by its value.
        /// Unknown tags and keys are ignored.
        /// </summary>
        public AxisLineGridClass(string[] _data)
        {
            try
            {
                init();
                //------initialisation-------------------
                EntityType = EntityTypeEnum.AxisLineGrid;

                foreach (var _line in _data)
                {
                    // A line must be longer than 13 characters, so a bare tag, or a tag with a
                    // single extra character, is skipped before Substring can run.
                    if (_line.Length > 13)
                    {
                        int index = 12;
                        // index is reset to 12 for every line, because the field parsing below
                        // sets it to 3.
                        switch (_line.Substring(0, index))
                        {
                            case "spdsnetalgcm":
                                // The first piece still begins with the tag, so its first three
                                // letters match no key and it is skipped.
                                string[] _common = _line.Split('|');
                                foreach (var element in _common)
                                {
                                    // A field must be longer than its 3-character key, so a key
                                    // with an empty value leaves the property unchanged.
                                    if (element.Length > 3)
                                    {
                                        index = 3;
                                        switch (element.Substring(0, index))
                                        {
                                            case "sti":
                                                long _styleindex = Convert.ToInt64(element.Substring(index, element.Length - index),CultureInfo.InvariantCulture);
                                                // If the stored index finds no style of the expected
                                                // type, a new default style object is used in its
                                                // place, so Style is never left null here.
                                                Style = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AxisLineGrid, _styleindex) as SPDS.NET.Styles.AxisLineGridStyleClass ?? new SPDS.NET.Styles.AxisLineGridStyleClass();
                                                break;
                                            case "asi":
                                                long _astyleindex = Convert.ToInt64(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                AxisStyle = MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AxisLine, _astyleindex) as SPDS.NET.Styles.AxisStyleClass ?? new SPDS.NET.Styles.AxisStyleClass();
                                                break;
                                            case "ipx":
                                                InsertionPointX = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "ipy":
                                                InsertionPointY = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "ipz":
                                                InsertionPointZ = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "ann":
                                                Anno = Convert.ToBoolean(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "uss":
                                                UserScale = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "scl":
                                                Scale = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "dst":
                                                DimStyleName = element.Substring(index, element.Length - index);
                                                break;
                                            case "tph":
                                                TextProps.Height = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;
                                            case "tps":

                                                // The style name is looked up from the handle that
                                                // was just read, so a "tps" field sets both
                                                // TextProps values at once.
                                                TextProps.StyleHandle = Convert.ToInt64(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                                break;
                                            case "tpr":
                                                TextProps.Rotation = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                break;

                                        }
                                    }
                                }
                           
                            break;
                            // Each horizontal line adds exactly one axis. Repeated lines add
                            // further axes in the same order, and a duplicate line adds a
                            // duplicate axis.
                            case "spdsnetalghg":
                                var _gridhor = new AxisLineGridClass.AxisGridClass();
                                {
                                    // Coordinates missing from the line stay 0.
                                    double _sxh = 0;
                                    double _syh = 0;
                                    double _szh = 0;

                                    double _exh = 0;
                                    double _eyh = 0;
                                    double _ezh = 0;

                                    string[] _data2 = _line.Split('|');

                                    foreach (var element in _data2)
                                    {
                                        if (element.Length > 3)
                                        {
                                            index = 3;
                                            switch (element.Substring(0, index))
                                            {
                                                case "prf":
                                                    _gridhor.Prefix = element.Substring(index, element.Length - index);
                                                    break;
                                                case "nma":
                                                    _gridhor.Name = element.Substring(index, element.Length - index);
                                                    break;
                                                case "ind":
                                                    _gridhor.Suffix = element.Substring(index, element.Length - index);
                                                    break;
                                                case "ofs":
                                                    _gridhor.Offset = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);                                                   
                                                    break;
                                                case "stp":
                                                    _gridhor.Step = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "stx":
                                                    _sxh = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "sty":
                                                    _syh = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "stz":
                                                    _szh = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "enx":
                                                    _exh = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "eny":
                                                    _eyh = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "enz":
                                                    _ezh = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "sof":
                                                    _gridhor.StartOffset = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "eof":
                                                    _gridhor.EndOffset = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;


                                            }
                                        }
                                    }






                                    // These stored endpoints are only used until GetEntities calls
                                    // UpdateCoords, which replaces them using the polyline and the
                                    // offsets.
                                    _gridhor.StartPoint = new Point3d(_sxh, _syh, _szh);
                                    _gridhor.EndPoint = new Point3d(_exh, _eyh, _ezh);
                                    // List order matters: GetEntities dimensions consecutive
                                    // entries and treats the last one as the grid's far edge, and
                                    // offsets are never sorted.
                                    GridHor.Add(_gridhor);
                                }
                                break;
                            // Parsed the same way as horizontal lines, but the axis is added to
                            // GridVert.
                            case "spdsnetalgvg":
                                var _gridvert = new AxisLineGridClass.AxisGridClass();
                                {
                                    double _sxv = 0;
                                    double _syv = 0;
                                    double _szv = 0;

                                    double _exv = 0;
                                    double _eyv = 0;
                                    double _ezv = 0;

                                    string[] _data3 = _line.Split('|');

                                    foreach (var element in _data3)
                                    {
                                        if (element.Length > 3)
                                        {
                                            index = 3;
                                            switch (element.Substring(0, index))
                                            {
                                                case "prf":
                                                    _gridvert.Prefix = element.Substring(index, element.Length - index);
                                                    break;
                                                case "nma":
                                                    _gridvert.Name = element.Substring(index, element.Length - index);
                                                    break;
                                                case "ind":
                                                    _gridvert.Suffix = element.Substring(index, element.Length - index);
                                                    break;
                                                case "ofs":
                                                    _gridvert.Offset = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "stp":
                                                    _gridvert.Step = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "stx":
                                                    _sxv = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "sty":
                                                    _syv = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "stz":
                                                    _szv = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "enx":
                                                    _exv = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "eny":
                                                    _eyv = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "enz":
                                                    _ezv = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "sof":
                                                    _gridvert.StartOffset = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;
                                                case "eof":
                                                    _gridvert.EndOffset = Convert.ToDouble(element.Substring(index, element.Length - index), CultureInfo.InvariantCulture);
                                                    break;


                                            }
                                        }
                                    }

                                    _gridvert.StartPoint = new Point3d(_sxv, _syv, _szv);
                                    _gridvert.EndPoint = new Point3d(_exv, _eyv, _ezv);
                                    GridVert.Add(_gridvert);
                                }
                                break;
                        }
                    }
                }

                // Reached only when every conversion succeeded.
                p_correct = true;
            }
            catch
            {
                // Any failed conversion or lookup stops parsing at that point and clears Correct.
                // Fields and axes read before the failure are kept.
                p_correct = false;
            }
        }
        /// <summary>
        /// Order matters: TextProps reads AxisStyle, and DimStyleName reads Style, so both styles
        /// must be assigned first. The setter of DimStyleName also resolves DimStyle.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.AxisLineGrid;
            Style = (SPDS.NET.Styles.AxisLineGridStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            AxisStyle = (SPDS.NET.Styles.AxisStyleClass)MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityTypeEnum.AxisLine);
            InsertionPointX = 0;
            InsertionPointY = 0;
            InsertionPointZ = 0;
            // New grids are annotative by default, so Scale follows the drawing's overall scale.
            Anno = true;
            // Text height and style come from the axis style, so grid labels start out matching
            // individual axis lines.
            TextProps = new TextPropClass(AxisStyle.TextHeight, 0, AxisStyle.TextStyle);
            UserScale = 1;
            DimStyleName = Style.DimStyleName;
        }

        /// <summary>
        /// Uses only the polyline's start point, colour and layer. The returned list holds the axis
        /// entities first, then the horizontal dimensions, then the vertical dimensions.
        /// UpdateCoords runs before anything else is drawn, so the axes follow the polyline even if
        /// stored points are stale.
        /// </summary>
        public List<Entity> GetEntities(Polyline _pline)
        {
            if (Anno) { Scale = SupportClass.GetOverallScale(); }
            Scale = Scale * UserScale;


            var _list = new List<Entity>();
            // Both GridHor and GridVert must hold at least one axis, because UpdateCoords reads
            // the last entry of each list.
            UpdateCoords(_pline);


            foreach (var _gridhor in GridHor)
            {
                // The two-vertex polyline is disposed when each iteration ends and is not added to
                // the returned list.
                using (var _line = new Polyline())
                {
                    _line.AddVertexAt(0, SupportClass.Point3DTo2D(_gridhor.StartPoint), 0, 0, 0);
                    _line.AddVertexAt(1, SupportClass.Point3DTo2D(_gridhor.EndPoint), 0, 0, 0);
                    // The axis end extension is the grid's StartOffset plus DimOffsetA and
                    // DimStepA, unscaled. For example, 10 + 20 + 8 gives 38. The grid's EndOffset
                    // goes to the axis StartOffset.
                    var _axis = new AxisLineClass
                    {
                        Style = AxisStyle,
                        Text1 = new AxisLineClass.AxisName1Class(_gridhor.Prefix, _gridhor.Name, _gridhor.Suffix),
                        EndOffset = _gridhor.StartOffset + Style.DimOffsetA + Style.DimStepA,
                        StartOffset = _gridhor.EndOffset,
                        TextHeight = TextHeight,
                        Anno = Anno,
                        UserScale = UserScale
                    };
                    _list.AddRange(_axis.GetEntities(_line));

                }
            }

            foreach (var _gridvert in GridVert)
            {
                using (var _line = new Polyline())
                {
                    _line.AddVertexAt(0, SupportClass.Point3DTo2D(_gridvert.StartPoint), 0, 0, 0);
                    _line.AddVertexAt(1, SupportClass.Point3DTo2D(_gridvert.EndPoint), 0, 0, 0);
                    // Same as the horizontal case but uses the vertical style values DimOffsetD
                    // and DimStepD.
                    var _axis = new AxisLineClass
                    {
                        Style = AxisStyle,
                        Text1 =  new AxisLineClass.AxisName1Class(_gridvert.Prefix, _gridvert.Name, _gridvert.Suffix),
                    
                        EndOffset = _gridvert.StartOffset + Style.DimOffsetD + Style.DimStepD ,
                        StartOffset = _gridvert.EndOffset,
                        TextHeight = TextHeight,
                        Anno = Anno,
                        UserScale = UserScale
                    };
                    _list.AddRange(_axis.GetEntities(_line));

                }
            }

            // Horizontal rows get one overall dimension from the first to the last row, followed
            // by a chain between neighbours. With a single row, the overall dimension spans zero
            // length and the chain loop does not run.
            if (GridHor.Count > 0)
            {
                var _firsth = GridHor.First();
                var _lasth = GridHor.Last();

               

                // Sits (DimOffsetA - DimStepA) * Scale left of the polyline start. With DimOffsetA
                // 20, DimStepA 8 and Scale 100, that is 1200 units left, while the chain below
                // sits 2000 units left.
                var _begind = new Point3d(_pline.StartPoint.X - ((Style.DimOffsetA - Style.DimStepA) * Scale), _firsth.StartPoint.Y, _pline.StartPoint.Z);
                var _endd = new Point3d(_pline.StartPoint.X - ((Style.DimOffsetA - Style.DimStepA) * Scale), _lasth.StartPoint.Y, _pline.StartPoint.Z);

                // DIMTIH off aligns text with the dimension line, DIMJUST 0 centres it, DIMTAD 1
                // puts it above, and DIMDEC 2 gives two decimals. DimLinePoint equals the first
                // point, so the dimension line runs through the points themselves.
                var _dim = new AlignedDimension
                {
                    DimensionStyle = DimStyle.Id,
                    Dimtih = false,
                    Dimjust = 0,
                    Dimtad = 1,
                    Dimdec = 2,
                    XLine1Point = _begind,
                    XLine2Point = _endd,
                    DimLinePoint = _begind,
                    Color = _pline.Color,
                };
                // Rescaling happens before the layer is set and before the dimension is added, so
                // every dimension in the list carries the current Scale.
                SupportClass.RescaleDim(_dim, Scale);
                SupportClass.SetLayer(_dim, _pline.Layer);
                _list.Add(_dim);

                // Runs Count - 1 times, one dimension per gap. Rows at offsets 0, 6000 and 15000
                // give dimensions of 6000 and 9000.
                for (int i = 0; i < GridHor.Count - 1; i++)
                {
                    var _gh1 = GridHor[i];
                    var _gh2 = GridHor[i + 1];

                    // Both points share one X, so the aligned dimension measures only the Y gap
                    // between the two rows.
                    var _begin = new Point3d(_pline.StartPoint.X -  Style.DimOffsetA * Scale, _gh1.StartPoint.Y, _pline.StartPoint.Z);
                    var _end = new Point3d(_pline.StartPoint.X -Style.DimOffsetA * Scale, _gh2.StartPoint.Y, _pline.StartPoint.Z);

                    var _dim2 = new AlignedDimension
                    {
                        DimensionStyle = DimStyle.Id,
                        Dimtih = false,
                        Dimjust = 0,
                        Dimtad = 1,
                        Dimdec = 2,
                        XLine1Point = _begin,
                        XLine2Point = _end,
                        DimLinePoint = _begin,
                        Color = _pline.Color
                    };
                    SupportClass.RescaleDim(_dim2, Scale);
                    SupportClass.SetLayer(_dim2, _pline.Layer);
                    _list.Add(_dim2);
                }
            }


            // Vertical columns need at least two entries before any dimension is drawn, whereas
            // horizontal rows need only one.
            if (GridVert.Count > 1)
            {
                var _firstv = GridVert.First();
                var _lastv = GridVert.Last();

                

                // Sits (DimOffsetD - DimStepD) * Scale below the polyline start, using the X of
                // the first and last columns.
                var _begind = new Point3d(_firstv.StartPoint.X, _pline.StartPoint.Y - ((Style.DimOffsetD - Style.DimStepD) * Scale ), _pline.StartPoint.Z);
                var _endd = new Point3d(_lastv.StartPoint.X, _pline.StartPoint.Y - ((Style.DimOffsetD - Style.DimStepD) * Scale), _pline.StartPoint.Z);


                var _dim = new AlignedDimension
                {
                    DimensionStyle = DimStyle.Id,
                    Dimtih = false,
                    Dimjust = 0,
                    Dimtad = 1,
                    Dimdec = 2,
                    XLine1Point = _begind,
                    XLine2Point = _endd,
                    DimLinePoint = _begind,
                    Color = _pline.Color
                };
                SupportClass.RescaleDim(_dim, Scale);
                SupportClass.SetLayer(_dim, _pline.Layer);
                _list.Add(_dim);

                // Mirrors the horizontal chain: it measures the X gap between neighbouring columns
                // at DimOffsetD * Scale below the polyline start.
                for (int i = 0; i < GridVert.Count - 1; i++)
                {
                    var _gh1 = GridVert[i];
                    var _gh2 = GridVert[i + 1];

                    var _begin = new Point3d(_gh1.StartPoint.X, _pline.StartPoint.Y -Style.DimOffsetD * Scale, _pline.StartPoint.Z);
                    var _end = new Point3d(_gh2.StartPoint.X, _pline.StartPoint.Y - Style.DimOffsetD * Scale, _pline.StartPoint.Z);

                    var _dim2 = new AlignedDimension
                    {
                        DimensionStyle = DimStyle.Id,
                        Dimtih = false,
                        Dimjust = 0,
                        Dimtad = 1,
                        Dimdec = 2,
                        XLine1Point = _begin,
                        XLine2Point = _end,
                        DimLinePoint = _begin,
                        Color = _pline.Color
                    };
                    SupportClass.RescaleDim(_dim2, Scale);
                    SupportClass.SetLayer(_dim2, _pline.Layer);
                    _list.Add(_dim2);
                }

            }

            // Runs once after every entity exists, so it covers the axes and both dimension sets.
            SupportClass.SetColor(_list, _pline.Color, Style.Color);

            return _list;
        }
        /// <summary>
        /// Places every axis relative to the polyline start, with Z forced to 0. Horizontal rows
        /// run at Y + Offset from the last column's X back to the start X. Vertical columns run at
        /// X + Offset from the last row's Y down to the start Y.
        /// </summary>
        internal void UpdateCoords(Polyline _pline)
        {
            var _stPoint = _pline.StartPoint;
            // Last() throws on an empty list. The span comes from the last entry, not the largest
            // offset.
            double e_x = Convert.ToDouble(GridVert.Last().Offset);
            double e_y = Convert.ToDouble(GridHor.Last().Offset); 

            foreach (var _grid in this.GridHor)
            {
                // Example: start (0,0), columns at 0, 6000 and 12000, rows at 0 and 9000. The row
                // at 9000 runs from (12000, 9000) to (0, 9000).
                _grid.StartPoint = new Point3d(_stPoint.X+e_x, _stPoint.Y + _grid.Offset, 0);
                _grid.EndPoint = new Point3d(_stPoint.X, _stPoint.Y + _grid.Offset, 0);
            }
            foreach (var _grid in this.GridVert)
            {
                // Same example: the column at 6000 runs from (6000, 9000) down to (6000, 0).
                _grid.StartPoint = new Point3d(_stPoint.X + _grid.Offset, _stPoint.Y+e_y, 0);
                _grid.EndPoint = new Point3d(_stPoint.X + _grid.Offset, _stPoint.Y, 0);
            }
        }



        /// <summary>
        /// When true, Scale takes the drawing's overall scale; when false, only UserScale counts.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }
        /// <summary>
        /// Multiplier applied on top of the overall scale. It is also passed to every generated
        /// axis.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// The getter rounds to three decimals while the setter stores the raw value, e.g. 1.23456
        /// reads back as 1.235.
        /// </summary>
        [PropName("originx")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        public double InsertionPointX
        {
            get { return Math.Round(p_insertionpointx, 3); }
            set { p_insertionpointx = value; }
        }
        [PropName("originy")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        public double InsertionPointY
        {
            get { return Math.Round(p_insertionpointy, 3); }
            set { p_insertionpointy = value; }
        }
        [PropName("originz")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        public double InsertionPointZ
        {
            get { return Math.Round(p_insertionpointz, 3); }
            set { p_insertionpointz = value; }
        }

        /// <summary>
        /// Stored in TextProps, so reading or writing it is the same as using TextProps.Height.
        /// GetEntities passes it to every axis.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        public double TextHeight { get { return TextProps.Height; } set { TextProps.Height = value; } }


        [PropName("textstyle")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        [TypeConverter(typeof(TextStyleNameConverter))]
        public string TextStyle
        {
            get
            {
                return TextProps.Name;
            }
            // The name is stored even if no text style matches it. In that case StyleHandle keeps
            // its previous value, so name and handle can disagree.
            set
            {
                TextProps.Name = value;
                long _handle = -1;
                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref _handle))
                {
                    TextProps.StyleHandle = _handle;
                }
            }
        }

        /// <summary>
        /// The getter reads DimStyle.Name, so DimStyle must already be set. The setter resolves the
        /// style object by name, and GetEntities uses that object's Id for every dimension.
        /// </summary>
        [PropName("dimstyle")]
        [Description("")]
        [PropCategory("axislinegrid")]
        [Browsable(true)]
        [TypeConverter(typeof(DimStyleNameConverter))]
        public string DimStyleName { get { return DimStyle.Name; }  set { DimStyle = SupportClass.GetDimStyleByName(value); } }

        [Browsable(false)]
        public DimStyle DimStyle { get; set; }

        /// <summary>
        /// Style handed to every AxisLineClass built in GetEntities. Its text height and text style
        /// also seed TextProps in init.
        /// </summary>
        [Browsable(false)]
        public SPDS.NET.Styles.AxisStyleClass AxisStyle { get; set; }



        #region СВОЙСТВА!
        /// <summary>
        /// Grid-level style: supplies the dimension offsets and steps, the default dimension style
        /// name and the colour passed to SetColor.
        /// </summary>
        [Browsable(false)]
        public SPDS.NET.Styles.AxisLineGridStyleClass Style { get; set; }
        [Browsable(false)]
        public TextPropClass TextProps
        {
            get { return p_textprops; }
            set { p_textprops = value; }
        }
        /// <summary>
        /// Rows placed along Y. Order is significant for dimensions and for the X span that
        /// UpdateCoords uses for vertical columns.
        /// </summary>
        [Browsable(false)]
        public List<AxisGridClass> GridHor
        {
            get { return p_gridhor; }
            set { p_gridhor = value; }
        }
        /// <summary>
        /// Columns placed along X. The last entry's offset sets how far horizontal rows extend.
        /// </summary>
        [Browsable(false)]
        public List<AxisGridClass> GridVert
        {
            get { return p_gridvert; }
            set { p_gridvert = value; }
        }
        /// <summary>
        /// Recomputed on every read, e.g. overall scale 100 and UserScale 0.5 give 50.
        /// </summary>
        [Browsable(false)]
        public override double Scale
        {
            get
            {
                double _scl = 1;
                if (Anno)
                {
                    _scl = SupportClass.GetOverallScale();
                }
                return _scl * UserScale;
            }
        }
        /// <summary>
        /// True after default construction or a fully successful parse, and false when parsing
        /// threw.
        /// </summary>
        [Browsable(false)]
        public bool Correct { get { return p_correct; } }

        #endregion


        #region Поля ЗАКРЫТЫЕ!
        /// <summary>
        /// Both lists start empty rather than null, so the constructors can call Add directly.
        /// </summary>
        private List<AxisGridClass> p_gridhor = new List<AxisGridClass>();
        private List<AxisGridClass> p_gridvert = new List<AxisGridClass>(); 
        private TextPropClass p_textprops = new TextPropClass();
        /// <summary>
        /// Defaults to false until a constructor sets it.
        /// </summary>
        private bool p_correct;
        double p_insertionpointx;
        double p_insertionpointy;
        double p_insertionpointz;
        #endregion
    }

}

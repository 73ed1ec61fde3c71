/*
 * Turns short string keys written in attribute declarations into localized texts for the property
 * grid. Each attribute class calls its own static Describe from its constructor with
 * MainClass.lang, so the text is fixed to the language current when that attribute instance is
 * built. The result is passed to CategoryAttribute or DisplayNameAttribute. Describe is a
 * case-sensitive switch over constant keys that reads one property of the language tables, and any
 * key with no case, including null, comes back as it was given. FindAttribute holds no data and
 * only marks properties.
 */
using System;
using System.ComponentModel;
using SPDS.NET.Language;

namespace SPDS.NET
{
    /// <summary>
    /// Property-grid category of an entity property: the name of the entity kind, looked up by key.
    /// </summary>
    public class PropCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Resolves the key here and hands the finished string to the base. A later change of
        /// MainClass.lang therefore does not alter an attribute already built.
        /// </summary>
        public PropCategoryAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }

        // A key that no table knows is returned unchanged.
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            // A string switch compares ordinally and case-sensitively, so "AxisLine" matches
            // nothing and is returned unchanged. A null key also falls to default and returns
            // null. lang is read only inside a matching case.
            switch (resourceId)
            {
                // Example: "axisline" returns lang.Props.AxisLine, so a property declared with
                // that key is grouped under the localized axis line caption.
                case "axislinegrid": return lang.Props.AxisLineGrid;
                case "axisline": return lang.Props.AxisLine;
                case "axisarc": return lang.Props.AxisArc;
                case "deadjoint": return lang.Props.DeadJoint;
                case "axisarcgrid": return lang.Props.AxisArcGrid;
                // The one category key served from the style table rather than Props, so its text
                // comes from lang.Styles.BoundingForm.
                case "bform": return lang.Styles.BoundingForm;
                case "weldjoint": return lang.Props.WeldJoint;
                case "posleader": return lang.Props.PositionalLeader;
                case "chainleader": return lang.Props.ChainLeader;
                case "dipkey": return lang.Props.DipKey;
                case "section": return lang.Props.Section;
                case "viewlabel": return lang.Props.ViewLabel;
                case "endmarker": return lang.Props.EndMarker;
                case "nodemark": return lang.Props.NodeMark;
                case "revisionmark": return lang.Props.RevisionMark;
                case "view": return lang.Props.View;
                // Keys appear only in attribute declarations and in these labels. Renaming one
                // means changing both the case label and every attribute that uses it.
                case "cline": return lang.Props.ConstructionLineMark;
                case "posmark": return lang.Props.PositionalMark;
                case "weldass": return lang.Props.WeldAssembly;
                case "allocation": return lang.Props.AllocationRange;
                case "break": return lang.Props.Break;
                case "format": return lang.Props.Format;
                case "weldleg": return lang.Props.WeldLeg;
                // An unmatched key shows in the grid as raw text rather than failing attribute
                // construction.
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Property-grid category of a style property (default values, global values, ...), looked up by key.
    /// </summary>
    public class StylePropCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// As with PropCategoryAttribute, the text is resolved at construction from MainClass.lang.
        /// The keys are a separate set, so a category key such as "bform" passed here is returned
        /// unchanged.
        /// </summary>
        public StylePropCategoryAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }

        // A key that no table knows is returned unchanged.
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            // Each key names a default or global group of a style. Declarations must write keys
            // exactly as these case labels, e.g. "bydefwproof".
            switch (resourceId)
            {
                case "bydef": return lang.Styles.ByDef;
                case "global": return lang.Styles.Global;
                case "bydefwproof": return lang.Styles.ByDefWaterProffing;
                case "bydefgroundboredr": return lang.Styles.ByDefGroundBorder;
                case "bydefboundform": return lang.Styles.ByDefBoundForm;
                case "bydeftproofing": return lang.Styles.ByDefThermoProofing;
                case "bydefdashedline": return lang.Styles.ByDefDashedLine;
                // Returned unchanged, so a key with no case still forms its own group, named by
                // the key.
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Display name of a style property, looked up by key, mostly in the style table.
    /// </summary>
    public class StylePropNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// The resolved text becomes the property's shown name through DisplayNameAttribute, not
        /// its group.
        /// </summary>
        public StylePropNameAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }

        // A key that no table knows is returned unchanged.
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            // Shorthand for the style table. It dereferences lang before the switch, so with a
            // null lang this Describe throws NullReferenceException for every key, even unknown
            // ones. The category lookups touch lang only in a matching case.
            var s = lang.Styles;
            switch (resourceId)
            {
                // The case labels are in alphabetical order. Most read s, but several read other
                // tables (EndMark, Props, RevisionMark, AreaMarker, AllocationRange,
                // PositionalMark), so the table depends on the key, not on the attribute.
                case "a1": return lang.EndMark.A1;
                case "a2": return lang.EndMark.A2;
                case "angletype": return lang.Props.AngleType;
                case "angularstep": return lang.RevisionMark.AngularStep;
                case "anno": return lang.Props.Anno;
                case "arrowlen": return s.ArrowLen;
                case "arrowoffset": return s.ArrowOffset;
                case "arrowsize": return s.ArrowSize;
                case "arrowthin": return s.ArrowThin;
                case "arrowtype": return s.ArrowType;
                case "axislinestyle": return s.AxisLineStyle;
                case "b1": return lang.EndMark.B1;
                case "b2": return lang.EndMark.B2;
                case "baselineext": return s.BaseLineExt;
                case "begizlom": return s.BegIzlom;
                case "begoffset": return s.BegOffset;
                case "borderlayername": return s.BorderLayerName;
                case "bordertype": return s.BorderType;
                case "catsize": return s.CathetusSize;
                case "closedweld": return s.ClosedWeld;
                case "color": return s.Color;
                case "contrcat": return s.ControlCategory;
                case "copyby": return s.CopyBy;
                case "decseparator": return lang.AreaMarker.DecimalSeparator;
                case "diameter": return s.Diameter;
                case "dimangstylename": return s.DimAngularStyle;
                case "dimchain": return s.DimChain;
                case "dimcolor": return s.DimColor;
                case "dimlayername": return s.DimLayerName;
                case "dimoffseta": return s.DimOffsetA;
                case "dimoffsetd": return s.DimOffsetD;
                case "dimstepa": return s.DimStepA;
                case "dimstepd": return s.DimStepD;
                case "dimstylename": return s.DimStyle;
                case "dimtotal": return s.DimTotal;
                case "elementheight": return s.ElementHeight;
                case "elementraunding": return s.ElementRounding;
                case "elementstep": return s.ElementStep;
                case "elen": return lang.AllocationRange.BorderLength;
                case "endizlom": return s.EndIzlom;
                case "endoffset": return s.EndOffset;
                case "fragmentradius": return s.FragmentRadius;
                case "fvalue": return s.FormatValue;
                case "gapline": return s.GapLine;
                case "gost": return s.GOST;
                case "hatchlen": return s.HatchLen;
                case "hatchthin": return s.HatchThin;
                case "hatchtype": return lang.Props.HatchType;
                case "height": return s.Height;
                case "inlw": return s.InLineWeight;
                case "izlombegangle": return lang.Props.IzlomBegAngle;
                case "izlomendangle": return lang.Props.IzlomEndAngle;
                case "jointnum": return s.JointNumber;
                case "jointscount": return s.JointsCount;
                case "jointsize": return s.JointSize;
                case "jointstepsize": return s.JointStepSize;
                case "layername": return s.LayerName;
                case "leaderangle": return s.LeaderAngle;
                case "leaderanglestep": return s.LeaderAngleStep;
                case "lenthin": return s.LineThin;
                case "lineangle": return s.LineAngle;
                // Suffixed keys give one setting its own caption per style: "lineangle" reads
                // s.LineAngle, while "lineangle_boundingform" reads s.LineAngle_boundingform.
                case "lineangle_boundingform": return s.LineAngle_boundingform;
                case "lineext": return s.LineExt;
                case "lineheight": return s.LineHeight;
                case "lineheight_boundingform": return s.LineHeight_boundingform;
                case "lineheight_dashedline": return s.LineHeight_DashedLine;
                case "linelen": return s.LineLen;
                case "linestep": return s.LineStep;
                case "linestep_boundingform": return s.LineStep_boundingform;
                case "linestep_dashedline": return s.LineStep_DashedLine;
                case "mainlinelen": return s.MainLineLen;
                case "markerradius": return s.MarkerRadius;
                case "markersize": return s.MarkerSize;
                case "mask": return s.Mask;
                case "measurementscale": return s.MeasurementScale;
                case "midlinelen": return s.MidLineLen;
                case "minangle": return s.MinAngle;
                case "mindist": return s.MinDist;
                case "minline": return s.MinLine;
                case "mountjoint": return s.MountingJoint;
                case "multi": return s.Multiplicity;
                case "name": return s.Name;
                case "offset0": return s.Offset0;
                case "offsetaxis": return s.OffsetAxis;
                case "offsetborder": return s.OffsetBorder;
                case "offsethatch": return s.OffsetHatch;
                case "offsethor": return s.OffsetHor;
                case "offsetleader": return s.OffsetLeader;
                case "offsetnodes": return s.OffsetNodes;
                case "offsetvert": return s.OffsetVert;
                case "orient": return s.Orientation;
                case "outlw": return s.OutLineWeight;
                case "overhang": return s.Overhang;
                case "prad": return lang.AllocationRange.PointRadius;
                case "precision": return s.Precision;
                case "radius": return s.Radius;
                case "roommarkertype": return s.RoomMarkerType;
                case "sectionthin": return s.SectionThin;
                case "shape": return lang.PositionalMark.Shape;
                case "showborder": return s.ShowBorder;
                case "showplus": return s.ShowPlus;
                case "sizesymbol": return s.SizeSymbol;
                case "ssback": return s.SupportSymbolBack;
                case "ssface": return s.SupportSymbolFace;
                case "stextheight": return s.SmallTextHeight;
                case "symbol": return s.Symbol;
                case "symboltype": return s.SymbolType;
                case "textalign": return s.TextAlign;
                case "textheight": return s.TextHeight;
                case "textheightdown": return s.TextHeightDown;
                case "textheightup": return s.TextHeightUp;
                case "textstyle": return s.TextStyle;
                case "thread": return s.Thread;
                case "tpos": return s.TPos;
                case "userscale": return lang.Props.UserScale;
                case "waveampl": return s.WaveAmplitude;
                case "weldingtype": return s.WeldingType;
                case "zigzagh": return s.ZigzagH;
                case "zigzaglen": return s.ZigzagLen;
                // The key itself is the fallback, so an unmatched name such as "textcolor" shows
                // in the grid as "textcolor".
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Marks the entity properties that the find and select dialogs search.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FindAttribute : Attribute { }
}

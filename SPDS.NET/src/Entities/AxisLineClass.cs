/*
 * Keeps the editable state of an axis line (style, begin and end offsets, Izlom values and angles,
 * up to four marker labels with decoration types, text settings and scale) and turns it into a
 * tagged string for extended data and back. State starts from the document's default axis style
 * through Init, from a copy, or from an imported SeparateAxis, and ChangeStyle re-applies a
 * style's numbers. ToXDataString writes a "ver2" record of tag-plus-value fields. FromXDataString
 * reads those fields by tag through the V2 or the older V1 parser and reports success in Correct.
 * GetEntities hands the object to AxisLineBuilder for drawing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// The public properties double as property-grid rows through the PropName, PropCategory and
    /// Browsable attributes. The Marker flags change at run time which rows are visible, so the
    /// grid shows labels and settings only for markers that are switched on.
    /// </summary>
    internal class AxisLineClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Override for ArrowSize. NaN means no override, so the getter falls back to
        /// Style.ArrowSize, and setting NaN again restores that fallback.
        /// </summary>
        private double _arrowSize = double.NaN;
        /// <summary>
        /// Backing fields for the three marker flags; their setters must also update property-grid
        /// visibility, so they are not auto-properties.
        /// </summary>
        private bool _marker0;
        private bool _pMarker2;
        private bool _pMarker3;
        /// <summary>
        /// Same NaN-means-unset rule as _arrowSize, read through Radius with Style.Radius as the
        /// fallback.
        /// </summary>
        private double _radius = double.NaN;

        /// <summary>
        /// Builds a new axis line from the document's default axis style, and Correct is set true
        /// since nothing is parsed. Any exception from Init reaches the caller instead of clearing
        /// Correct, for example when the default style is not an AxisStyleClass.
        /// </summary>
        public AxisLineClass()
        {
            Init();
            Correct = true;
        }

        /// <summary>
        /// Copies another axis line field by field after the base copy. The marker name objects are
        /// cloned, so later edits to either object's labels stay independent.
        /// </summary>
        public AxisLineClass(AxisLineClass copy) : base(copy)
        {
            Style = copy.Style;
            // Offsets, Izlom values and angles are copied as numbers, with no unit conversion.
            BeginOffset = copy.BeginOffset;
            EndOffset = copy.EndOffset;
            Marker0Offset = copy.Marker0Offset;
            BegIzlom = copy.BegIzlom;
            EndIzlom = copy.EndIzlom;
            IzlomBegAngle = copy.IzlomBegAngle;
            IzlomEndAngle = copy.IzlomEndAngle;

            // TextProps is rebuilt from the copied style rather than from copy.TextProps. The new
            // object therefore gets the style's text height and text style with rotation 0, even
            // if the source's text settings had been edited.
            TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            Text0 = new MarkerName0Class(copy.Text0);
            Text1 = new MarkerName1Class(copy.Text1);
            Text2 = new MarkerName2Class(copy.Text2);
            Text3 = new MarkerName3Class(copy.Text3);
            // The flags are assigned through the Marker properties, not the backing fields, so
            // their setters run and grid visibility of Text0, Text2, Text3 and related rows
            // matches the copied flags.
            Marker0 = copy.Marker0;
            Marker2 = copy.Marker2;
            Marker3 = copy.Marker3;
            MarkersDblSide = copy.MarkersDblSide;
            Type0 = copy.Type0;
            Type1 = copy.Type1;
            Type2 = copy.Type2;
            Type3 = copy.Type3;
            Marker0Side = copy.Marker0Side;
            // Anno and UserScale come from the source object, not from the style, so per-object
            // scale edits are kept.
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Converts an imported SeparateAxis. It first takes all defaults through Init, then lays
        /// the matching style and the axis's own markers, texts, decorations, points and scale over
        /// them. Any exception in the body is swallowed and leaves Correct false, and fields set
        /// before the failure keep their values.
        /// </summary>
        public AxisLineClass(Telrarex.Entities.SeparateAxis sa)
        {
            try
            {
                Init();

                var styles = MainClass.GetStylesByDoc().GetAxisStyles();
                // Styles are matched by exact name with string.Equals, which is case-sensitive.
                // When no style matches, the default style from Init stays in place.
                var style = styles.FirstOrDefault(s => s.Name.Equals(sa.StyleName));

                if (style != null)
                {
                    ChangeStyle(style);
                }

                // Only 1, 2 and 3 are handled. Any other count leaves Marker2 and Marker3 as Init
                // set them, both false. Example: NumberOfMarkers 2 turns on the second marker
                // only.
                switch (sa.NumberOfMarkers)
                {
                    case 1:
                        Marker2 = false;
                        Marker3 = false;
                        break;

                    case 2:
                        Marker2 = true;
                        Marker3 = false;
                        break;

                    case 3:
                        Marker2 = true;
                        Marker3 = true;
                        break;
                }

                // The orientation marker is turned on only for a positive offset. An offset of 0
                // or below keeps it off, but the offset itself is still stored in Marker0Offset
                // further down.
                Marker0 = sa.OrientationMarkerOffsetSecond > 0.0;

                Text0 = new MarkerName0Class(sa.OrientationMarkerPrefixSecond, sa.OrientationMarkerNameSecond,
                    sa.OrientationMarkerSuffixSecond);
                Text1 = new MarkerName1Class(sa.AxisPrefix1, sa.AxisName1, sa.AxisSuffix1);
                Text2 = new MarkerName2Class(sa.AxisPrefix2, sa.AxisName2, sa.AxisSuffix2);
                Text3 = new MarkerName3Class(sa.AxisPrefix3, sa.AxisName3, sa.AxisSuffix3);

                // Replaces the TextProps that ChangeStyle built from the matched style with one
                // built from the imported text style name.
                TextProps = new TextPropClass(sa.TextStyleName);

                // Decoration values are copied straight across. The MarkerNType getters later read 0
                // as Type1 and any other number as Type2.
                Type0 = sa.MarkerDecorationOrientation2;
                Type1 = sa.MarkerDecoration1;
                Type2 = sa.MarkerDecoration2;
                Type3 = sa.MarkerDecoration3;

                Marker0Offset = sa.OrientationMarkerOffsetSecond;

                // StartPoint and EndPoint feed LineAngle.
                StartPoint = sa.FirstPoint;
                EndPoint = sa.SecondPoint;
                UserScale = sa.OverallScale;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Drawing is delegated to AxisLineBuilder, which receives this object and the database
        /// conversion factor. The out list is whatever the builder returns for the given polyline.
        /// </summary>
        public void GetEntities(Polyline pline, out System.Collections.Generic.List<Entity> ents)
        {
            // The conversion factor is fetched on every call, so it follows the current database
            // state.
            ents = new AxisLineBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Entry point for reading extended data. A null or empty array returns at once and leaves
        /// Correct unchanged.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            try
            {
                // The test is exact and case-sensitive, so "VER2" goes to V1, which also scans the
                // first element as an ordinary field.
                if (data[0] == "ver2")
                {
                    FromXDataStringV2(data);
                }
                else
                {
                    FromXDataStringV1(data);
                }

                // Correct becomes true only when the whole array parsed without an exception.
                Correct = true;
            }
            catch (Exception)
            {
                // A bad number or boolean throws inside the parser. Fields parsed before that
                // element keep their new values, so the object can be partly updated while Correct
                // is false.
                Correct = false;
            }
        }

        /// <summary>
        /// Reads the older tag set. Each element longer than two characters is matched by its first
        /// two or three characters, and the rest of the string is the value. This version uses
        /// "so", "eo" and "o0" for the offsets and has no tags for MarkersDblSide, the Izlom values
        /// or their angles, so those keep their current values.
        /// </summary>
        public void FromXDataStringV1(string[] data)
        {
            // Only V1 sets EntityType; V2 leaves it as already set.
            EntityType = EntityTypeEnum.AxisLine;

            foreach (string s in data)
            {
                // Strings of two characters or fewer are skipped, so a two-letter tag with an
                // empty value, such as "m0", is ignored. A three-letter tag with an empty value,
                // such as "tp0", still sets its text to "".
                if (s.Length > 2)
                {
                    int pos = 2;

                    switch (s.Substring(0, pos))
                    {
                        case "xd":
                            //Делать ничего не надо, пока всего лишь одна версия данных в AD
                            break;
                        // Example: "si12" parses 12 and asks the document's style table for axis
                        // style 12.
                        case "si": //StyleID
                            long styleId =
                                Convert.ToInt64(s.Substring(pos, s.Length - pos), CultureInfo.InvariantCulture);

                            Style =
                                MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.AxisLine, styleId) as
                                    AxisStyleClass;

                            // A missing id, or a style that the as-cast turns into null, falls
                            // back to a new AxisStyleClass with its own defaults. Offsets and text
                            // settings already on the object are not touched.
                            if (Style == null)
                            {
                                Style = new AxisStyleClass();
                            }

                            break;
                        default:
                            // Three-letter tags are tried first. After a match the later
                            // two-letter switches still run, but no two-letter tag shares a prefix
                            // with a three-letter tag, so each element sets at most one field.
                            pos = 3;

                            switch (s.Substring(0, pos))
                            {
                                case "tp0": //TextProfileFirst
                                    Text0.Prefix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tp1": //TextProfileFirst
                                    Text1.Prefix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tp2": //TextProfileFirst
                                    Text2.Prefix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tp3": //TextProfileFirst
                                    Text3.Prefix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tn0": //TextProfileFirst
                                    Text0.Name = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tn1": //TextProfileFirst
                                    Text1.Name = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tn2": //TextProfileFirst
                                    Text2.Name = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tn3": //TextProfileFirst
                                    Text3.Name = s.Substring(pos, s.Length - pos);
                                    break;
                                case "ts0": //TextProfileFirst
                                    Text0.Suffix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "ts1": //TextProfileFirst
                                    Text1.Suffix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "ts2": //TextProfileFirst
                                    Text2.Suffix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "ts3": //TextProfileFirst
                                    Text3.Suffix = s.Substring(pos, s.Length - pos);
                                    break;
                                case "tph": //TextProfileSecond
                                    TextProps.Height = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "tps": //TextProfileSecond
                                    TextProps.StyleHandle = Convert.ToInt64(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    // The handle is stored before the name is resolved, so the
                                    // lookup receives TextProps with its handle already updated.
                                    TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                    break;
                                case "tpr": //TextProfileSecond
                                    TextProps.Rotation = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                            }

                            pos = 2;

                            switch (s.Substring(0, pos))
                            {
                                case "m0":
                                    // Convert.ToBoolean accepts "True" or "False" in any letter
                                    // case, which is the form ToXDataString writes; any other text
                                    // throws and ends the parse.
                                    Marker0 = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "m2":
                                    Marker2 = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "m3":
                                    Marker3 = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                            }

                            pos = 3;

                            switch (s.Substring(0, pos))
                            {
                                case "ms0":
                                    // The integer is cast straight to the enum with no range
                                    // check, so an unknown number becomes an unnamed
                                    // OrientationSideEnum value.
                                    Marker0Side = (OrientationSideEnum) Convert.ToInt32(
                                        s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                            }

                            pos = 2;

                            switch (s.Substring(0, pos))
                            {
                                // Example: "t01" stores 1 in Type0, which Marker0Type then reads
                                // as MarkerTypeEnum.Type2.
                                case "t0":
                                    Type0 = Convert.ToInt32(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "t1":
                                    Type1 = Convert.ToInt32(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "t2":
                                    Type2 = Convert.ToInt32(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "t3":
                                    Type3 = Convert.ToInt32(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                            }

                            pos = 2;

                            switch (s.Substring(0, pos))
                            {
                                // V1 spells the offsets "so", "eo" and "o0"; the V2 parser does
                                // not recognise these tags.
                                case "so":
                                    BeginOffset = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "eo":
                                    EndOffset = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "o0":
                                    Marker0Offset = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                            }

                            pos = 2;

                            switch (s.Substring(0, pos))
                            {
                                // "an" and "us" are spelled the same in both versions.
                                case "an":
                                    Anno = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                                case "us":
                                    UserScale = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                        CultureInfo.InvariantCulture);
                                    break;
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the tag set that ToXDataString writes. Index 0 holds "ver2" and is skipped. Each
        /// element is tested against groups of two- and three-letter tags in a fixed order, and
        /// continue moves to the next element as soon as one tag matches, so later groups are not
        /// tried. Elements whose tag matches no group are ignored.
        /// </summary>
        public void FromXDataStringV2(string[] data)
        {
            int pos;

            // Fields are found by tag, not by position, so only the first element's place is
            // fixed.
            for (int i = 1; i < data.Length; i++)
            {
                string s = data[i];
                // A two-letter tag needs at least one value character, so elements shorter than
                // three characters are dropped.
                if (s.Length < 3)
                {
                    continue;
                }

                pos = 2;

                switch (s.Substring(0, pos))
                {
                    case "xd":
                        //Делать ничего не надо, пока всего лишь одна версия данных в AD
                        break;
                    // Style lookup works as in V1, including the fallback to a new AxisStyleClass
                    // when the id is unknown.
                    case "si": //StyleID
                        long styleId =
                            Convert.ToInt64(s.Substring(pos, s.Length - pos), CultureInfo.InvariantCulture);

                        Style =
                            MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.AxisLine, styleId) as
                                AxisStyleClass;

                        if (Style == null)
                        {
                            Style = new AxisStyleClass();
                        }

                        break;

                    default:
                        // Texts come first. Prefix, name and suffix for marker N use the tags tpN,
                        // tnN and tsN. Example: "tn1A" sets Text1.Name to "A", so Text1 prints its
                        // prefix, then "A", then its suffix.
                        pos = 3;

                        switch (s.Substring(0, pos))
                        {
                            case "tp0": //TextProfileFirst
                                Text0.Prefix = s.Substring(pos, s.Length - pos);
                                // Inside the switch, continue applies to the enclosing for loop,
                                // which skips the remaining tag groups for this element.
                                continue;
                            case "tp1": //TextProfileFirst
                                Text1.Prefix = s.Substring(pos, s.Length - pos);
                                continue;
                            case "tp2": //TextProfileFirst
                                Text2.Prefix = s.Substring(pos, s.Length - pos);
                                continue;
                            case "tp3": //TextProfileFirst
                                Text3.Prefix = s.Substring(pos, s.Length - pos);
                                continue;
                            case "tn0": //TextProfileFirst
                                Text0.Name = s.Substring(pos, s.Length - pos);
                                continue;
                            case "tn1": //TextProfileFirst
                                Text1.Name = s.Substring(pos, s.Length - pos);
                                continue;
                            case "tn2": //TextProfileFirst
                                Text2.Name = s.Substring(pos, s.Length - pos);
                                continue;
                            case "tn3": //TextProfileFirst
                                Text3.Name = s.Substring(pos, s.Length - pos);
                                continue;
                            case "ts0": //TextProfileFirst
                                Text0.Suffix = s.Substring(pos, s.Length - pos);
                                continue;
                            case "ts1": //TextProfileFirst
                                Text1.Suffix = s.Substring(pos, s.Length - pos);
                                continue;
                            case "ts2": //TextProfileFirst
                                Text2.Suffix = s.Substring(pos, s.Length - pos);
                                continue;
                            case "ts3": //TextProfileFirst
                                Text3.Suffix = s.Substring(pos, s.Length - pos);
                                continue;

                            case "tph": //TextProfileSecond
                                TextProps.Height = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            // As in V1, the handle is set before the name lookup that receives
                            // TextProps.
                            case "tps": //TextProfileSecond
                                TextProps.StyleHandle = Convert.ToInt64(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                TextProps.Name = SupportClass.GetTextStyleNameFromHandle(TextProps);
                                continue;
                            case "tpr": //TextProfileSecond
                                TextProps.Rotation = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }

                        // Marker flags are read as "True" or "False" in any letter case; other
                        // text throws.
                        pos = 2;

                        switch (s.Substring(0, pos))
                        {
                            case "m0":
                                Marker0 = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "m2":
                                Marker2 = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "m3":
                                Marker3 = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            // "mb" exists only in V2, so a V1 record leaves MarkersDblSide as it
                            // was.
                            case "mb":
                                MarkersDblSide = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }

                        pos = 3;

                        switch (s.Substring(0, pos))
                        {
                            case "ms0":
                                // As in V1, any integer is cast to OrientationSideEnum with no
                                // range check.
                                Marker0Side = (OrientationSideEnum) Convert.ToInt32(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }

                        pos = 2;

                        switch (s.Substring(0, pos))
                        {
                            // Example: "t20" stores 0 in Type2, which reads as
                            // MarkerTypeEnum.Type1.
                            case "t0":
                                Type0 = Convert.ToInt32(s.Substring(pos, s.Length - pos), CultureInfo.InvariantCulture);
                                continue;
                            case "t1":
                                Type1 = Convert.ToInt32(s.Substring(pos, s.Length - pos), CultureInfo.InvariantCulture);
                                continue;
                            case "t2":
                                Type2 = Convert.ToInt32(s.Substring(pos, s.Length - pos), CultureInfo.InvariantCulture);
                                continue;
                            case "t3":
                                Type3 = Convert.ToInt32(s.Substring(pos, s.Length - pos), CultureInfo.InvariantCulture);
                                continue;
                        }

                        pos = 2;

                        switch (s.Substring(0, pos))
                        {
                            // V2 offset tags are "bf", "ef" and "f0", matching what ToXDataString
                            // writes.
                            case "bf":
                                BeginOffset = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "ef":
                                EndOffset = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "f0":
                                Marker0Offset = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "ib":
                                BegIzlom = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "ie":
                                EndIzlom = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }

                        pos = 3;

                        switch (s.Substring(0, pos))
                        {
                            // Angles are restored exactly as stored, with no unit conversion. Init
                            // stores them in radians, so a round trip keeps radians.
                            case "mab":
                                IzlomBegAngle = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            case "mae":
                                IzlomEndAngle = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }

                        pos = 2;

                        switch (s.Substring(0, pos))
                        {
                            case "an":
                                Anno = Convert.ToBoolean(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                            // "us" is read with the invariant culture, so the decimal separator
                            // must be '.'.
                            case "us":
                                UserScale = Convert.ToDouble(s.Substring(pos, s.Length - pos),
                                    CultureInfo.InvariantCulture);
                                continue;
                        }

                        // Reached when no group matched; the element is ignored.
                        break;
                }
            }
        }

        /// <summary>
        /// Resets every field to the document's default axis style. The default and SeparateAxis
        /// constructors call it first, so their later steps only lay changes over these defaults.
        /// </summary>
        private void Init()
        {
            EntityType = EntityTypeEnum.AxisLine;

            // Explicit cast: a default style of another class throws InvalidCastException, and a
            // null style fails on the next line. The SeparateAxis constructor catches either, but
            // the default constructor does not.
            Style = (AxisStyleClass) MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            BeginOffset = Style.BegOffset;
            EndOffset = Style.EndOffset;
            Marker0Offset = Style.Offset0;
            BegIzlom = Style.BegIzlom;
            EndIzlom = Style.EndIzlom;
            // The style's angles pass through SupportClass.ToRadian, so the entity holds radians.
            // ChangeStyle does not touch these two values.
            IzlomBegAngle = SupportClass.ToRadian(Style.IzlomBegAngle);
            IzlomEndAngle = SupportClass.ToRadian(Style.IzlomEndAngle);


            // Rotation starts at 0; height and text style come from the style.
            TextProps = new TextPropClass(Style.TextHeight, 0, Style.TextStyle);
            Text0 = new MarkerName0Class("", "", "");

            // Only the first marker gets a default label, "1". The other three start empty, so
            // their ToString gives "".
            Text1 = new MarkerName1Class("", "1", "");

            Text2 = new MarkerName2Class("", "", "");

            Text3 = new MarkerName3Class("", "", "");

            // All extra markers start off, and every decoration type starts at 0, which the
            // MarkerNType getters read as MarkerTypeEnum.Type1.
            Marker0 = false;
            Marker2 = false;
            Marker3 = false;
            MarkersDblSide = false;
            Type0 = 0;
            Type1 = 0;
            Type2 = 0;
            Type3 = 0;
            Marker0Side = OrientationSideEnum.Rigth;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Switches to another style and copies its offsets, Izlom lengths, text height, text
        /// style, annotative flag and user scale. Marker flags, labels, decoration types, side and
        /// the two Izlom angles stay as they were.
        /// </summary>
        public void ChangeStyle(AxisStyleClass style)
        {
            Style = style;
            BeginOffset = style.BegOffset;
            EndOffset = style.EndOffset;
            Marker0Offset = style.Offset0;
            BegIzlom = style.BegIzlom;
            EndIzlom = style.EndIzlom;
            // A new TextPropClass is built that keeps only the current rotation; the text height
            // and text style come from the new style.
            TextProps = new TextPropClass(style.TextHeight, TextProps.Rotation, style.TextStyle);
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Serializes the object as "ver2" followed by delimiter-separated fields, each a tag
        /// joined directly to its value. Numbers use the invariant culture, so the decimal mark is
        /// always '.', as the invariant parse expects. Example with the default delimiter: Style.ID
        /// 7 and UserScale 2.5 give "...|si7|...|us2.5".
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            // A null or empty delimiter falls back to "|".
            if (String.IsNullOrEmpty(delim))
            {
                delim = "|";
            }

            var data = new StringBuilder();

            // "ver2" must stay first, because FromXDataString compares the first element with it
            // to choose the V2 parser.
            data.Append("ver2");
            data.Append(delim);
            data.Append("xd");
            // The enum is written as its integer value. Both parsers match the "xd" tag and do
            // nothing with it.
            data.Append(((int)XDataTypeEnum.AxisLine).ToString(CultureInfo.InvariantCulture));

            data.Append(delim);
            data.Append("si");
            // Written as the id that the "si" parsers look up again. An id that no longer exists
            // comes back as a new AxisStyleClass.
            data.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("r0");
            // Radius and ArrowSize are written through their getters, so the style's value is
            // stored when no override is set.
            data.Append(Radius.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("as");
            data.Append(ArrowSize.ToString(CultureInfo.InvariantCulture));

            data.Append(delim);
            // Text values are written as they are. An empty text still writes its tag, such as
            // "tp0", which the parsers read back as "".
            data.Append("tp0");
            data.Append(Text0.Prefix);
            data.Append(delim);
            data.Append("tp1");
            data.Append(Text1.Prefix);
            data.Append(delim);
            data.Append("tp2");
            data.Append(Text2.Prefix);
            data.Append(delim);
            data.Append("tp3");
            data.Append(Text3.Prefix);
            data.Append(delim);
            data.Append("tn0");
            data.Append(Text0.Name);
            data.Append(delim);
            data.Append("tn1");
            data.Append(Text1.Name);
            data.Append(delim);
            data.Append("tn2");
            data.Append(Text2.Name);
            data.Append(delim);
            data.Append("tn3");
            data.Append(Text3.Name);
            data.Append(delim);
            data.Append("ts0");
            data.Append(Text0.Suffix);
            data.Append(delim);
            data.Append("ts1");
            data.Append(Text1.Suffix);
            data.Append(delim);
            data.Append("ts2");
            data.Append(Text2.Suffix);
            data.Append(delim);
            data.Append("ts3");
            data.Append(Text3.Suffix);
            data.Append(delim);

            // Text height and rotation are written with the invariant culture, matching the "tph"
            // and "tpr" parsing.
            data.Append("tph");
            data.Append(TextProps.Height.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("tps");
            data.Append(TextProps.StyleHandle.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("tpr");
            data.Append(TextProps.Rotation.ToString(CultureInfo.InvariantCulture));

            data.Append(delim);
            data.Append("m0");
            // Booleans are written as "True" or "False", which Convert.ToBoolean reads back.
            data.Append(Marker0.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("m2");
            data.Append(Marker2.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("m3");
            data.Append(Marker3.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("mb");
            data.Append(MarkersDblSide.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("ms0");
            // Written as the enum's integer, the form that the "ms0" parser casts back.
            data.Append(((int) Marker0Side).ToString(CultureInfo.InvariantCulture));


            data.Append(delim);
            data.Append("t0");
            // Type0 to Type3 are written as stored. A number set by the SeparateAxis import
            // therefore survives a round trip, even though the MarkerNType getters collapse it to
            // two cases.
            data.Append(Type0.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("t1");
            data.Append(Type1.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("t2");
            data.Append(Type2.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("t3");
            data.Append(Type3.ToString(CultureInfo.InvariantCulture));

            data.Append(delim);
            // Only the V2 spellings "bf", "ef" and "f0" are written.
            data.Append("bf");
            data.Append(BeginOffset.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("ef");
            data.Append(EndOffset.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("f0");
            data.Append(Marker0Offset.ToString(CultureInfo.InvariantCulture));

            data.Append(delim);
            data.Append("ib");
            data.Append(BegIzlom.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("ie");
            data.Append(EndIzlom.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            // The Izlom angles are written in the units they are held in, which are radians after
            // Init.
            data.Append("mab");
            data.Append(IzlomBegAngle.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("mae");
            data.Append(IzlomEndAngle.ToString(CultureInfo.InvariantCulture));

            data.Append(delim);
            data.Append("an");
            data.Append(Anno.ToString(CultureInfo.InvariantCulture));
            data.Append(delim);
            data.Append("us");
            data.Append(UserScale.ToString(CultureInfo.InvariantCulture));

            return data.ToString();
        }

        [PropName("anno")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [Browsable(true)]
        public bool Anno { get; set; }

        /// <summary>
        /// Taken from the style by Init and ChangeStyle and from OverallScale on import; serialized
        /// under "us".
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// Reads and writes the text style name kept in TextProps. Setting it looks up the style's
        /// handle. If GetTextStylesHandle returns false, the name changes but StyleHandle keeps its
        /// previous value.
        /// </summary>
        [PropName("textstyle")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (TextStyleNameConverter))]
        [Browsable(true)]
        public string TextStyle
        {
            get { return TextProps.Name; }
            set
            {
                TextProps.Name = value;
                long handle = -1;

                if (SupportClass.GetTextStylesHandle(TextProps.Name, ref handle))
                {
                    TextProps.StyleHandle = handle;
                }
            }
        }

        /// <summary>
        /// Reads through to TextProps.Height. Replacing TextProps, as ChangeStyle and the
        /// constructors do, changes what this row shows.
        /// </summary>
        [PropName("textheight")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double TextHeight
        {
            get { return TextProps.Height; }
            set { TextProps.Height = value; }
        }

        /// <summary>
        /// Hidden by default and shown by the Marker0 setter. The initializer gives an object with
        /// null parts, which the constructors replace.
        /// </summary>
        [PropName("text0")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (ExpandableObjectConverter))]
        [Browsable(false)]
        public MarkerName0Class Text0 { get; set; } = new MarkerName0Class();

        [PropName("text1")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (ExpandableObjectConverter))]
        [Browsable(true)]
        public MarkerName1Class Text1 { get; set; } = new MarkerName1Class();

        /// <summary>
        /// Hidden by default and shown or hidden by the Marker2 setter.
        /// </summary>
        [PropName("text2")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (ExpandableObjectConverter))]
        [Browsable(false)]
        public MarkerName2Class Text2 { get; set; } = new MarkerName2Class();

        /// <summary>
        /// Hidden by default and shown or hidden by the Marker3 setter.
        /// </summary>
        [PropName("text3")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (ExpandableObjectConverter))]
        [Browsable(false)]
        public MarkerName3Class Text3 { get; set; } = new MarkerName3Class();

        /// <summary>
        /// Holds the text height, rotation, style name and handle, and is exposed to the grid
        /// through TextStyle and TextHeight. Init, ChangeStyle and the constructors replace the
        /// object rather than editing it, so a reference taken before those calls points at the old
        /// object afterwards.
        /// </summary>
        [Browsable(false)]
        public TextPropClass TextProps { get; set; } = new TextPropClass();

        /// <summary>
        /// Turning the orientation marker on or off also shows or hides Text0, Marker0Type and
        /// Marker0Side. RefreshProperties.All makes the grid re-read every row after the change.
        /// </summary>
        [PropName("marker0")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public bool Marker0
        {
            get { return _marker0; }
            set
            {
                _marker0 = value;
                BrowsableHelper.SetPropVisible(this, "Text0", _marker0);
                BrowsableHelper.SetPropVisible(this, "Marker0Type", _marker0);
                BrowsableHelper.SetPropVisible(this, "Marker0Side", _marker0);
            }
        }

        /// <summary>
        /// Turning the flag on or off shows or hides the Text2 row.
        /// </summary>
        [PropName("marker2")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public bool Marker2
        {
            get { return _pMarker2; }
            set
            {
                _pMarker2 = value;
                BrowsableHelper.SetPropVisible(this, "Text2", _pMarker2);
            }
        }

        /// <summary>
        /// Turning the flag on or off shows or hides the Text3 row.
        /// </summary>
        [PropName("marker3")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public bool Marker3
        {
            get { return _pMarker3; }
            set
            {
                _pMarker3 = value;
                BrowsableHelper.SetPropVisible(this, "Text3", _pMarker3);
            }
        }

        /// <summary>
        /// Hidden until Marker0 is set true. Serialized as the enum's integer under "ms0".
        /// </summary>
        [PropName("marker0side")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (EnumTypesConverter))]
        [Browsable(false)]
        public OrientationSideEnum Marker0Side { get; set; }

        /// <summary>
        /// Serialized under "bf"; V1 records supply it under "so".
        /// </summary>
        [PropName("beginoffset")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double BeginOffset { get; set; }

        /// <summary>
        /// Serialized under "ef"; V1 records supply it under "eo".
        /// </summary>
        [PropName("endoffset")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double EndOffset { get; set; }

        /// <summary>
        /// Serialized under "ib" and read only from V2 records.
        /// </summary>
        [PropName("begizlom")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double BegIzlom { get; set; }

        [PropName("endizlom")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double EndIzlom { get; set; }

        /// <summary>
        /// Serialized under "f0", with "o0" in V1. On import it is the same number that decides
        /// whether Marker0 is on.
        /// </summary>
        [PropName("marker0offset")]
        [Description("")]
        [PropCategory("axisline")]
        [Browsable(true)]
        public double Marker0Offset { get; set; }

        /// <summary>
        /// Serialized under "mb" and read only from V2 records.
        /// </summary>
        [PropName("markerdblside")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [Browsable(true)]
        public bool MarkersDblSide { get; set; }


        /// <summary>
        /// Grid view of Type0: 0 maps to MarkerTypeEnum.Type1 and any other number to Type2. The
        /// setter writes only 0 or 1, so a stored 5 reads as Type2 and becomes 1 once Type2 is
        /// assigned back.
        /// </summary>
        [PropName("type0")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (EnumTypesConverter))]
        [Browsable(false)]
        public MarkerTypeEnum Marker0Type
        {
            get
            {
                switch (Type0)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                if (value == MarkerTypeEnum.Type1)
                {
                    Type0 = 0;
                }
                else
                {
                    Type0 = 1;
                }
            }
        }

        /// <summary>
        /// Same mapping as Marker0Type, over Type1. This is the only decoration row visible by
        /// default.
        /// </summary>
        [PropName("type1")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (EnumTypesConverter))]
        [Browsable(true)]
        public MarkerTypeEnum Marker1Type
        {
            get
            {
                switch (Type1)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                if (value == MarkerTypeEnum.Type1)
                {
                    Type1 = 0;
                }
                else
                {
                    Type1 = 1;
                }
            }
        }

        /// <summary>
        /// Same mapping as Marker0Type, over Type2.
        /// </summary>
        [PropName("type2")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (EnumTypesConverter))]
        [Browsable(false)]
        public MarkerTypeEnum Marker2Type
        {
            get
            {
                switch (Type2)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                if (value == MarkerTypeEnum.Type1)
                {
                    Type2 = 0;
                }
                else
                {
                    Type2 = 1;
                }
            }
        }

        /// <summary>
        /// Same mapping as Marker0Type, over Type3.
        /// </summary>
        [PropName("type3")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (EnumTypesConverter))]
        [Browsable(false)]
        public MarkerTypeEnum Marker3Type
        {
            get
            {
                switch (Type3)
                {
                    case 0:
                        return MarkerTypeEnum.Type1;
                    default:
                        return MarkerTypeEnum.Type2;
                }
            }
            set
            {
                if (value == MarkerTypeEnum.Type1)
                {
                    Type3 = 0;
                }
                else
                {
                    Type3 = 1;
                }
            }
        }

        /// <summary>
        /// Shown through AngleTypeConverter. The value is held in radians after Init, and
        /// ToXDataString writes it unchanged under "mab".
        /// </summary>
        [PropName("izlombegangle")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (AngleTypeConverter))]
        [Browsable(true)]
        public double IzlomBegAngle { get; set; }

        /// <summary>
        /// Same units and handling as IzlomBegAngle, serialized under "mae".
        /// </summary>
        [PropName("izlomendangle")]
        [Description("")]
        [PropCategory("axisline")]
        [TypeConverter(typeof (AngleTypeConverter))]
        [Browsable(true)]
        public double IzlomEndAngle { get; set; }

        /// <summary>
        /// The current axis style. Radius, ArrowSize, ToXDataString and the copy constructor all
        /// read from it, so it must not be null when they run.
        /// </summary>
        [Browsable(false)]
        public AxisStyleClass Style { get; set; }

        /// <summary>
        /// Raw decoration codes, serialized as "t0" to "t3". The SeparateAxis import copies
        /// decoration numbers into them unchanged.
        /// </summary>
        [Browsable(false)]
        public int Type0 { get; set; }

        [Browsable(false)]
        public int Type1 { get; set; }

        [Browsable(false)]
        public int Type2 { get; set; }

        [Browsable(false)]
        public int Type3 { get; set; }

        [Browsable(false)]
        public Point3d StartPoint { get; set; }

        [Browsable(false)]
        public Point3d EndPoint { get; set; }

        /// <summary>
        /// Direction from StartPoint to EndPoint in degrees. A temporary Line computes the angle in
        /// radians and is disposed by the using block. Example: StartPoint (0,0,0) and EndPoint
        /// (0,5,0) give π/2, which is returned as 90.
        /// </summary>
        [Browsable(false)]
        public double LineAngle
        {
            get { using (var ln = new Line(StartPoint, EndPoint)) { return ln.Angle * 180.0 / Math.PI; } }
        }

        /// <summary>
        /// Returns Style.Radius unless an override has been set through the setter; see _radius.
        /// </summary>
        [Browsable(false)]
        public double Radius
        {
            get
            {
                // NaN never compares equal to itself, so the unset state is tested with
                // double.IsNaN.
                if (!double.IsNaN(_radius))
                {
                    return _radius;
                }

                return Style.Radius;
            }
            set { _radius = value; }
        }

        /// <summary>
        /// Returns Style.ArrowSize unless an override has been set through the setter; see
        /// _arrowSize.
        /// </summary>
        [Browsable(false)]
        public double ArrowSize
        {
            get
            {
                if (!double.IsNaN(_arrowSize))
                {
                    return _arrowSize;
                }

                return Style.ArrowSize;
            }
            set { _arrowSize = value; }
        }

        /// <summary>
        /// Label of the orientation marker: a prefix, name and suffix printed joined together. The
        /// four MarkerNameNClass types differ only in their PropName keys, which gives each label's
        /// parts their own names in the grid.
        /// </summary>
        internal class MarkerName0Class : IMarkerName
        {
            public MarkerName0Class()
            {
            }

            /// <summary>
            /// Copies the three strings. Strings are immutable, so the new label is independent of
            /// the source.
            /// </summary>
            public MarkerName0Class(MarkerName0Class copy)
            {
                Prefix = copy.Prefix;
                Name = copy.Name;
                Suffix = copy.Suffix;
            }

            public MarkerName0Class(string prefix, string name, string suffix)
            {
                Prefix = prefix;
                Name = name;
                Suffix = suffix;
            }

            [PropName("prefix0")]
            [Description("")]
            public string Prefix { get; set; }

            [PropName("name0")]
            [Description("")]
            public string Name { get; set; }

            [PropName("suffix0")]
            [Description("")]
            public string Suffix { get; set; }

            [Browsable(false)]
            public override string ToString()
            {
                // String concatenation treats a null part as empty, so a label made by the
                // parameterless constructor prints as "".
                return Prefix + Name + Suffix;
            }

            [Browsable(false)]
            public bool IsEmpty
            {
                // True only when all three parts are null or empty; a single space in any part
                // makes the label non-empty.
                get { return (string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix)); }
            }
        }

        /// <summary>
        /// Label of the first marker, the only one that Init gives a name ("1"); otherwise it works
        /// like MarkerName0Class.
        /// </summary>
        internal class MarkerName1Class : IMarkerName
        {
            public MarkerName1Class()
            {
            }

            public MarkerName1Class(MarkerName1Class copy)
            {
                Prefix = copy.Prefix;
                Name = copy.Name;
                Suffix = copy.Suffix;
            }

            public MarkerName1Class(string prefix, string name, string suffix)
            {
                Prefix = prefix;
                Name = name;
                Suffix = suffix;
            }

            [PropName("prefix1")]
            [Description("")]
            public string Prefix { get; set; }

            [PropName("name1")]
            [Description("")]
            public string Name { get; set; }

            [PropName("suffix1")]
            [Description("")]
            public string Suffix { get; set; }

            [Browsable(false)]
            public override string ToString()
            {
                return Prefix + Name + Suffix;
            }

            [Browsable(false)]
            public bool IsEmpty
            {
                get { return (string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix)); }
            }
        }

        /// <summary>
        /// Label of the second marker, shown in the grid while Marker2 is true.
        /// </summary>
        internal class MarkerName2Class : IMarkerName
        {
            public MarkerName2Class()
            {
            }

            public MarkerName2Class(MarkerName2Class copy)
            {
                Prefix = copy.Prefix;
                Name = copy.Name;
                Suffix = copy.Suffix;
            }

            public MarkerName2Class(string prefix, string name, string suffix)
            {
                Prefix = prefix;
                Name = name;
                Suffix = suffix;
            }

            [PropName("prefix2")]
            [Description("")]
            public string Prefix { get; set; }

            [PropName("name2")]
            [Description("")]
            public string Name { get; set; }

            [PropName("suffix2")]
            [Description("")]
            public string Suffix { get; set; }

            [Browsable(false)]
            public override string ToString()
            {
                return Prefix + Name + Suffix;
            }

            [Browsable(false)]
            public bool IsEmpty
            {
                get { return (string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix)); }
            }
        }

        /// <summary>
        /// Label of the third marker, shown in the grid while Marker3 is true.
        /// </summary>
        internal class MarkerName3Class : IMarkerName
        {
            public MarkerName3Class()
            {
            }

            public MarkerName3Class(MarkerName3Class copy)
            {
                Prefix = copy.Prefix;
                Name = copy.Name;
                Suffix = copy.Suffix;
            }

            public MarkerName3Class(string prefix, string name, string suffix)
            {
                Prefix = prefix;
                Name = name;
                Suffix = suffix;
            }

            [PropName("prefix3")]
            [Description("")]
            public string Prefix { get; set; }

            [PropName("name3")]
            [Description("")]
            public string Name { get; set; }

            [PropName("suffix3")]
            [Description("")]
            public string Suffix { get; set; }

            [Browsable(false)]
            public override string ToString()
            {
                return Prefix + Name + Suffix;
            }

            [Browsable(false)]
            public bool IsEmpty
            {
                get { return (string.IsNullOrEmpty(Prefix) && string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Suffix)); }
            }
        }
    }
}

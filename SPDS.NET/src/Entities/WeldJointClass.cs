/*
 * Holds the parameters of a weld joint annotation drawn along a polyline: strip and cross sizes
 * and steps, gap and series lengths, series interval, side, annotative flag and user scale. Values
 * come from the document's default style, from a chosen style, from a copy, or from an external
 * WeldJoint object. They are stored in the drawing as a pipe-joined XData string that
 * FromXDataString parses back. Setting JointType also changes which of the twelve size properties
 * a property grid shows, and GetEntities passes the data with the drawing's conversion factor to
 * WeldJointBuilder to produce the geometry.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Helpers;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SPDS.NET.Entities
{
    public class WeldJointClass : BaseEntityClass, IAnnotative
    {
        /// <summary>
        /// Holds the JointType value; the JointType setter is the only code that writes it, so
        /// without that setter it stays at the enum's zero value.
        /// </summary>
        private WeldTypeEnum p_stripheight;

        public WeldJointClass()
        {
            // init fills every size from the default style but does not assign JointType, so a new
            // object keeps the enum's zero value and the setter's visibility pass does not run
            // here.
            init();
            Correct = true;
        }

        public WeldJointClass(WeldJointClass copy) : base(copy)
        {
            // The copy refers to the same style object as the source rather than a clone of it.
            Style = copy.Style;
            SmallStripHeight = copy.SmallStripHeight;
            SmallStripStep = copy.SmallStripStep;
            SpaceLength = copy.SpaceLength;
            SeriesLengthB = copy.SeriesLengthB;
            SeriesLengthA = copy.SeriesLengthA;
            SeriesInterval = copy.SeriesInterval;
            SmallCrossHeight = copy.SmallCrossHeight;
            SmallCrossStep = copy.SmallCrossStep;
            BigStripHeight = copy.BigStripHeight;
            BigStripStep = copy.BigStripStep;
            BigCrossHeight = copy.BigCrossHeight;
            BigCrossStep = copy.BigCrossStep;
            Side = copy.Side;
            // Assigning JointType runs its setter, so grid visibility follows the source's joint
            // type.
            JointType = copy.JointType;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// Imports an external WeldJoint in three layers: defaults from init, then the style whose
        /// name matches if one exists, then the external values, which override anything the style
        /// set.
        /// </summary>
        public WeldJointClass(Telrarex.Entities.WeldJoint _ent)
        {
            try
            {
                init();
                List<WeldJointStyleClass> styles = MainClass.GetStylesByDoc().GetWeldJointStyles();
                // The name match is exact and case-sensitive; with no match the default style from
                // init stays and ChangeStyle is skipped.
                WeldJointStyleClass style = styles.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
                if (style != null) ChangeStyle(style);
                // Set after ChangeStyle so the imported joint type replaces the style's WeldType.
                JointType = SupportClass.JointTypeConvert(_ent.JointType);
                SmallStripHeight = _ent.SmallStripeHeight;
                // The small strip step and, further down, the big strip step are both taken from
                // the same StripeStep value.
                SmallStripStep = _ent.StripeStep;
                SpaceLength = _ent.SpaceLength;
                SeriesLengthB = _ent.ButtSeriesLength;
                SeriesLengthA = _ent.AngularSeriesLength;
                SeriesInterval = _ent.SeriesInterval;
                SmallCrossHeight = _ent.SmallCrossHeight;
                SmallCrossStep = _ent.SmallCrossStep;
                // BigStripHeight and BigCrossHeight take the external half-height values directly.
                BigStripHeight = _ent.LargeStripeHalfHeight;
                BigStripStep = _ent.StripeStep;
                BigCrossHeight = _ent.LargeCrossHalfHeight;
                BigCrossStep = _ent.LargeCrossStep;
                UserScale = _ent.OverallScale;
                Correct = true;
            }
            catch
            {
                // Any exception stops the import part way: fields already assigned keep their
                // values and Correct becomes false.
                Correct = false;
            }
        }

        /// <summary>
        /// Resets the entity type, style and all sizes from the document's default weld joint
        /// style; JointType and Side are left as they are.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.WeldJoint;
            // An explicit cast: a default style of another type throws InvalidCastException, which
            // the default constructor does not catch, while the import constructor catches it and
            // sets Correct false.
            Style = (WeldJointStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            SmallStripHeight = Style.SmallResectionHeight;
            SmallStripStep = Style.ResectionStep;
            SpaceLength = Style.GapLen;
            SeriesLengthB = Style.SerLenButt;
            SeriesLengthA = Style.SerLenAngular;
            SeriesInterval = Style.SerDist;
            SmallCrossHeight = Style.SmallCrossHeight;
            SmallCrossStep = Style.SmallCrossStep;
            BigStripHeight = Style.BigResectionHeight;
            BigStripStep = Style.ResectionStep;
            BigCrossHeight = Style.BigCrossHeight;
            BigCrossStep = Style.BigCrossStep;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Unlike init, this also takes JointType from the style, so grid visibility is refreshed
        /// for the style's weld type; Side is kept.
        /// </summary>
        public void ChangeStyle(WeldJointStyleClass style)
        {
            Style = style;
            JointType = style.WeldType;
            SmallStripHeight = style.SmallResectionHeight;
            SmallStripStep = style.ResectionStep;
            SpaceLength = style.GapLen;
            SeriesLengthB = style.SerLenButt;
            SeriesLengthA = style.SerLenAngular;
            SeriesInterval = style.SerDist;
            SmallCrossHeight = style.SmallCrossHeight;
            SmallCrossStep = style.SmallCrossStep;
            BigStripHeight = style.BigResectionHeight;
            BigStripStep = style.ResectionStep;
            BigCrossHeight = style.BigCrossHeight;
            BigCrossStep = style.BigCrossStep;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Writes a fixed sequence of tokens, each a two-letter key followed by its value and
        /// joined by '|', in the form FromXDataString reads back. InvariantCulture keeps '.' as the
        /// decimal separator whatever the user's locale; for example, UserScale 1.5 becomes |us1.5.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("xd" + 23.ToString(CultureInfo.InvariantCulture));
            // Only the style ID is stored; parsing looks the style up again by this ID.
            sb.Append("|si" + Style.ID.ToString(CultureInfo.InvariantCulture));
            // Enums are written as integers, so reordering the members of WeldTypeEnum or
            // OrientationSideEnum would change what stored drawings mean.
            sb.Append("|tp" + ((int)JointType).ToString(CultureInfo.InvariantCulture));
            sb.Append("|sh" + SmallStripHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ss" + SmallStripStep.ToString(CultureInfo.InvariantCulture));
            sb.Append("|sl" + SpaceLength.ToString(CultureInfo.InvariantCulture));
            sb.Append("|bl" + SeriesLengthB.ToString(CultureInfo.InvariantCulture));
            sb.Append("|al" + SeriesLengthA.ToString(CultureInfo.InvariantCulture));
            sb.Append("|st" + SeriesInterval.ToString(CultureInfo.InvariantCulture));
            sb.Append("|ch" + SmallCrossHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append("|cs" + SmallCrossStep.ToString(CultureInfo.InvariantCulture));
            sb.Append("|bh" + BigStripHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append("|bs" + BigStripStep.ToString(CultureInfo.InvariantCulture));
            sb.Append("|bj" + BigCrossHeight.ToString(CultureInfo.InvariantCulture));
            sb.Append("|bg" + BigCrossStep.ToString(CultureInfo.InvariantCulture));
            sb.Append("|sd" + ((int)Side).ToString(CultureInfo.InvariantCulture));
            // bool.ToString gives True or False, which Convert.ToBoolean accepts when reading.
            sb.Append("|an" + Anno.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us" + UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            // A new builder is made on each call, so the geometry reflects the current values and
            // the drawing's current conversion factor.
            ents = new WeldJointBuilder(this, DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Expects the XData string already split into tokens. The first two characters of each
        /// token select the property and the rest is the value. Tokens apply in order, so a
        /// repeated key ends with its last value, and any key that is absent leaves the current
        /// value in place.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.WeldJoint;
                foreach (string item in data)
                {
                    // A token of two characters or fewer has no value and is skipped, as is any
                    // key not listed below.
                    if (item.Length > 2)
                    {
                        switch (item.Substring(0, 2))
                        {
                            // The leading xd token is recognised but carries nothing to apply.
                            case "xd":
                                break;

                            case "si":
                                Int64 styleindex = Convert.ToInt64(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                // If the ID matches no weld joint style, a new default-constructed
                                // style is used, so Style is not left null by this branch.
                                Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.WeldJoint, styleindex) as WeldJointStyleClass ?? new WeldJointStyleClass();
                                break;

                            case "tp":
                                // Goes through the JointType setter, so parsing also updates
                                // property grid visibility; the integer is cast without a range
                                // check.
                                JointType = (WeldTypeEnum)Convert.ToInt32(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "sh":
                                SmallStripHeight = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "ss":
                                SmallStripStep = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "sl":
                                SpaceLength = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "bl":
                                SeriesLengthB = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "al":
                                SeriesLengthA = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "st":
                                SeriesInterval = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "ch":
                                SmallCrossHeight = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "cs":
                                SmallCrossStep = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "bh":
                                BigStripHeight = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "bs":
                                BigStripStep = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "bj":
                                BigCrossHeight = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "bg":
                                BigCrossStep = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "sd":
                                // Cast from the stored integer without a range check.
                                Side = (OrientationSideEnum)Convert.ToInt32(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "an":
                                // Boolean parsing accepts True or False in any letter case.
                                Anno = Convert.ToBoolean(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;

                            case "us":
                                UserScale = Convert.ToDouble(item.Substring(2, item.Length - 2), CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }
                // Reached only when every token has been parsed.
                Correct = true;
            }
            catch
            {
                // A malformed value stops parsing at that token; earlier tokens stay applied and
                // Correct is false.
                Correct = false;
            }
        }

        /// <summary>
        /// Anno, UserScale and JointType are always browsable; the twelve size properties further
        /// down start hidden and are shown by the JointType setter.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-read every descriptor after this property
        /// changes, which picks up the visibility set in the setter.
        /// </summary>
        [PropName("jointtype")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public WeldTypeEnum JointType
        {
            get { return p_stripheight; }
            // Shows only the size properties the chosen weld type uses by rewriting the flag
            // inside each property's BrowsableAttribute. The descriptors come from TypeDescriptor
            // for the type, not for this instance, so the change affects every object of this type
            // that a grid shows afterwards.
            set
            {
                p_stripheight = value;
                // Each lookup is by property name; if a property is renamed the lookup returns
                // null and the following Attributes access throws.
                PropertyDescriptor propSmallStripHeight = TypeDescriptor.GetProperties(GetType())["SmallStripHeight"];
                PropertyDescriptor propSmallStripStep = TypeDescriptor.GetProperties(GetType())["SmallStripStep"];
                PropertyDescriptor propSpaceLength = TypeDescriptor.GetProperties(GetType())["SpaceLength"];
                PropertyDescriptor propSeriesLengthB = TypeDescriptor.GetProperties(GetType())["SeriesLengthB"];
                PropertyDescriptor propSeriesLengthA = TypeDescriptor.GetProperties(GetType())["SeriesLengthA"];
                PropertyDescriptor propSeriesInterval = TypeDescriptor.GetProperties(GetType())["SeriesInterval"];
                PropertyDescriptor propSmallCrossHeight = TypeDescriptor.GetProperties(GetType())["SmallCrossHeight"];
                PropertyDescriptor propSmallCrossStep = TypeDescriptor.GetProperties(GetType())["SmallCrossStep"];
                PropertyDescriptor propBigStripHeight = TypeDescriptor.GetProperties(GetType())["BigStripHeight"];
                PropertyDescriptor propBigStripStep = TypeDescriptor.GetProperties(GetType())["BigStripStep"];
                PropertyDescriptor propBigCrossHeight = TypeDescriptor.GetProperties(GetType())["BigCrossHeight"];
                PropertyDescriptor propBigCrossStep = TypeDescriptor.GetProperties(GetType())["BigCrossStep"];
                BrowsableAttribute attrSmallStripHeight = (BrowsableAttribute)propSmallStripHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSmallStripStep = (BrowsableAttribute)propSmallStripStep.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSpaceLength = (BrowsableAttribute)propSpaceLength.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSeriesLengthB = (BrowsableAttribute)propSeriesLengthB.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSeriesLengthA = (BrowsableAttribute)propSeriesLengthA.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSeriesInterval = (BrowsableAttribute)propSeriesInterval.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSmallCrossHeight = (BrowsableAttribute)propSmallCrossHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrSmallCrossStep = (BrowsableAttribute)propSmallCrossStep.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrBigStripHeight = (BrowsableAttribute)propBigStripHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrBigStripStep = (BrowsableAttribute)propBigStripStep.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrBigCrossHeight = (BrowsableAttribute)propBigCrossHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attrBigCrossStep = (BrowsableAttribute)propBigCrossStep.Attributes[typeof(BrowsableAttribute)];
                // Takes the first non-public instance field of BrowsableAttribute, which stores
                // its browsable flag; this relies on the attribute's internal layout in the
                // framework.
                FieldInfo fieldSmallStripHeight = attrSmallStripHeight.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSmallStripStep = attrSmallStripStep.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSpaceLength = attrSpaceLength.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSeriesLengthB = attrSeriesLengthB.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSeriesLengthA = attrSeriesLengthA.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSeriesInterval = attrSeriesInterval.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSmallCrossHeight = attrSmallCrossHeight.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldSmallCrossStep = attrSmallCrossStep.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldBigStripHeight = attrBigStripHeight.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldBigStripStep = attrBigStripStep.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldBigCrossHeight = attrBigCrossHeight.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                FieldInfo fieldBigCrossStep = attrBigCrossStep.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)[0];
                // All twelve are hidden first, so each case only has to turn on what its type
                // needs; a joint type with no case leaves all twelve hidden.
                fieldSmallStripHeight.SetValue(attrSmallStripHeight, false);
                fieldSmallStripStep.SetValue(attrSmallStripStep, false);
                fieldSpaceLength.SetValue(attrSpaceLength, false);
                fieldSeriesLengthB.SetValue(attrSeriesLengthB, false);
                fieldSeriesLengthA.SetValue(attrSeriesLengthA, false);
                fieldSeriesInterval.SetValue(attrSeriesInterval, false);
                fieldSmallCrossHeight.SetValue(attrSmallCrossHeight, false);
                fieldSmallCrossStep.SetValue(attrSmallCrossStep, false);
                fieldBigStripHeight.SetValue(attrBigStripHeight, false);
                fieldBigStripStep.SetValue(attrBigStripStep, false);
                fieldBigCrossHeight.SetValue(attrBigCrossHeight, false);
                fieldBigCrossStep.SetValue(attrBigCrossStep, false);
                // Angular types use SeriesLengthA and the small sizes, while Butt types use
                // SeriesLengthB and the big sizes. Factory types show strip height and step;
                // Mounting types show cross height and step. Solid Visible adds nothing more,
                // Discrete Visible adds series length and interval, and both Invisible kinds add
                // gap and series length. For example, ButtMountingDiscreteVisible shows
                // BigCrossHeight, BigCrossStep, SeriesLengthB and SeriesInterval.
                switch (JointType)
                {
                    case WeldTypeEnum.AngularFactorySolidVisible:
                        fieldSmallStripHeight.SetValue(attrSmallStripHeight, true);
                        fieldSmallStripStep.SetValue(attrSmallStripStep, true);
                        break;
                    case WeldTypeEnum.AngularFactorySolidInvisible:
                        fieldSmallStripHeight.SetValue(attrSmallStripHeight, true);
                        fieldSmallStripStep.SetValue(attrSmallStripStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthA.SetValue(attrSeriesLengthA, true);
                        break;
                    case WeldTypeEnum.AngularFactoryDiscreteVisible:
                        fieldSmallStripHeight.SetValue(attrSmallStripHeight, true);
                        fieldSmallStripStep.SetValue(attrSmallStripStep, true);
                        fieldSeriesLengthA.SetValue(attrSeriesLengthA, true);
                        fieldSeriesInterval.SetValue(attrSeriesInterval, true);
                        break;
                    case WeldTypeEnum.AngularFactoryDiscreteInvisible:
                        fieldSmallStripHeight.SetValue(attrSmallStripHeight, true);
                        fieldSmallStripStep.SetValue(attrSmallStripStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthA.SetValue(attrSeriesLengthA, true);
                        break;
                    case WeldTypeEnum.AngularMountingSolidVisible:
                        fieldSmallCrossHeight.SetValue(attrSmallCrossHeight, true);
                        fieldSmallCrossStep.SetValue(attrSmallCrossStep, true);
                        break;
                    case WeldTypeEnum.AngularMountingSolidInvisible:
                        fieldSmallCrossHeight.SetValue(attrSmallCrossHeight, true);
                        fieldSmallCrossStep.SetValue(attrSmallCrossStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthA.SetValue(attrSeriesLengthA, true);
                        break;
                    case WeldTypeEnum.AngularMountingDiscreteVisible:
                        fieldSmallCrossHeight.SetValue(attrSmallCrossHeight, true);
                        fieldSmallCrossStep.SetValue(attrSmallCrossStep, true);
                        fieldSeriesLengthA.SetValue(attrSeriesLengthA, true);
                        fieldSeriesInterval.SetValue(attrSeriesInterval, true);
                        break;
                    case WeldTypeEnum.AngularMountingDiscreteInvisible:
                        fieldSmallCrossHeight.SetValue(attrSmallCrossHeight, true);
                        fieldSmallCrossStep.SetValue(attrSmallCrossStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthA.SetValue(attrSeriesLengthA, true);
                        break;
                    case WeldTypeEnum.ButtFactorySolidVisible:
                        fieldBigStripHeight.SetValue(attrBigStripHeight, true);
                        fieldBigStripStep.SetValue(attrBigStripStep, true);
                        break;
                    case WeldTypeEnum.ButtFactorySolidInvisible:
                        fieldBigStripHeight.SetValue(attrBigStripHeight, true);
                        fieldBigStripStep.SetValue(attrBigStripStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthB.SetValue(attrSeriesLengthB, true);
                        break;
                    case WeldTypeEnum.ButtFactoryDiscreteVisible:
                        fieldBigStripHeight.SetValue(attrBigStripHeight, true);
                        fieldBigStripStep.SetValue(attrBigStripStep, true);
                        fieldSeriesLengthB.SetValue(attrSeriesLengthB, true);
                        fieldSeriesInterval.SetValue(attrSeriesInterval, true);
                        break;
                    case WeldTypeEnum.ButtFactoryDiscreteInvisible:
                        fieldBigStripHeight.SetValue(attrBigStripHeight, true);
                        fieldBigStripStep.SetValue(attrBigStripStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthB.SetValue(attrSeriesLengthB, true);
                        break;
                    case WeldTypeEnum.ButtMountingSolidVisible:
                        fieldBigCrossHeight.SetValue(attrBigCrossHeight, true);
                        fieldBigCrossStep.SetValue(attrBigCrossStep, true);
                        break;
                    case WeldTypeEnum.ButtMountingSolidInvisible:
                        fieldBigCrossHeight.SetValue(attrBigCrossHeight, true);
                        fieldBigCrossStep.SetValue(attrBigCrossStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthB.SetValue(attrSeriesLengthB, true);
                        break;
                    case WeldTypeEnum.ButtMountingDiscreteVisible:
                        fieldBigCrossHeight.SetValue(attrBigCrossHeight, true);
                        fieldBigCrossStep.SetValue(attrBigCrossStep, true);
                        fieldSeriesLengthB.SetValue(attrSeriesLengthB, true);
                        fieldSeriesInterval.SetValue(attrSeriesInterval, true);
                        break;
                    case WeldTypeEnum.ButtMountingDiscreteInvisible:
                        fieldBigCrossHeight.SetValue(attrBigCrossHeight, true);
                        fieldBigCrossStep.SetValue(attrBigCrossStep, true);
                        fieldSpaceLength.SetValue(attrSpaceLength, true);
                        fieldSeriesLengthB.SetValue(attrSeriesLengthB, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Shown by the JointType setter for Angular Factory types only.
        /// </summary>
        [PropName("smallstripheight")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SmallStripHeight { get; set; }

        [PropName("smallstripstep")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SmallStripStep { get; set; }

        /// <summary>
        /// Shown for every Invisible joint type, Angular or Butt.
        /// </summary>
        [PropName("spacelength")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SpaceLength { get; set; }

        /// <summary>
        /// SeriesLengthB and SeriesLengthA share the PropName key serieslenght. No joint type shows
        /// both at once: B is shown for Butt types and A for Angular types.
        /// </summary>
        [PropName("serieslenght")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SeriesLengthB { get; set; }

        [PropName("serieslenght")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SeriesLengthA { get; set; }

        /// <summary>
        /// Shown only for Discrete Visible joint types.
        /// </summary>
        [PropName("seriesinterval")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SeriesInterval { get; set; }

        /// <summary>
        /// Shown for Angular Mounting types only.
        /// </summary>
        [PropName("smallcrossheight")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SmallCrossHeight { get; set; }

        [PropName("smallcrossstep")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double SmallCrossStep { get; set; }

        /// <summary>
        /// Shown for Butt Factory types only.
        /// </summary>
        [PropName("bigstripheight")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double BigStripHeight { get; set; }

        [PropName("bigstripstep")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double BigStripStep { get; set; }

        /// <summary>
        /// Shown for Butt Mounting types only.
        /// </summary>
        [PropName("bigcrossheight")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double BigCrossHeight { get; set; }

        [PropName("bigcrossstep")]
        [Description("")]
        [PropCategory("weldjoint")]
        [Browsable(false)]
        public double BigCrossStep { get; set; }

        /// <summary>
        /// Never shown in the grid; ToXDataString reads its ID, so it must be set before saving.
        /// </summary>
        [Browsable(false)]
        public WeldJointStyleClass Style { get; set; }

        /// <summary>
        /// Neither init nor ChangeStyle sets this. It is copied, written as sd and parsed back, so
        /// a new object keeps the enum's zero value until it is assigned.
        /// </summary>
        [Browsable(false)]
        public OrientationSideEnum Side { get; set; }
    }
}

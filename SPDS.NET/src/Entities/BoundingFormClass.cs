/*
 * Holds the settings of one bounding-form annotation (a polyline decorated in one of five kinds:
 * hatched form, waterproofing, ground border, thermal insulation or hatch strip) and moves them
 * between a style, a drawing entity, a pipe-delimited XData string and the property grid. Every
 * constructor first fills all fifteen kind-specific sizes, even though only the fields of the
 * current FormType matter. The style can fill these sizes through init or ChangeStyle, and the
 * entity constructor or FromXDataString can then overwrite them. Setting FormType also changes
 * which of those fifteen properties the property grid shows. GetEntities hands the finished
 * settings to BoundingFormBuilder to produce the drawing geometry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SPDS.NET.Styles;
using System.Reflection;
using Telrarex.Entities;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// The annotation's settings object; its Style reference supplies defaults, and its own fields
    /// hold the values actually drawn and saved.
    /// </summary>
    public class BoundingFormClass : BaseEntityClass, Interfaces.IAnnotative
    {
        /// <summary>
        /// Backing field for FormType, so that reading the kind does not run the setter's
        /// reflection work.
        /// </summary>
        private BoundingFormTypeEnum p_formtype;

        /// <summary>
        /// New annotation with every size taken from the document's default bounding-form style.
        /// </summary>
        public BoundingFormClass() : base()
        {
            // init must run before anything reads Style, because every size is copied from it.
            init();
            // A freshly built object counts as valid; FromXDataString is the path that can mark it
            // invalid.
            Correct = true;
        }

        /// <summary>
        /// Copies every setting from another annotation without calling init, so the copy never
        /// consults the document's default style.
        /// </summary>
        public BoundingFormClass(BoundingFormClass copy)
            : base(copy)
        {
            // Style is a class, so both objects share one style instance after this assignment.
            this.Style = copy.Style;
            // Assigning through the property runs the FormType setter, which resets which
            // kind-specific properties are browsable.
            this.FormType = copy.FormType;
            this.Side = copy.Side;
            this.BF_HatchPattern = copy.BF_HatchPattern;
            this.BF_HatchPatternName = copy.BF_HatchPatternName;
            this.BF_Height = copy.BF_Height;
            this.BF_Step = copy.BF_Step;
            this.BF_Angle = copy.BF_Angle;
            this.WP_LineLenght = copy.WP_LineLenght;
            this.WP_SpaceLength = copy.WP_SpaceLength;
            this.WP_LineWidth = copy.WP_LineWidth;
            this.GB_Height = copy.GB_Height;
            this.GB_Step = copy.GB_Step;
            this.GB_Angle = copy.GB_Angle;
            this.TI_Height = copy.TI_Height;
            this.TI_StepRatio = copy.TI_StepRatio;
            this.TI_RadiusRatio = copy.TI_RadiusRatio;
            this.HS_Height = copy.HS_Height;
            this.HS_Step = copy.HS_Step;
            // Anno and UserScale come last, after the kind-specific sizes, just as in ChangeStyle.
            this.Anno = copy.Anno;
            this.UserScale = copy.UserScale;
        }

        /// <summary>
        /// Builds the annotation from a drawing entity. Every kind's sizes start from the entity's
        /// style (the default one when none matches) and only the fields of the entity's own kind
        /// are taken from the entity.
        /// </summary>
        public BoundingFormClass(Telrarex.Entities.BoundingForm _ent)
        {
            // Defaults from the document's default style come first, so every field the entity
            // does not supply keeps a style value.
            init();

            // Styles are looked up by name among the current document's bounding-form styles.
            List<BoundingFormStyleClass> styleList = MainClass.GetStylesByDoc().GetBoundingFormStyles();
            // The match is exact string equality, so a name differing only in letter case finds no
            // style and the defaults from init remain.
            BoundingFormStyleClass curStyle = styleList.FirstOrDefault(s => s.Name.Equals(_ent.StyleName));
            if (curStyle != null)
            {
                // ChangeStyle overwrites every size and also Anno and UserScale with the named
                // style's values, before the entity's own values are applied below.
                this.ChangeStyle(curStyle);
            }
            // Must come after ChangeStyle, which would otherwise reset UserScale to the style's
            // value; the entity's overall scale wins.
            this.UserScale = _ent.OverallScale;

            // Only Left and Right are mapped; any other direction leaves Side at the Left set by
            // init.
            switch (_ent.Direction)
            {
                case SectionLookDirection.Left:
                    this.Side = OrientationSideEnum.Left;
                    break;
                case SectionLookDirection.Right:
                    // Rigth is the enum member's actual spelling.
                    this.Side = OrientationSideEnum.Rigth;
                    break;
            }

            // Each case sets the kind and copies only that kind's values from the entity; the
            // other kinds keep the style's sizes from above.
            switch (_ent.BoundaryType)
            {
                // BF_HatchPattern is not read from the entity and stays at the Ansi31 set in init;
                // only the pattern name is copied.
                case BoundingFormType.BoundingForm:
                     this.FormType = BoundingFormTypeEnum.BoundingForm;
                     this.BF_HatchPatternName = _ent.HatchPatternName;
                     this.BF_Height = _ent.HatchStripeHeight;
                     this.BF_Step = _ent.HatchStripeStep;
                     this.BF_Angle = _ent.HatchStripeAngle;
                     // Correct is set only inside a matched case.
                     this.Correct = true;
                    break;
                case BoundingFormType.WaterProofing:
                     this.FormType = BoundingFormTypeEnum.WaterProofing;
                     this.WP_LineWidth = _ent.LineWidth;
                     this.WP_LineLenght = _ent.StripeLength;
                     this.WP_SpaceLength = _ent.SpaceLength;
                     this.Correct = true;
                    break;
                case BoundingFormType.GroundBorder:
                     this.FormType = BoundingFormTypeEnum.GroundBorder;
                     this.GB_Height = _ent.GroundStripeHeight;
                     this.GB_Step = _ent.GroundStripeStep;
                     this.GB_Angle = _ent.GroundStripeAngle;
                     this.Correct = true;
                    break;
                case BoundingFormType.ThermoInsulation:
                     this.FormType = BoundingFormTypeEnum.ThermoInsulation;
                     // The entity's step and bulge coefficients map to TI_StepRatio and
                     // TI_RadiusRatio, which this class treats as ratios rather than lengths.
                     this.TI_Height = _ent.ElementHeight;
                     this.TI_StepRatio = _ent.StepCoefficient;
                     this.TI_RadiusRatio = _ent.BulgeCoefficient;
                     this.Correct = true;
                    break;
                case BoundingFormType.HatchStrip:
                     this.FormType = BoundingFormTypeEnum.HatchStrip;
                     this.HS_Height = _ent.StripeHeight;
                     this.HS_Step = _ent.StripeStep;
                     this.Correct = true;
                    break;
            }
        }

        /// <summary>
        /// Resets the object to the document's default style, the BoundingForm kind and Left side,
        /// and copies every size from that style.
        /// </summary>
        private void init()
        {
            EntityType = EntityTypeEnum.BoundingForm;
            Version = 1;
            // The default style is returned as a general style object and cast here; every Style
            // read below depends on this cast succeeding.
            Style = (BoundingFormStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            // This assignment runs the FormType setter, so after init only the four BF_ properties
            // are browsable.
            FormType = BoundingFormTypeEnum.BoundingForm;
            Side = OrientationSideEnum.Left;
            BF_HatchPattern = BoundingFormHatchPatternEnum.Ansi31;
            // No pattern name by default; only the entity constructor and the copy constructor set
            // one.
            BF_HatchPatternName = null;
            BF_Height = Style.BF_LineHeight;
            BF_Step = Style.BF_LineStep;
            BF_Angle = Style.BF_LineAngle;
            WP_LineLenght = Style.WP_LineLen;
            WP_SpaceLength = Style.WP_GapLen;
            WP_LineWidth = Style.WP_LineThin;
            GB_Height = Style.GB_LineHeight;
            GB_Step = Style.GB_LineStep;
            GB_Angle = Style.GB_LineAngle;
            TI_Height = Style.TP_ElementHeight;
            TI_StepRatio = Style.TP_ElementStep;
            TI_RadiusRatio = Style.TP_ElementRounding;
            // The style's DL_ values feed the HS_ (hatch strip) fields, and its TP_ values feed
            // the TI_ fields.
            HS_Height = Style.DL_LineHeight;
            HS_Step = Style.DL_LineStep;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Switches to another style and overwrites all fifteen kind-specific sizes plus Anno and
        /// UserScale from it, whatever the current FormType; FormType, Side and the hatch pattern
        /// are kept.
        /// </summary>
        public void ChangeStyle(BoundingFormStyleClass style)
        {
            // Style is assigned first because the following lines read the new style through the
            // property.
            this.Style = style;
            BF_Height = Style.BF_LineHeight;
            BF_Step = Style.BF_LineStep;
            BF_Angle = Style.BF_LineAngle;
            WP_LineLenght = Style.WP_LineLen;
            WP_SpaceLength = Style.WP_GapLen;
            WP_LineWidth = Style.WP_LineThin;
            GB_Height = Style.GB_LineHeight;
            GB_Step = Style.GB_LineStep;
            GB_Angle = Style.GB_LineAngle;
            TI_Height = Style.TP_ElementHeight;
            TI_StepRatio = Style.TP_ElementStep;
            TI_RadiusRatio = Style.TP_ElementRounding;
            HS_Height = Style.DL_LineHeight;
            HS_Step = Style.DL_LineStep;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Writes every setting as a two-letter key followed by its value, with a vertical bar
        /// between entries and none after the last; FromXDataString reads the same keys.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder sb = new StringBuilder();
            // A fixed type tag is written first; FromXDataString skips it on read.
            sb.Append("xd" + 18.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            // Only the style's ID is stored; on read it is looked up again in the document's style
            // table.
            sb.Append("si" + this.Style.ID.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("vr" + this.Version.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            // Enums are written as their integer values, so renumbering an enum would change the
            // meaning of saved strings.
            sb.Append("ft" + ((int)this.FormType).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("sd" + ((int)this.Side).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("bp" + ((int)this.BF_HatchPattern).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            // Invariant culture always writes a period as the decimal separator, matching the
            // invariant parsing in FromXDataString; for example, BF_Height 2.5 becomes "bh2.5" in
            // any locale.
            sb.Append("bh" + this.BF_Height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("bs" + this.BF_Step.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("bf" + this.BF_Angle.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("wl" + this.WP_LineLenght.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("ws" + this.WP_SpaceLength.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("ww" + this.WP_LineWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("gh" + this.GB_Height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("gs" + this.GB_Step.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("ga" + this.GB_Angle.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("th" + this.TI_Height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("ts" + this.TI_StepRatio.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("tr" + this.TI_RadiusRatio.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("hh" + this.HS_Height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            sb.Append("hs" + this.HS_Step.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            // A bool formats as "True" or "False", which Convert.ToBoolean reads back.
            sb.Append("an" + this.Anno.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|");
            // The last entry carries no trailing separator, so the string ends with the UserScale
            // digits, for example "us1".
            sb.Append("us" + this.UserScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        /// <summary>
        /// Produces the drawing entities for the given polyline by passing this object and the
        /// database's unit conversion factor to BoundingFormBuilder.
        /// </summary>
        public void GetEntities(Autodesk.AutoCAD.DatabaseServices.Polyline pline, out List<Autodesk.AutoCAD.DatabaseServices.Entity> ents)
        {
            ents = new BoundingFormBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Restores settings from tokens that have already been split on the separator; keys may
        /// come in any order, and a key that is absent leaves its field unchanged.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                this.EntityType = EntityTypeEnum.BoundingForm;
                // Version starts at 0, so a string without a "vr" entry reads as version 0 and not
                // the 1 set by init.
                this.Version = 0;
                foreach (string parval in data)
                {
                    // A token of two characters or fewer is a key with no value, or junk, and is
                    // skipped.
                    if (parval.Length <= 2) continue;
                    // Every key is exactly two characters; the value is everything after them, so
                    // "bh2.5" yields "2.5".
                    int len = 2;
                    switch (parval.Substring(0, len))
                    {
                        case "xd":
                            //type already readed
                            break;
                        case "si":
                            // The style ID is parsed as a 64-bit integer; a non-numeric value
                            // throws and sends control to the catch below.
                            long _sid = Convert.ToInt64(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            this.Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.BoundingForm, _sid) as BoundingFormStyleClass;
                            // An ID not found in the document falls back to a new style object, so
                            // Style is never left null by this key.
                            if (this.Style == null) this.Style = new BoundingFormStyleClass();
                            break;
                        case "vr":
                            this.Version = Convert.ToInt32(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ft":
                            // The integer is cast without a range check, so an unknown number
                            // becomes an enum value that matches no named member; this assignment
                            // also runs the FormType setter.
                            this.FormType = (BoundingFormTypeEnum)Convert.ToInt32(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "sd":
                            this.Side = (OrientationSideEnum)Convert.ToInt32(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "bp":
                            this.BF_HatchPattern = (BoundingFormHatchPatternEnum)Convert.ToInt32(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "bh":
                            this.BF_Height = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "bs":
                            this.BF_Step = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "bf":
                            this.BF_Angle = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "wl":
                            this.WP_LineLenght = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ws":
                            this.WP_SpaceLength = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ww":
                            this.WP_LineWidth = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "gh":
                            this.GB_Height = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "gs":
                            this.GB_Step = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ga":
                            this.GB_Angle = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "th":
                            this.TI_Height = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "ts":
                            this.TI_StepRatio = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "tr":
                            this.TI_RadiusRatio = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "hh":
                            this.HS_Height = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "hs":
                            this.HS_Step = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "an":
                            // Convert.ToBoolean accepts "True" or "False" in any letter case and
                            // throws on anything else.
                            this.Anno = Convert.ToBoolean(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "us":
                            this.UserScale = Convert.ToDouble(parval.Substring(len, parval.Length - len), System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        // Unknown keys are ignored, so a string with extra entries still parses.
                        default:
                            break;
                    }
                }
                // Reached only when every token parsed.
                this.Correct = true;
            }
            catch
            {
                // Any parse error marks the object invalid, but fields assigned before the failing
                // token keep their new values.
                this.Correct = false;
            }
        }

        #region properties

        /// <summary>
        /// Whether the annotation is annotative; it comes from the style in init and ChangeStyle
        /// and is saved under the "an" key.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("bform")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        /// <summary>
        /// Scale factor saved under "us"; the entity constructor replaces the style's value with
        /// the entity's overall scale.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [PropCategory("bform")]
        [Browsable(true)]
        public double UserScale { get; set; }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read all properties after a change, so
        /// the visibility set by this setter shows up at once.
        /// </summary>
        [PropName("formtype")]
        [Description("")]
        [PropCategory("bform")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public BoundingFormTypeEnum FormType 
        {
            get { return p_formtype; }
            // Besides storing the kind, the setter makes the chosen kind's properties browsable
            // and hides the rest; for example, GroundBorder shows GB_Height, GB_Step and GB_Angle
            // and hides the other twelve.
            set
            {
                p_formtype = value;
                // Descriptors are fetched for the type, not for this instance, so the Browsable
                // flags changed below belong to the type's property metadata and not to this one
                // object.
                System.ComponentModel.PropertyDescriptor descriptorBoundingFormPattern = TypeDescriptor.GetProperties(GetType())["BF_HatchPattern"];
                System.ComponentModel.PropertyDescriptor descriptorBoundingFormHeigh = TypeDescriptor.GetProperties(GetType())["BF_Height"];
                System.ComponentModel.PropertyDescriptor descriptorBoundingFormStep = TypeDescriptor.GetProperties(GetType())["BF_Step"];
                System.ComponentModel.PropertyDescriptor descriptorBoundingFormAngel = TypeDescriptor.GetProperties(GetType())["BF_Angle"];

                // Each property's Browsable attribute is read from its descriptor so that its flag
                // can be rewritten in place.
                BrowsableAttribute attribBF_HatchPattern = (BrowsableAttribute)descriptorBoundingFormPattern.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribBF_Height = (BrowsableAttribute)descriptorBoundingFormHeigh.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribBF_Step = (BrowsableAttribute)descriptorBoundingFormStep.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribBF_Angel = (BrowsableAttribute)descriptorBoundingFormAngel.Attributes[typeof(BrowsableAttribute)];


                // BrowsableAttribute's Browsable property has no setter, so the flag is written
                // through the attribute's first non-public instance field via reflection.
                FieldInfo fieldBoundingForm_HatchPattern = attribBF_HatchPattern.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldBF_Height = attribBF_Height.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldBF_Step = attribBF_Step.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldBF_Angel = attribBF_Angel.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];

                // The four BF_ properties are visible only for the BoundingForm kind.
                if (p_formtype == BoundingFormTypeEnum.BoundingForm)
                {
                    fieldBoundingForm_HatchPattern.SetValue(attribBF_HatchPattern, true);
                    fieldBF_Height.SetValue(attribBF_Height, true);
                    fieldBF_Step.SetValue(attribBF_Step, true);
                    fieldBF_Angel.SetValue(attribBF_Angel, true);
                }
                else
                {
                    fieldBoundingForm_HatchPattern.SetValue(attribBF_HatchPattern, false);
                    fieldBF_Height.SetValue(attribBF_Height, false);
                    fieldBF_Step.SetValue(attribBF_Step, false);
                    fieldBF_Angel.SetValue(attribBF_Angel, false);
                }

                // The same show-or-hide step repeats for the three WP_ properties, which are
                // visible only for WaterProofing.
                System.ComponentModel.PropertyDescriptor descriptorWaterProofLineLenght = TypeDescriptor.GetProperties(GetType())["WP_LineLenght"];
                System.ComponentModel.PropertyDescriptor descriptorWaterProofSpaceLength = TypeDescriptor.GetProperties(GetType())["WP_SpaceLength"];
                System.ComponentModel.PropertyDescriptor descriptorWaterProofLineWidth = TypeDescriptor.GetProperties(GetType())["WP_LineWidth"];

                BrowsableAttribute attribWaterProofLineLenght = (BrowsableAttribute)descriptorWaterProofLineLenght.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribWaterProofSpaceLength = (BrowsableAttribute)descriptorWaterProofSpaceLength.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribWaterProofLineWidth = (BrowsableAttribute)descriptorWaterProofLineWidth.Attributes[typeof(BrowsableAttribute)];
                

                FieldInfo fieldWaterProofLineLenght = attribWaterProofLineLenght.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldWaterProofSpaceLength = attribWaterProofSpaceLength.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldWaterProofLineWidth = attribWaterProofLineWidth.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                

                if (p_formtype==BoundingFormTypeEnum.WaterProofing)
                {
                    fieldWaterProofLineLenght.SetValue(attribWaterProofLineLenght, true) ;
                    fieldWaterProofSpaceLength.SetValue(attribWaterProofSpaceLength, true) ;
                    fieldWaterProofLineWidth.SetValue(attribWaterProofLineWidth, true) ;
                }
                else
                {
                    fieldWaterProofLineLenght.SetValue(attribWaterProofLineLenght, false) ;
                    fieldWaterProofSpaceLength.SetValue(attribWaterProofSpaceLength, false) ;
                    fieldWaterProofLineWidth.SetValue(attribWaterProofLineWidth, false) ;
                
                }

                // GB_ properties are visible only for GroundBorder.
                System.ComponentModel.PropertyDescriptor descriptorGroundBordersHeight = TypeDescriptor.GetProperties(GetType())["GB_Height"];
                System.ComponentModel.PropertyDescriptor descriptorGroundBordersStep = TypeDescriptor.GetProperties(GetType())["GB_Step"];
                System.ComponentModel.PropertyDescriptor descriptorGroundBordersAngel = TypeDescriptor.GetProperties(GetType())["GB_Angle"];

                BrowsableAttribute attribGroundBordersHeight = (BrowsableAttribute)descriptorGroundBordersHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribGroundBordersStep = (BrowsableAttribute)descriptorGroundBordersStep.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribGroundBordersAngel = (BrowsableAttribute)descriptorGroundBordersAngel.Attributes[typeof(BrowsableAttribute)];


                FieldInfo fieldGroundBordersHeight = attribGroundBordersHeight.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldGroundBordersStep = attribGroundBordersStep.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldGroundBordersAngel = attribGroundBordersAngel.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];


                if (p_formtype == BoundingFormTypeEnum.GroundBorder)
                {
                    fieldGroundBordersHeight.SetValue(attribGroundBordersHeight, true);
                    fieldGroundBordersStep.SetValue(attribGroundBordersStep, true);
                    fieldGroundBordersAngel.SetValue(attribGroundBordersAngel, true);
                }
                else
                {
                    fieldGroundBordersHeight.SetValue(attribGroundBordersHeight, false);
                    fieldGroundBordersStep.SetValue(attribGroundBordersStep, false);
                    fieldGroundBordersAngel.SetValue(attribGroundBordersAngel, false);

                }


                // TI_ properties are visible only for ThermoInsulation.
                System.ComponentModel.PropertyDescriptor descriptorThermoinsulationHeight = TypeDescriptor.GetProperties(GetType())["TI_Height"];
                System.ComponentModel.PropertyDescriptor descriptorThermoinsulationStep = TypeDescriptor.GetProperties(GetType())["TI_StepRatio"];
                System.ComponentModel.PropertyDescriptor descriptorThermoinsulationRadius = TypeDescriptor.GetProperties(GetType())["TI_RadiusRatio"];

                BrowsableAttribute attribThermoinsulationHeight = (BrowsableAttribute)descriptorThermoinsulationHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribThermoinsulationStep = (BrowsableAttribute)descriptorThermoinsulationStep.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribThermoinsulationRadius = (BrowsableAttribute)descriptorThermoinsulationRadius.Attributes[typeof(BrowsableAttribute)];


                FieldInfo fieldThermoinsulationHeight = attribThermoinsulationHeight.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldThermoinsulationStep = attribThermoinsulationStep.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldThermoinsulationRadius = attribThermoinsulationRadius.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];


                if (p_formtype == BoundingFormTypeEnum.ThermoInsulation)
                {
                    fieldThermoinsulationHeight.SetValue(attribThermoinsulationHeight, true);
                    fieldThermoinsulationStep.SetValue(attribThermoinsulationStep, true);
                    fieldThermoinsulationRadius.SetValue(attribThermoinsulationRadius, true);
                }
                else
                {
                    fieldThermoinsulationHeight.SetValue(attribThermoinsulationHeight, false);
                    fieldThermoinsulationStep.SetValue(attribThermoinsulationStep, false);
                    fieldThermoinsulationRadius.SetValue(attribThermoinsulationRadius, false);

                }

                // HS_ properties are visible only for HatchStrip; this kind has two settings
                // instead of three.
                System.ComponentModel.PropertyDescriptor descriptorHatchStripeHeight = TypeDescriptor.GetProperties(GetType())["HS_Height"];
                System.ComponentModel.PropertyDescriptor descriptorHatchStripeStep = TypeDescriptor.GetProperties(GetType())["HS_Step"];
                

                BrowsableAttribute attribHHHatchStripeHeight = (BrowsableAttribute)descriptorHatchStripeHeight.Attributes[typeof(BrowsableAttribute)];
                BrowsableAttribute attribHatchStripeStep = (BrowsableAttribute)descriptorHatchStripeStep.Attributes[typeof(BrowsableAttribute)];
                


                FieldInfo fieldHatchStripeHeight = attribHHHatchStripeHeight.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
                FieldInfo fieldHatchStripeStep = attribHatchStripeStep.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)[0];
               

                if (p_formtype == BoundingFormTypeEnum.HatchStrip)
                {
                    fieldHatchStripeHeight.SetValue(attribHHHatchStripeHeight, true);
                    fieldHatchStripeStep.SetValue(attribHatchStripeStep, true);
                   
                }
                else
                {
                    fieldHatchStripeHeight.SetValue(attribHHHatchStripeHeight, false);
                    fieldHatchStripeStep.SetValue(attribHatchStripeStep, false);
                   

                }

            }
        }

        /// <summary>
        /// Which side of the polyline the decoration faces; the entity's direction maps Left to
        /// Left and Right to Rigth.
        /// </summary>
        [PropName("_side")]
        [Description("")]
        [PropCategory("bform")]
        [Browsable(true)]
        [TypeConverter(typeof(EnumTypesConverter))]
        public OrientationSideEnum Side { get; set; }

        /// <summary>
        /// Starts hidden, like every property below, until the FormType setter makes it browsable;
        /// it is saved as an integer under "bp".
        /// </summary>
        [Browsable(false)]
        [PropName("pattern")]
        [Description("")]
        [PropCategory("bform")]
        [TypeConverter(typeof(EnumTypesConverter))]
        public BoundingFormHatchPatternEnum BF_HatchPattern { get; set; }



        /// <summary>
        /// Shares its display name with GB_Height and HS_Height; the FormType setter shows at most
        /// one of the three at a time.
        /// </summary>
        [Browsable(false)]
        [PropName("stripheight")]
        [Description("")]
        [PropCategory("bform")]
        public double BF_Height { get; set; }

        /// <summary>
        /// Shares its display name with GB_Step and HS_Step; FormType shows at most one of them.
        /// </summary>
        [Browsable(false)]
        [PropName("stripstep")]
        [Description("")]
        [PropCategory("bform")]
        public double BF_Step { get; set; }

        /// <summary>
        /// Shares its display name with GB_Angle; the two are never browsable together.
        /// </summary>
        [Browsable(false)]
        [PropName("stripangle")]
        [Description("")]
        [PropCategory("bform")]
        public double BF_Angle { get; set; }

        /// <summary>
        /// Length of a waterproofing stripe, taken from the entity's StripeLength or the style's
        /// WP_LineLen.
        /// </summary>
        [Browsable(false)]
        [PropName("striplen")]
        [Description("")]
        [PropCategory("bform")]
        public double WP_LineLenght { get; set; }

        /// <summary>
        /// Gap between waterproofing stripes, from the entity's SpaceLength or the style's
        /// WP_GapLen.
        /// </summary>
        [Browsable(false)]
        [PropName("spacelen")]
        [Description("")]
        [PropCategory("bform")]
        public double WP_SpaceLength { get; set; }

        /// <summary>
        /// Line width used by the waterproofing kind, from the entity's LineWidth or the style's
        /// WP_LineThin.
        /// </summary>
        [Browsable(false)]
        [PropName("linewidth")]
        [Description("")]
        [PropCategory("bform")]
        public double WP_LineWidth { get; set; }

        [Browsable(false)]
        [PropName("stripheight")]
        [Description("")]
        [PropCategory("bform")]
        public double GB_Height { get; set; }

        [Browsable(false)]
        [PropName("stripstep")]
        [Description("")]
        [PropCategory("bform")]
        public double GB_Step { get; set; }

        [Browsable(false)]
        [PropName("stripangle")]
        [Description("")]
        [PropCategory("bform")]
        public double GB_Angle { get; set; }

        /// <summary>
        /// Thermal insulation element height, from the entity's ElementHeight or the style's
        /// TP_ElementHeight.
        /// </summary>
        [Browsable(false)]
        [PropName("elemheight")]
        [Description("")]
        [PropCategory("bform")]
        public double TI_Height { get; set; }

        /// <summary>
        /// A coefficient, not a length: it comes from the entity's StepCoefficient or the style's
        /// TP_ElementStep.
        /// </summary>
        [Browsable(false)]
        [PropName("elemstep")]
        [Description("")]
        [PropCategory("bform")]
        public double TI_StepRatio { get; set; }

        /// <summary>
        /// A coefficient from the entity's BulgeCoefficient or the style's TP_ElementRounding.
        /// </summary>
        [Browsable(false)]
        [PropName("elemradius")]
        [Description("")]
        [PropCategory("bform")]
        public double TI_RadiusRatio { get; set; }

        /// <summary>
        /// Hatch strip height, filled from the style's DL_LineHeight or the entity's StripeHeight.
        /// </summary>
        [Browsable(false)]
        [PropName("stripheight")]
        [Description("")]
        [PropCategory("bform")]
        public double HS_Height { get; set; }

        /// <summary>
        /// Hatch strip step, filled from the style's DL_LineStep or the entity's StripeStep.
        /// </summary>
        [Browsable(false)]
        [PropName("stripstep")]
        [Description("")]
        [PropCategory("bform")]
        public double HS_Step { get; set; }

        /// <summary>
        /// The style this annotation was built from; only its ID is written to XData, and
        /// FromXDataString resolves it again by that ID.
        /// </summary>
        [Browsable(false)]
        public BoundingFormStyleClass Style { get; set; }

        /// <summary>
        /// Hidden from the grid and not written by ToXDataString, so it survives copying but is not
        /// part of the XData string.
        /// </summary>
        [Browsable(false)]
        public string BF_HatchPatternName { get; set; }

        #endregion
    }
}

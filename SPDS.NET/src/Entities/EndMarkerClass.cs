/*
 * Holds the settings of one end marker: a style, four sizes (A1, A2, B1, B2), start and end marker
 * types, an annotative flag and a user scale. These settings come from the document's default
 * style, a chosen style, a copy, or an EndMarker sent by PropConnector. The settings are written
 * to and read back from tagged xdata segments. Each segment is a two-letter tag followed by an
 * invariant-culture value, so ToXDataString and FromXDataString must keep the same tags.
 * GetEntities passes the current settings to an EndMarkerBuilder to produce drawing entities for a
 * polyline. Constructors and FromXDataString report parse failures through Correct.
 */
using Telrarex.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using AcRx = Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
    public class EndMarkerClass : BaseEntityClass, Interfaces.IAnnotative
    {
        /// <summary>
        /// Takes every value from the document's default style through Init; unlike the EndMarker
        /// constructor, an exception from Init propagates out of here.
        /// </summary>
        public EndMarkerClass() 
        {
            Init();
            Correct = true;
        }

        /// <summary>
        /// Initialize from copy
        /// </summary>
        /// <param name="copy"></param>
        public EndMarkerClass(EndMarkerClass copy):base(copy) 
        {
            // Copies each property one by one without calling Init; Style is a reference type, so
            // the copy shares the same style object as the source.
            Style = copy.Style;
            A1 = copy.A1;
            A2 = copy.A2;
            B1 = copy.B1;
            B2 = copy.B2;
            StartType = copy.StartType;
            EndType = copy.EndType;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// This constructor is called when PropConnector sends us a copy of
        /// a selected entity. We need to take this information and use it
        /// to build an SPDS entity.
        /// </summary>
        /// <param name="ent"></param>
        public EndMarkerClass(EndMarker ent)
        {
            // Any exception, including one from Init or the style lookup, is swallowed and leaves
            // Correct false, so callers must check Correct before using the object.
            try
            {
                Init();
                //
                // The next line takes the name of the style selected in PropConnector
                // and retrieves it's SPDS.NET style object. 
                //
                // All of the following settings are based on this chosen style. 
                // However, some settings, such as overall scale, can be changed
                // in the PropConnector without affecting the style settings or
                // creating a new style.
                //
                List<Styles.EndMarkerStyleClass> styles = MainClass.GetStylesByDoc().GetEndMarkerStyles();
                // string.Equals is ordinal and case-sensitive; if no style matches, the default
                // style set by Init stays in place.
                Styles.EndMarkerStyleClass style =
                    styles.FirstOrDefault(s => s.Name.Equals(ent.StyleName));

                if (style != null)
                {
                    // ChangeStyle also sets A1–B2, Anno and UserScale; the entity values below
                    // overwrite all of them except Anno, which keeps the style's value.
                    ChangeStyle(style);
                }

                // Gets and sets the overall scale from the PropConnector GUI
                UserScale = ent.OverallScale;
                //
                // Gets and sets end marker type
                //
                StartType = SupportClass.EndMarkerTypeConvert(ent.StartType);
                // Both types pass through SupportClass.EndMarkerTypeConvert, so a new
                // PropConnector type needs a mapping there.
                EndType = SupportClass.EndMarkerTypeConvert(ent.EndType);
                //
                // We can convert all of the other PropConnector GUI values to
                // SPDS-specific values.
                //
                A1 = ent.A1;
                // These overwrite the sizes that ChangeStyle copied from the style, so the style
                // only supplies defaults.
                A2 = ent.A2;
                B1 = ent.B1;
                B2 = ent.B2;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// Start and end types are always reset to Simple here, not taken from the style; the cast
        /// throws if the default style is not an EndMarkerStyleClass.
        /// </summary>
        void Init()
        {
            EntityType = EntityTypeEnum.EndMarker;
            // Set default style and attributes
            Style = (Styles.EndMarkerStyleClass)MainClass.GetStylesByDoc().GetDefaultStyle(EntityType);
            A1 = Style.A1;
            A2 = Style.A2;
            B1 = Style.B1;
            B2 = Style.B2;
            StartType = EndMarkerTypeEnum.Simple;
            EndType = EndMarkerTypeEnum.Simple;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// StartType and EndType are left unchanged; only the style reference, sizes, Anno and
        /// UserScale are replaced.
        /// </summary>
        public void ChangeStyle(Styles.EndMarkerStyleClass style)
        {
            Style = style;
            A1 = style.A1;
            A2 = style.A2;
            B1 = style.B1;
            B2 = style.B2;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// Each value is written with the invariant culture, so the decimal point is always ".";
        /// for example, A1 = 2.5 becomes "|a12.5", and the reader takes "a1" as the tag and parses
        /// "2.5" back.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder data = new StringBuilder();
            data.Append("xd");
            //
            // Very important that this number be UNIQUE; it tells 
            // AutoCAD how to recover data and convert it to our own
            // entity type when it re-loads this drawing.
            //
            data.Append(((int)XDataTypeEnum.EndMarker).ToString(CultureInfo.InvariantCulture));
            data.Append("|si");
            // The style is stored by its ID rather than by its name, and FromXDataString looks it
            // up again by that ID.
            data.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            data.Append("|st");
            data.Append(((int)StartType).ToString(CultureInfo.InvariantCulture));
            data.Append("|et");
            data.Append(((int)EndType).ToString(CultureInfo.InvariantCulture));
            data.Append("|a1");
            data.Append(A1.ToString(CultureInfo.InvariantCulture));
            data.Append("|a2");
            data.Append(A2.ToString(CultureInfo.InvariantCulture));
            data.Append("|b1");
            data.Append(B1.ToString(CultureInfo.InvariantCulture));
            data.Append("|b2");
            data.Append(B2.ToString(CultureInfo.InvariantCulture));
            data.Append("|an");
            // bool.ToString writes "True" or "False", which Convert.ToBoolean accepts when
            // reading.
            data.Append(Anno.ToString(CultureInfo.InvariantCulture));
            data.Append("|us");
            data.Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return data.ToString();
        }

        /// <summary>
        /// A new builder is created on each call with the conversion factor read at that moment.
        /// </summary>
        public void GetEntities(Autodesk.AutoCAD.DatabaseServices.Polyline pline, out List<Autodesk.AutoCAD.DatabaseServices.Entity> ents)
        {
            ents = new EndMarkerBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Tags that are missing keep their current values, unknown tags are ignored, and a
        /// repeated tag overwrites the earlier one. If a value fails to parse, the exception is
        /// caught and Correct becomes false, but fields read before the failure keep their new
        /// values.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.EndMarker;
                foreach (string str in data)
                {
                    // A segment of two characters or fewer has a tag but no value, so it is
                    // skipped.
                    if (str.Length <= 2) continue;
                    // Every tag is exactly two characters, and the value starts at this index.
                    int x = 2;
                    switch (str.Substring(0, x))
                    {
                        case "xd":
                            break;

                        case "si":
                            long id = Convert.ToInt64(str.Substring(x, str.Length - x),
                                CultureInfo.InvariantCulture);
                            // If the ID is unknown or resolves to another style type, a new empty
                            // EndMarkerStyleClass is used, so Style is never null after an "si"
                            // segment.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.EndMarker, id) as
                                Styles.EndMarkerStyleClass ?? new Styles.EndMarkerStyleClass();
                            break;

                        case "st":
                            // Casting an int to an enum does not check the value, so an undefined
                            // number is stored as it is.
                            StartType = (EndMarkerTypeEnum) Convert.ToInt32(str.Substring(x, str.Length - x),
                                CultureInfo.InvariantCulture);
                            break;

                        case "et":
                            EndType = (EndMarkerTypeEnum) Convert.ToInt32(str.Substring(x, str.Length - x),
                                CultureInfo.InvariantCulture);
                            break;

                        case "a1":
                            A1 = Convert.ToDouble(str.Substring(x, str.Length - x), CultureInfo.InvariantCulture);
                            break;

                        case "a2":
                            A2 = Convert.ToDouble(str.Substring(x, str.Length - x), CultureInfo.InvariantCulture);
                            break;

                        case "b1":
                            B1 = Convert.ToDouble(str.Substring(x, str.Length - x), CultureInfo.InvariantCulture);
                            break;

                        case "b2":
                            B2 = Convert.ToDouble(str.Substring(x, str.Length - x), CultureInfo.InvariantCulture);
                            break;

                        case "an":
                            Anno = Convert.ToBoolean(str.Substring(x, str.Length - x), CultureInfo.InvariantCulture);
                            break;

                        case "us":
                            UserScale = Convert.ToDouble(str.Substring(x, str.Length - x),
                                CultureInfo.InvariantCulture);
                            break;
                    }
                }
                // Correct is set true only when every segment parsed without an exception.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        

        #region custom_props

        /// <summary>
        /// The properties in this region are shown under the "endmarker" category; each one is also
        /// saved under its own two-letter xdata tag.
        /// </summary>
        [PropName("anno")]
        [Description("")]
        [PropCategory("endmarker")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [Browsable(true)]
        public bool Anno { get; set; }

        /// <summary>
        /// Filled from PropConnector's OverallScale, and otherwise from the style.
        /// </summary>
        [PropName("uscale")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        public double UserScale { get; set; }

        /// <summary>
        /// Defaults to Simple and is stored as its integer value under "st".
        /// </summary>
        [PropName("starttype")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        [TypeConverter(typeof(EnumTypesConverter))]
        public EndMarkerTypeEnum StartType { get; set; }

        /// <summary>
        /// Defaults to Simple and is stored as its integer value under "et".
        /// </summary>
        [PropName("endtype")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        [TypeConverter(typeof(EnumTypesConverter))]
        public EndMarkerTypeEnum EndType { get; set; }

        /// <summary>
        /// A1, A2, B1 and B2 start from the style but can be overridden by the entity or by xdata.
        /// </summary>
        [PropName("a1")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        public double A1 { get; set; }

        [PropName("a2")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        public double A2 { get; set; }

        [PropName("b1")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        public double B1 { get; set; }

        [PropName("b2")]
        [Description("")]
        [Browsable(true)]
        [PropCategory("endmarker")]
        public double B2 { get; set; }

        /// <summary>
        /// Hidden from the property list; only the style's ID is saved in xdata.
        /// </summary>
        [Browsable(false)]
        public Styles.EndMarkerStyleClass Style { get; set; }

        #endregion
    }
}

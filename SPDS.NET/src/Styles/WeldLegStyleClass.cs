/*
 * Describes the weld-leg style: the common style settings plus one length, CathLen. It moves
 * between constructor defaults, an XML element and a bar-separated tagged string. XDataString
 * writes the settings as two-letter tags with invariant-culture values, cl among them. Init reads
 * them back in any order and marks the style correct or not, and the XmlReader constructor reads
 * CathLen by the attribute name the property declares.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Style for weld legs: the length of both legs.
    /// </summary>
    public class WeldLegStyleClass : BaseStyleClass
    {
        /// <summary>
        /// A new style is unlocked, has legs 5 long, and is marked correct.
        /// </summary>
        public WeldLegStyleClass() : base(EntityTypeEnum.WeldLeg)
        {
            this.Locked = false;
            this.CathLen = 5;
            this.SetCorrectTrue();
        }

        public WeldLegStyleClass(XmlReader reader) : base(reader, EntityTypeEnum.WeldLeg)
        {
            // The name read here must match the XmlAttribute name on CathLen, so a rename has to
            // change both places.
            this.CathLen = reader.ReadDouble("CathLen");
            this.SetCorrectTrue();
        }

        /// <summary>
        /// Parses the tagged string from XDataString; tp, id, nm, ln, cm, ci, lc and us are the common
        /// tags of every style. A record of another style type leaves the style marked not correct.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                Int32 iPrefix;
                // The colour is built from two tags, cm and ci, so both are held here until a
                // method is known. The index starts at 256 when cm arrives without ci.
                ColorMethod colorMethod = ColorMethod.None;
                Int16 colorIndex = 256;

                foreach (string s in data)
                {
                    // A piece of two characters or fewer is skipped. An empty piece, or a bare
                    // "cl" with no number, leaves that setting as it was.
                    if (s.Length > 2)
                    {
                        iPrefix = 2;
                        // A tag with no case here falls through and is ignored.
                        switch (s.Substring(0, iPrefix))
                        {
                            case "tp":
                                this.StyleType = (EntityTypeEnum)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                // A record of another style type stops parsing at once. Because tp
                                // is written first, nothing else of that record has been applied.
                                if (this.StyleType != EntityTypeEnum.WeldLeg)
                                {
                                    this.SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                this.SetID(System.Convert.ToInt64(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                this.Name = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "ln":
                                this.LayerName = s.Substring(iPrefix, s.Length - iPrefix);
                                break;
                            case "lc":
                                // Stored as an integer; any non-zero value reads back as true.
                                this.Locked = System.Convert.ToBoolean(System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                colorMethod = (ColorMethod)System.Convert.ToInt32(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                colorIndex = System.Convert.ToInt16(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                this.UserScale = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                            case "cl":
                                // The length is parsed with the invariant culture, so "cl7.5"
                                // gives 7.5 in every locale.
                                this.CathLen = System.Convert.ToDouble(s.Substring(iPrefix, s.Length - iPrefix), CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                    // This runs after every piece, so once cm has been seen the colour is rebuilt
                    // from the latest cm and ci. With the written order (cm, then ci) the final
                    // rebuild uses both. Without any cm, the colour stays untouched.
                    if (colorMethod != ColorMethod.None)
                    {
                        this.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(colorMethod, colorIndex);
                    }
                }

                // Reached only when every piece parsed; a record without any tp is accepted too.
                this.SetCorrectTrue();
            }
            catch
            {
                // Any failed conversion, such as "clabc" or a ci beyond Int16, marks the style not
                // correct. Fields parsed before the failing piece keep their new values.
                this.SetCorrectFalse();
            }
        }

        /// <summary>
        /// "tp" and "id" must stay the first two fields: the style table finds a stored style by the
        /// ID in the second field.
        /// </summary>
        public override string XDataString()
        {
            // Numbers are written with the invariant culture, which is the format Init parses, so
            // a leg length of 7.5 goes out as "cl7.5|".
            var res = "tp" + ((Int32)(EntityTypeEnum.WeldLeg)).ToString(CultureInfo.InvariantCulture) + "|";
            res += "id" + this.ID.ToString(CultureInfo.InvariantCulture) + "|";
            res += "nm" + this.Name + "|";
            res += "ln" + this.LayerName + "|";
            res += "cm" + ((Int32)this.Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + "|";
            res += "ci" + this.Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + "|";
            res += "lc" + (Convert.ToInt32(this.Locked)).ToString(CultureInfo.InvariantCulture) + "|";
            // After tp and id, the field order does not matter to Init, which matches by tag.
            res += "cl" + this.CathLen.ToString(CultureInfo.InvariantCulture) + "|";
            res += "us" + this.UserScale.ToString(CultureInfo.InvariantCulture) + "|";
            return res;
        }

        #region Свойства

        /// <summary>
        /// Tagged "cl" in the string form; default 5.
        /// </summary>
        [StylePropName("cathlen")]
        [Description("")]
        [StylePropCategory("global")]
        [XmlAttribute("CathLen")]
        public double CathLen { get; set; }

        #endregion
    }
}

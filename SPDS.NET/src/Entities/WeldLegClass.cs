/*
 * Holds a weld leg's style, leg length CathLen and scale, and converts them to and from a
 * pipe-delimited string with two-letter keys stored in extended data. A new object starts from the
 * document's default weld leg style. It can also be copied, built from a Telrarex weld leg, or
 * switched to another style. Correct records whether building or parsing succeeded. Drawing is
 * handed to WeldLegBuilder.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    public class WeldLegClass : BaseEntityClass
    {
        public WeldLegClass()
        {
            init();
            Correct = true;
        }
        /// <summary>
        /// Only style, length and scale are copied here; other fields are left to the base copy
        /// constructor.
        /// </summary>
        public WeldLegClass(WeldLegClass copy) : base(copy)
        {
            Style = copy.Style;
            CathLen = copy.CathLen;
            UserScale = copy.UserScale;
        }
        /// <summary>
        /// Builds the settings from a Telrarex weld leg; if no style has that name, the default
        /// style from init stays.
        /// </summary>
        public WeldLegClass(Telrarex.Entities.WeldLeg ent)
        {
            try
            {
                init();
                List<WeldLegStyleClass> styles = MainClass.GetStylesByDoc().GetWeldLegStyles();
                WeldLegStyleClass style = styles.FirstOrDefault(s => s.Name.Equals(ent.StyleName));
                if (style != null)
                    ChangeStyle(style);
                // The Telrarex leg length overrides the style's length even when a style matched.
                CathLen = ent.LegLength;
                Correct = true;
            }
            catch
            {
                // Any exception marks the object as not correct instead of propagating.
                Correct = false;
            }
        }
        private void init()
        {
            EntityType = EntityTypeEnum.WeldLeg;
            Style = (WeldLegStyleClass)(MainClass.GetStylesByDoc().GetDefaultStyle(EntityType));
            // Objects created here are written as version 2.
            Version = 2;
            CathLen = Style.CathLen;
            UserScale = Style.UserScale;
        }

        /// <summary>
        /// Switching style also resets length and scale to the style's values, dropping any custom
        /// ones.
        /// </summary>
        public void ChangeStyle(WeldLegStyleClass style)
        {
            Style = style;
            CathLen = Style.CathLen;
            UserScale = Style.UserScale;
        }
        [PropName("catlen")]
        [Description("")]
        [PropCategory("weldleg")]
        [Browsable(true)]
        public double CathLen { get; set; }
        [PropName("uscale")]
        [Description("")]
        [PropCategory("weldleg")]
        [Browsable(true)]
        public double UserScale { get; set; }

        [Browsable(false)]
        public WeldLegStyleClass Style { get; set; }

        /// <summary>
        /// Produces a string of the form xd&lt;type&gt;|vr&lt;version&gt;|si&lt;style
        /// id&gt;|cl&lt;length&gt;|us&lt;scale&gt;. Invariant culture keeps the decimal point
        /// fixed, so a CathLen of 2.5 is always written as cl2.5.
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            var sb = new StringBuilder();
            sb.Append("xd");
            sb.Append(((int)EntityTypeEnum.WeldLeg).ToString(CultureInfo.InvariantCulture));
            sb.Append("|vr");
            sb.Append(Version.ToString(CultureInfo.InvariantCulture));
            sb.Append("|si");
            sb.Append(Style.ID.ToString(CultureInfo.InvariantCulture));
            sb.Append("|cl");
            sb.Append(CathLen.ToString(CultureInfo.InvariantCulture));
            sb.Append("|us");
            sb.Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new WeldLegBuilder(this).GetEntities(pline);
        }

        /// <summary>
        /// Each part is recognised by its first two letters, so the order of parts does not matter,
        /// and unknown keys are ignored.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.WeldLeg;
                // Version stays 1 when the data has no vr part.
                Version = 1;
                foreach (string part in data)
                {
                    // Parts of two characters or fewer carry no value and are skipped.
                    if (part.Length <= 2) continue;
                    int pos = 2;
                    switch (part.Substring(0, pos))
                    {
                        case "xd":
                            continue;
                        case "si":
                            long sid = Convert.ToInt64(part.Substring(pos, part.Length - pos), CultureInfo.InvariantCulture);
                            // A style id not found in the document falls back to a new
                            // WeldLegStyleClass rather than null.
                            Style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.WeldLeg, sid) as WeldLegStyleClass ?? new WeldLegStyleClass();
                            continue;
                        case "vr":
                            Version = Convert.ToInt32(part.Substring(pos, part.Length - pos), CultureInfo.InvariantCulture);
                            continue;
                        case "cl":
                            CathLen = Convert.ToDouble(part.Substring(pos, part.Length - pos), CultureInfo.InvariantCulture);
                            continue;
                        case "us":
                            UserScale = Convert.ToDouble(part.Substring(pos, part.Length - pos), CultureInfo.InvariantCulture);
                            continue;
                    }
                }
                Correct = true;
            }
            catch
            {
                // A bad number stops parsing: fields read before it keep their values, and Correct
                // becomes false.
                Correct = false;
            }
        }
    }
}

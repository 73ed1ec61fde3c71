/*
 * Defines the basic-notes style, which has only the shared base settings. XDataString writes type,
 * ID, name, layer, lock flag and color as "|"-terminated key-value items. Init reads those same
 * keys back and sets Correct to show whether the data was for this style type and parsed without
 * error. Both constructors mark the style correct straight away.
 */
using System;
using System.Globalization;
using System.Xml;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET.Styles
{
    public class BasicInscriptionStyleClass : BaseStyleClass
    {
        public BasicInscriptionStyleClass()
            : base(EntityTypeEnum.BasicNotes)
        {
            SetCorrectTrue();
        }

        public BasicInscriptionStyleClass(XmlReader reader)
            : base (reader, EntityTypeEnum.BasicNotes)
        {
            SetCorrectTrue();
        }

        /// <summary>
        /// Each item is a two-letter key followed by its value, such as "nm" + name. Unknown keys
        /// are ignored, and so is "us", which this class does not read.
        /// </summary>
        public override void Init(string[] data)
        {
            try
            {
                var lengthName = 2;
                ColorMethod cmethod = ColorMethod.None;
                short cindex = 256;
                foreach (var item in data)
                {
                    // Items of two characters or fewer carry no value and are skipped. For
                    // example, an empty name is written as "nm", so Name keeps its old value.
                    if (item.Length > 2)
                    {
                        lengthName = 2;

                        switch (item.Substring(0, lengthName))
                        {
                            case "tp":
                                StyleType = (EntityTypeEnum)Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                // If the data belongs to another style type, parsing stops with
                                // Correct false. Any fields set by earlier items stay changed.
                                if (StyleType != EntityTypeEnum.BasicNotes)
                                {
                                    SetCorrectFalse();
                                    return;
                                }
                                break;
                            case "id":
                                SetID(Convert.ToInt64(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture));
                                break;
                            case "nm":
                                Name = item.Substring(lengthName, item.Length - lengthName);
                                break;
                            case "ln":
                                LayerName = item.Substring(lengthName, item.Length - lengthName);
                                break;
                            case "lc":
                                Locked = Convert.ToBoolean(Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture));
                                break;
                            case "cm":
                                cmethod = (ColorMethod)Convert.ToInt32(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                            case "ci":
                                cindex = Convert.ToInt16(item.Substring(lengthName, item.Length - lengthName), CultureInfo.InvariantCulture);
                                break;
                        }
                    }

                    // Color is rebuilt after every item once a method has been seen, so "cm" and
                    // "ci" can come in either order. If "cm" never appears, Color is left as it
                    // was and "ci" has no effect.
                    if (cmethod != ColorMethod.None)
                    {
                        Color = Color.FromColorIndex(cmethod, cindex);
                    }
                }

                SetCorrectTrue();
            }
            catch
            {
                // Any parse failure, such as "id" followed by a non-number, lands here. Fields set
                // before the failure keep their new values.
                SetCorrectFalse();
            }
        }

        public override string XDataString()
        {
            // With ID 3, name "A", layer "L", unlocked, ByLayer color:
            // "tp<type>|id3|nmA|lnL|lc0|cm<method>|ci256|".
            var str = @"tp" + ((int)EntityTypeEnum.BasicNotes).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "id" + ID.ToString(CultureInfo.InvariantCulture) + @"|";
            str += "nm" + Name + @"|";
            str += "ln" + LayerName + @"|";
            str += "lc" + Convert.ToInt32(Locked).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "cm" + ((int)Color.ColorMethod).ToString(CultureInfo.InvariantCulture) + @"|";
            str += "ci" + Color.ColorIndex.ToString(CultureInfo.InvariantCulture) + @"|";
            return str;
        }
    }
}

/*
 * A radial axis of a polar grid: an axis line with an Id, an Angle and a Step. When the grid is
 * built, Step is read as degrees from the previous axis. The data is stored as text in XData as
 * tagged tokens, and the base axis data is nested inside one token.
 */
using SPDS.NET.Styles;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace SPDS.NET.Entities
{
    class AxisPolarGridLine : AxisLineClass
    {
        /// <summary>
        /// создание по умолчанию
        /// </summary>
        public AxisPolarGridLine(int id)
        {
            Id = id;
        }

        /// <summary>
        /// создание копии
        /// </summary>
        public AxisPolarGridLine(AxisPolarGridLine copy)
            : base(copy)
        {
            Id = copy.Id;
            Text1.Prefix = copy.Text1.Prefix;
            Text1.Name = copy.Text1.Name;
            Text1.Suffix = copy.Text1.Suffix;
            Angle = copy.Angle;
            Step = copy.Step;
        }

        /// <summary>
        /// создание линии
        /// </summary>
        public AxisPolarGridLine(int id, string prefix, string name, string suffix, float angle, float step)
        {
            Id = id;
            Text1.Prefix = prefix;
            Text1.Name = name;
            Text1.Suffix = suffix;
            Angle = angle;
            Step = step;
        }

        /// <summary>
		/// преобразует xData в строку
		/// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder builder = new StringBuilder();
            // Each token is a three-letter tag, its value and "!"; for example Id 2, Angle 15.5
            // and Step 30 give "aid2!ofs15.5!stp30!bsl" followed by the base data. The invariant
            // culture keeps "." as the decimal mark in every locale.
            builder.Append("aid" + Id.ToString(CultureInfo.InvariantCulture) + "!");
            builder.Append("ofs" + Angle.ToString(CultureInfo.InvariantCulture) + "!");
            builder.Append("stp" + Step.ToString(CultureInfo.InvariantCulture) + "!");
            builder.Append("bsl");
            // The base data uses "~" as its delimiter, and FromXDataString splits on "~" when
            // reading it back.
            builder.Append(base.ToXDataString("~"));
            return builder.ToString();
        }

        /// <summary>
        /// Чтение xData
        /// </summary>
        /// <param name="data">строка из xData</param>
        public override void FromXDataString(string[] data)
        {
            int m;
            foreach (string s in data)
            {
                // Tokens of three characters or fewer carry no value and are skipped, and unknown
                // tags fall to default and are ignored.
                if (s.Length > 3)
                {
                    m = 3;
                    switch (s.Substring(0, m))
                    {
                        case "aid":
                            // A value that is not a valid number makes Convert throw
                            // FormatException.
                            Id = Convert.ToInt32(s.Substring(m, s.Length - m), CultureInfo.InvariantCulture);
                            break;

                        case "ofs":
                            // The Angle value is stored under the tag "ofs".
                            Angle = Convert.ToSingle(s.Substring(m, s.Length - m), CultureInfo.InvariantCulture);
                            break;

                        case "stp":
                            Step = Convert.ToSingle(s.Substring(m, s.Length - m), CultureInfo.InvariantCulture);
                            break;

                        case "bsl":
                            base.FromXDataString((s.Substring(m, s.Length - m).Split('~')));
                            break;

                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// ИД линии
        /// </summary>
        [Browsable(false)]
        public int Id { get; set; }

        /// <summary>
        /// смещение первой линии сетки
        /// </summary>
        [Browsable(false)]
        public float Angle { get; set; }

        /// <summary>
        /// шаг между линиями сетки
        /// </summary>
        [Browsable(false)]
        public float Step { get; set; }

        /// <summary>
        /// вывод информации в строку
        /// </summary>
        public override string ToString()
        {
            // This display string formats Angle and Step with the current culture, unlike the
            // XData text.
            return Text1.Prefix + Text1.Name + Text1.Suffix + " [" + Angle.ToString() + " | " + Step.ToString() + "]";
        }
    }
}

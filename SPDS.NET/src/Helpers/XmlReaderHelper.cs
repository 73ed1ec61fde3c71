/*
 * Extension methods that read typed values from XmlReader attributes, or from element content for
 * enums. Numbers are parsed with the invariant culture. A missing attribute (GetAttribute gives
 * null) or an unparsable value throws InvalidDataException naming the attribute. The overloads
 * that take a default value return it instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SPDS.NET.Helpers
{
    internal static class XmlReaderHelper
    {
        public static double ReadDouble(this XmlReader reader, string name)
        {
            // NumberStyles.Float allows surrounding whitespace, a sign, a decimal point and an
            // exponent, so "1.5e3" reads as 1500; thousands separators are rejected.
            if (!Double.TryParse(reader.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            return d;
        }

        public static float ReadFloat(this XmlReader reader, string name)
        {
            if (!float.TryParse(reader.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out float d))
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            return d;
        }

        public static int ReadInt(this XmlReader reader, string name)
        {
            // NumberStyles.Number accepts thousands separators with the invariant culture, so
            // "1,000" reads as 1000.
            if (!Int32.TryParse(reader.GetAttribute(name), NumberStyles.Number, CultureInfo.InvariantCulture, out int d))
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            return d;
        }

        public static int ReadInt(this XmlReader reader, string name, int defvalue)
        {
            if (!Int32.TryParse(reader.GetAttribute(name), NumberStyles.Number, CultureInfo.InvariantCulture, out int d))
                return defvalue;
            return d;
        }

        public static long ReadLong(this XmlReader reader, string name)
        {
            if (!long.TryParse(reader.GetAttribute(name), NumberStyles.Number, CultureInfo.InvariantCulture, out long d))
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            return d;
        }

        public static short ReadShort(this XmlReader reader, string name)
        {
            if (!short.TryParse(reader.GetAttribute(name), NumberStyles.Number, CultureInfo.InvariantCulture, out short d))
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            return d;
        }

        public static short ReadShort(this XmlReader reader, string name, short defvalue)
        {
            if (!short.TryParse(reader.GetAttribute(name), NumberStyles.Number, CultureInfo.InvariantCulture, out short d))
                return defvalue;
            return d;
        }

        public static bool ReadBool(this XmlReader reader, string name)
        {
            // bool.TryParse accepts "true" or "false" in any letter case.
            if (!bool.TryParse(reader.GetAttribute(name), out bool b))
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            return b;
        }

        public static T ReadEnum<T>(this XmlReader reader, string name)
        {
            string str = reader.GetAttribute(name);
            if (String.IsNullOrEmpty(str))
                throw new InvalidDataException("Invalid xml value of attribute " + name);

            try
            {
                // Enum.Parse here is case-sensitive and also accepts numeric text; every parse
                // error is rethrown as InvalidDataException.
                return (T)Enum.Parse(typeof(T), str);
            }
            catch (Exception)
            {
                throw new InvalidDataException("Invalid xml value of attribute " + name);
            }
        }

        public static T ReadElementContentAsEnum<T>(this XmlReader reader)
        {
            // Reading the content advances the reader past the element.
            string str = reader.ReadElementContentAsString();
            if (String.IsNullOrEmpty(str))
                throw new InvalidDataException("Invalid xml value of content " + reader.Name);

            try
            {
                return (T)Enum.Parse(typeof(T), str);
            }
            catch (Exception)
            {
                throw new InvalidDataException("Invalid xml value of content " + reader.Name);
            }
        }

        public static string ReadText(this XmlReader reader, string name)
        {
            // Returns null when the attribute is absent; no validation is done.
            return reader.GetAttribute(name);
        }

    }
}

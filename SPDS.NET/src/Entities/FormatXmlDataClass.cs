/*
 * Keeps the user's format list in one XML file. Write serializes the whole collection with
 * XmlSerializer and replaces any existing file. Read returns null when the file is absent.
 * Otherwise it streams through the file and builds a FormatClass from each element named Item,
 * compared case-insensitively, that has attributes. An invalid Item makes that constructor throw,
 * so one bad entry fails the whole read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Entities;

namespace SPDS.NET.Entities
{
    internal static class FormatXmlDataClass
    {
        public static void Write(FormatCollectionClass data)
        {
            var serializer = new XmlSerializer(typeof(FormatCollectionClass));
            using var writer = new FileStream(ConstantClass.FilePathsClass.FormatUser, FileMode.Create);
            serializer.Serialize(writer, data);
        }

        public static FormatCollectionClass Read()
        {
            if (!File.Exists(ConstantClass.FilePathsClass.FormatUser))
            {
                return null;
            }

            // DTDs are refused, entity expansion is capped at zero characters, and documents over
            // 512000 characters are rejected.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                ValidationType = ValidationType.None,
                IgnoreComments = true,
                MaxCharactersInDocument = 512000L,
                MaxCharactersFromEntities = 0L,
                CloseInput = true
            };
            using var reader = XmlReader.Create(new FileStream(ConstantClass.FilePathsClass.FormatUser, FileMode.Open, FileAccess.Read), settings);
            var result = new FormatCollectionClass();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && string.Equals(reader.Name, "Item", StringComparison.OrdinalIgnoreCase) && reader.HasAttributes)
                {
                    result.Formats.Add(new FormatClass(reader));
                }
            }

            return result;
        }
    }
}

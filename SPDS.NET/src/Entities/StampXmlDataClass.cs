/*
 * Saves and loads the user stamp collection at ConstantClass.FilePathsClass.StampsUser. Write
 * serializes it with XmlSerializer, while Read parses the file with a restricted XmlReader and
 * builds each entry through the StampClass reader constructor.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Entities
{
    internal class StampXmlDataClass
    {
        public static void Write(StampCollectionClass data)
        {
            var serializer = new XmlSerializer(typeof(StampCollectionClass));
            // FileMode.Create replaces any existing file, so the collection fully overwrites
            // earlier contents.
            using (var sw = new FileStream(ConstantClass.FilePathsClass.StampsUser, FileMode.Create))
            {
                serializer.Serialize(sw, data);
            }
        }

        public static StampCollectionClass Read()
        {
            // A missing file returns null, which differs from an empty collection returned for a
            // file without stamps.
            if (!File.Exists(ConstantClass.FilePathsClass.StampsUser)) return null;

            // DTDs are rejected and input is capped at 1,024,000 characters, with 256 characters
            // from entities.
            var settings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Prohibit, // most important
                ValidationType = ValidationType.None,
                IgnoreComments = true,
                MaxCharactersInDocument = 1024000,
                MaxCharactersFromEntities = 256,
                CloseInput = true
            };

            using (var file = new FileStream(ConstantClass.FilePathsClass.StampsUser, FileMode.Open, FileAccess.Read))
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                var collection = new StampCollectionClass();

                while (reader.Read())
                {
                    // Only elements named Stamp, compared case-insensitively as a whole name, that
                    // have attributes become entries, so the Stamps container is skipped.
                    if (reader.NodeType == XmlNodeType.Element &&
                        string.Equals(reader.Name, "Stamp", System.StringComparison.OrdinalIgnoreCase) &&
                        reader.HasAttributes)
                    {
                        collection.Stamps.Add(new StampClass(reader));
                    }
                }
                return collection;
            }
        }
    }
}

/*
 * Holds stamp records and their list for XML storage. StampClass can be filled by XmlSerializer
 * through its attributes or by hand from an XmlReader positioned on a Stamp element. The
 * hand-written path reads the three integer attributes, then takes Category, Name and File child
 * elements until the closing Stamp tag. StampCollectionClass serializes its list as a Stamps
 * element with Stamp items.
 */
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class StampClass
    {
        /// <summary>
        /// -1 marks Id, Sidetype and Sidepoint as unset.
        /// </summary>
        public StampClass()
        {
            Id = -1;
            Sidetype = -1;
            Sidepoint = -1;
        }

        /// <summary>
        /// The reader must be on the Stamp element itself so the attributes can be read. Element
        /// names compare case-insensitively, and unknown child elements are ignored.
        /// </summary>
        public StampClass(XmlReader reader)
        {
            Id = XmlReaderHelper.ReadInt(reader, "Id");
            Sidetype = XmlReaderHelper.ReadInt(reader, "Sidetype");
            Sidepoint = XmlReaderHelper.ReadInt(reader, "Sidepoint");

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement &&
                    string.Compare(reader.Name, "Stamp", System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Stops at the closing Stamp tag, leaving the reader there for the caller's
                    // loop to continue.
                    break;
                }

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                    {
                        if (string.Compare(reader.Name, "Category", System.StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            Category = reader.ReadElementContentAsString();
                        }
                        else if (string.Compare(reader.Name, "Name", System.StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            Name = reader.ReadElementContentAsString();
                        }
                        else if (string.Compare(reader.Name, "File", System.StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            File = reader.ReadElementContentAsString();
                        }

                        break;
                    }
                }
            }
        }

        // Id штампов берутся из файла штампов
        [XmlAttribute("Id")]
        public int Id { get; set; }

        // Sidetype.Even - слева, Sidetype.Odd - справа
        [XmlAttribute("Sidetype")]
        public int Sidetype { get; set; }

        // Sidepoint.Impost - на импосте, Sidepoint.Panel - на полотне
        [XmlAttribute("Sidepoint")]
        public int Sidepoint { get; set; }

        public string Category { get; set; }

        public string Name { get; set; }

        public string File { get; set; }
    }

    public class StampCollectionClass
    {
        public StampCollectionClass()
        {
            // The list starts empty, so Stamps is never null after default construction.
            Stamps = new System.Collections.Generic.List<StampClass>();
        }

        [XmlArray("Stamps")]
        [XmlArrayItem("Stamp")]
        public System.Collections.Generic.List<StampClass> Stamps { get; set; }
    }
}

/*
 * XmlSerializer root: a Formats array of Item elements, each a FormatClass, starting empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SPDS.NET.Entities
{
    public class FormatCollectionClass
    {
        public FormatCollectionClass()
        {
            Formats = [];
        }

        [XmlArray("Formats")]
        [XmlArrayItem("Item")]
        public List<FormatClass> Formats { get; set; }
    }
}

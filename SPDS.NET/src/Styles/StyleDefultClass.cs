/*
 * Pairs a style type with a style ID. The pair can be built directly, read from an XmlReader,
 * serialized as two XML attributes, or shallow-cloned.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Helpers;

namespace SPDS.NET.Styles
{
    public sealed class StyleDefultClass : ICloneable
    {
        public StyleDefultClass()
        {
        }

        public StyleDefultClass(EntityTypeEnum type, long id)
        {
            StyleType = type;
            ID = id;
        }

        /// <summary>
        /// The stream is expected to hold "ID" and "StyleType" values. StyleType is read by enum
        /// name, not by number.
        /// </summary>
        public StyleDefultClass(XmlReader reader)
        {
            ID = reader.ReadLong("ID");
            StyleType = reader.ReadEnum<EntityTypeEnum>("StyleType");
        }

        [XmlAttribute("StyleType")]
        public EntityTypeEnum StyleType { get; set; }

        [XmlAttribute("ID")]
        public long ID { get; set; }

        public override string ToString()
        {
            return StyleType + " [" + ID + "]";
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}

using System;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Tables 
{
    /// <summary>
    /// Категории штампов
    /// </summary>
    public class TableCategoryClass
    {
        /// <summary>
        /// Идентификатор категории
        /// </summary>
        [XmlAttribute("Id")]
        public Guid Id { get; set; }
        /// <summary>
        /// Название категории
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }
        public TableCategoryClass()
        {
            // Each new category gets a unique Id up front, so categories stay distinguishable even
            // when names repeat.
            Id = Guid.NewGuid();
        }
        /// <summary>
        /// Десериализация
        /// </summary>
        /// <param name="reader"></param>
        public TableCategoryClass(XmlReader reader)
        {
            // Guid.Parse throws if the Id attribute is absent or malformed, so every serialized
            // category must carry a valid Id; unlike the parameterless constructor, no fresh Guid
            // is generated.
            Id = Guid.Parse(reader.GetAttribute("Id"));
            Name = reader.GetAttribute("Name");
        }
    }

}

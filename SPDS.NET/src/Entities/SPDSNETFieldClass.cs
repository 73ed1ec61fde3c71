/*
 * Holds named fields, each with a code and a value, and saves them to or loads them from the XML
 * file at FieldsUser. FieldXmlDataClass serializes a FieldCollectionClass whose fields are written
 * as Item elements with their values stored as attributes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SPDS.NET.Entities {

    public class FieldClass {
        public FieldClass() {
        }

        public FieldClass(String _name, String _code, String _value) {
            Name = _name;
            Code=_code;
            Value = _value;
        }
        /// <summary>
        /// ToString is called on each argument, so a null argument throws NullReferenceException.
        /// </summary>
        public FieldClass(Object _name, Object _code, Object _value) {
            Name = _name.ToString();
            Code = _code.ToString();
            Value = _value.ToString();
        }

        /// <summary>
        /// Neither constructor sets ID, so it stays 0 unless assigned.
        /// </summary>
        [XmlAttribute("ID")]
        public int ID { get; set; }

        [XmlAttribute("Name")]
        public String Name { get; set; }

        [XmlAttribute("Value")]
        public String Value { get; set; }

        [XmlAttribute("Code")]
        public String Code { get; set; }

    }

    public class FieldCollectionClass {
        /// <summary>
        /// Starts with an empty list, so a new collection serializes as an empty Fields element.
        /// </summary>
        public FieldCollectionClass() {
            Fields = new List<FieldClass>();
        }

        /// <summary>
        /// Serialized as a Fields element with one Item element per field.
        /// </summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Item")]
        public List<FieldClass> Fields { get; set; }

    }

    public class FieldXmlDataClass {
        /// <summary>
        /// FileMode.Create replaces any existing file with the new content.
        /// </summary>
        public static void Write(FieldCollectionClass _data) {
            XmlSerializer serializer = new XmlSerializer(typeof(FieldCollectionClass));
            FileStream stream = new FileStream(ConstantClass.FilePathsClass.FieldsUser, FileMode.Create);
            serializer.Serialize(stream, _data);
            stream.Close();
        }
        /// <summary>
        /// Returns null when the file does not exist; otherwise it returns the collection
        /// deserialized from the file.
        /// </summary>
        public static FieldCollectionClass Read() {
            if (!File.Exists(ConstantClass.FilePathsClass.FieldsUser)) {
                return null;
            }

            FieldCollectionClass firmInfo = new FieldCollectionClass();
            XmlSerializer serializer = new XmlSerializer(typeof(FieldCollectionClass));
            FileStream stream = new FileStream(ConstantClass.FilePathsClass.FieldsUser, FileMode.Open);
            firmInfo = (FieldCollectionClass)serializer.Deserialize(stream);
            stream.Close();
            return firmInfo;
        }
    }
}

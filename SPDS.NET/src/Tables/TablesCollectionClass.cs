/*
 * Models table templates, their columns and object filters, grouped into categories, and moves
 * them between an XML file and memory. Writing hands the collection to XmlSerializer, which
 * follows the Xml attributes on the properties. Reading walks the file with one XmlReader, where
 * each class's reader constructor pulls its own attributes and TableClass also consumes its child
 * Property and ObjectData elements up to its closing Table tag. Both collection constructors leave
 * at least one category named by the language object's Templates text, and a failed read prints
 * the load-styles error and returns a default collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Tables
{
    public sealed class TablesCollectionClass
    {
        /// <summary>
        /// XmlSerializer requires this parameterless constructor; it also seeds one category with a
        /// fresh Guid so a new collection is never without one.
        /// </summary>
        public TablesCollectionClass()
        {
            Tables = new List<TableClass>();
            Categories = new List<TableCategoryClass>
            {
                new TableCategoryClass
                {
                    Id = Guid.NewGuid(),
                    Name = MainClass.lang.Common.Templates
                }
            };
        }

        /// <summary>
        /// Scans the document to its end; any failure in the nested readers propagates to the
        /// caller.
        /// </summary>
        public TablesCollectionClass(XmlReader reader)
        {
            Tables = new List<TableClass>();
            Categories = new List<TableCategoryClass>();

            //вычитываем все шаблоны таблиц и разделы в списки экземпляров классов
            while (reader.Read())
            {
                // Element names match case-insensitively but in full, so the Tables and Categories
                // wrappers are passed over and only their Table and Category items with attributes
                // are read.
                if (reader.NodeType == XmlNodeType.Element && 
                    string.Equals(reader.Name,
                        "Table",
                        StringComparison.OrdinalIgnoreCase) &&
                    reader.HasAttributes)
                {
                    // TableClass advances this same reader to the table's end tag, so the loop
                    // resumes after the table's children.
                    var table = new TableClass(reader);
                    Tables.Add(table);


                }
                else if (reader.NodeType == XmlNodeType.Element && 
                         string.Equals(reader.Name,
                            "Category",
                            StringComparison.OrdinalIgnoreCase) && 
                         reader.HasAttributes)
                {
                    var cate = new TableCategoryClass(reader);
                    Categories.Add(cate);
                }
            }

            //если разделов нет
            if (Categories.Count == 0)
            {
                Categories.Add(new TableCategoryClass
                {
                    Id = Guid.NewGuid(), 
                    Name = MainClass.lang.Common.Templates
                });

            }
        }

       

        /// <summary>
        /// XmlSerializer writes a Categories wrapper of Category elements, the names the reader
        /// constructor looks for.
        /// </summary>
        [XmlArray("Categories")]
        [XmlArrayItem("Category")]
        public List<TableCategoryClass> Categories { get; set; }


         [XmlArray("Tables")]
        [XmlArrayItem("Table")]
        public List<TableClass> Tables { get; set; }




    }

    public class TableClass
    {
        public TableClass()
        {
            TableId = Guid.NewGuid();
            Properties = new List<PropertyDataClass>();
            Objects = new List<ObjectDataClass>();
        }

        public TableClass(XmlReader reader)
        {
            // TableId and CategoryId must be present and valid, since Guid.Parse throws on null or
            // malformed text; Read catches that as a load failure.
            TableId = Guid.Parse(reader.GetAttribute(nameof(TableId)));
            Name = reader.GetAttribute(nameof(Name));
            TemplateName = reader.GetAttribute(nameof(TemplateName));
            CategoryId = Guid.Parse(reader.GetAttribute(nameof(CategoryId)));

            // A missing or empty Numbering attribute yields false without calling the helper.
            Numbering = !string.IsNullOrEmpty(reader.GetAttribute(nameof(Numbering))) &&
                      XmlReaderHelper.ReadBool(reader, nameof(Numbering));

            // Without a HeaderAlignment attribute the header defaults to Center.
            HeaderAlignment = !string.IsNullOrEmpty(reader.GetAttribute(nameof(HeaderAlignment))) ?
                XmlReaderHelper.ReadEnum<HorizontalAlignment>(reader, nameof(HeaderAlignment)) :
                HorizontalAlignment.Center;


            Properties = new List<PropertyDataClass>();
            Objects = new List<ObjectDataClass>();

            // Reads until the first EndElement named Table, compared case-insensitively, or end of
            // input; matching Property and ObjectData elements inside the Properties and Objects
            // wrappers are picked up on the way.
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement ||
                                     !string.Equals(reader.Name,
                                         "Table",
                                         StringComparison.OrdinalIgnoreCase)))
            {
                if (reader.NodeType == XmlNodeType.Element && 
                    string.Equals(reader.Name,
                        "Property",
                        StringComparison.OrdinalIgnoreCase)  
                        && reader.HasAttributes)
                {
                    PropertyDataClass table = new PropertyDataClass(reader);
                    Properties.Add(table);
                }

                if (reader.NodeType == XmlNodeType.Element && 
                    string.Equals(reader.Name,
                        "ObjectData",
                        StringComparison.OrdinalIgnoreCase)  
                    && reader.HasAttributes)
                {
                    ObjectDataClass table = new ObjectDataClass(reader);
                    Objects.Add(table);
                }
            }
        }


        /// <summary>
        /// Each attribute name equals the one the reader constructor asks for through nameof, so a
        /// written table reads back field for field.
        /// </summary>
        [XmlAttribute("TableId")]
        public Guid TableId { get; set; }


        [XmlAttribute("TemplateName")]
        public string TemplateName { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }


        /// <summary>
        /// XmlSerializer stores the enum member name, e.g. Center.
        /// </summary>
        [XmlAttribute("HeaderAlignment")]
        public HorizontalAlignment HeaderAlignment { get; set; }

        [XmlAttribute("Numbering")]
        public bool Numbering { get; set; }

        [XmlAttribute("CategoryId")]
        public Guid CategoryId { get; set; }

        /// <summary>
        /// Written as Properties/Property and Objects/ObjectData elements, the names the reader
        /// loop checks.
        /// </summary>
        [XmlArray("Properties")]
        [XmlArrayItem("Property")]
        public List<PropertyDataClass> Properties { get; set; }

        [XmlArray("Objects")]
        [XmlArrayItem("ObjectData")]
        public List<ObjectDataClass> Objects { get; set; }
    }

    /// <summary>
    /// Класс свойств для столбца таблицы
    /// </summary>
    public class PropertyDataClass
    {


        /// <summary>
        /// Empty strings rather than null keep the text attributes in the output, since
        /// XmlSerializer omits null attribute values.
        /// </summary>
        public PropertyDataClass()
        { 
            Header = "";
            ObjectID = -1;
            PropertyID = -1;
            Precision = "";
            Width = 0;
            Sort = "";
        }

        public PropertyDataClass(XmlReader reader)
        {
            Header = XmlReaderHelper.ReadText(reader, nameof(Header));
            // The XML names are ObjectId and PropertyId, while the properties end in ID, so
            // literals are used instead of nameof.
            ObjectID = XmlReaderHelper.ReadInt(reader, "ObjectId");
            PropertyID = XmlReaderHelper.ReadInt(reader, "PropertyId");
            Precision = XmlReaderHelper.ReadText(reader, nameof(Precision));
            Width = XmlReaderHelper.ReadDouble(reader, nameof(Width));
            Sort = XmlReaderHelper.ReadText(reader, nameof(Sort));
        }


        [XmlAttribute("Header")]
        public string Header { get; set; }

        [XmlAttribute("ObjectId")]
        public int ObjectID { get; set; }

        [XmlAttribute("PropertyId")]
        public int PropertyID { get; set; }

        [XmlAttribute("Precision")]
        public string Precision { get; set; }


        [XmlAttribute("Width")]
        public double Width { get; set; }


        [XmlAttribute("Sort")]
        public string Sort { get; set; }
    }

    public class ObjectDataClass
    {
        /// <summary>
        /// Left empty for XmlSerializer, which needs a parameterless constructor; all properties
        /// keep their defaults.
        /// </summary>
        public ObjectDataClass()
        {
           
        }

        public ObjectDataClass(XmlReader reader)
        {
            ObjectID = XmlReaderHelper.ReadInt(reader, "ObjectId");
            SelectionType = XmlReaderHelper.ReadEnum<SelectionEnum>(reader, nameof(SelectionType));
            FilterProperty = XmlReaderHelper.ReadEnum<FilterPropertyEnum>(reader, nameof(FilterProperty));
            FilterOperator = XmlReaderHelper.ReadEnum<FilterOperatorEnum>(reader, nameof(FilterOperator));
        }

        [XmlAttribute("ObjectId")]
        public int ObjectID { get; set; }

        [XmlAttribute("SelectionType")]
        public SelectionEnum SelectionType { get; set; }

        [XmlAttribute("FilterProperty")]
        public FilterPropertyEnum FilterProperty { get; set; }

        [XmlAttribute("FilterOperator")]
        public FilterOperatorEnum FilterOperator { get; set; }
    }

    /// <summary>
    /// Saves and loads the collection at the user tables path: Write replaces the file with the
    /// serialized collection, and Read turns a missing file or any exception into a default
    /// collection.
    /// </summary>
    internal static class TableXmlDataClass
    {
        /// <summary>
        /// Записать на диск коллекцию шаблонов таблиц
        /// </summary>
        /// <param name="collections">Объект класса TablesCollectionClass</param>
        public static void Write(TablesCollectionClass collections)
        {
            // если файл шаблонов таблиц есть, очищаем его, чтобы записать заново

            if (File.Exists(ConstantClass.FilePathsClass.TablesUser)) File.WriteAllText(ConstantClass.FilePathsClass.TablesUser, "");

            // создаем экземпляр класса сериализации объекта в файл
            var serializer = new XmlSerializer(typeof(TablesCollectionClass), new[] { typeof(PropertyDataClass), typeof(ObjectDataClass)});

            //записываем
            using (var fs = new FileStream(ConstantClass.FilePathsClass.TablesUser, FileMode.Create))
            {
                // FileMode.Create truncates an existing file, so the output is just this
                // collection.
                serializer.Serialize(fs, collections);
            }
        }

        /// <summary>
        /// Вычитать из файла коллекцию шаблонов таблиц
        /// </summary>
        /// <returns>TablesCollectionClass со списком шаблонов таблиц</returns>
        public static TablesCollectionClass Read()
        {
            // Any failure, from opening the file to a bad Guid inside TableClass, reaches the
            // catch below.
            try
            {
                // A missing file is not an error: a default collection with one category is
                // returned.
                if (!File.Exists(ConstantClass.FilePathsClass.TablesUser)) return new TablesCollectionClass();

                // A DOCTYPE makes the reader throw, comments are dropped and the document is
                // capped at 512,000 characters; an exception from any of these goes to the catch.
                var xmlSettings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    ValidationType = ValidationType.None,
                    IgnoreComments = true,
                    MaxCharactersInDocument = 512000L,
                    MaxCharactersFromEntities = 0L,
                    CloseInput = true
                };

                // The FileStream has no using of its own; CloseInput = true makes disposing the
                // reader close it.
                using (var reader = XmlReader.Create(new FileStream(ConstantClass.FilePathsClass.TablesUser,
                           FileMode.Open,
                           FileAccess.Read),
                           xmlSettings))
                {
                    return new TablesCollectionClass(reader);
                }
            }
            catch (Exception)
            {
                // The error text comes from the shared language object, so it appears in the
                // configured language.
                var ed = Application.DocumentManager.MdiActiveDocument.Editor;
                ed.WriteMessage(MainClass.lang.Errors.LoadStyle);
                // Callers get the same fallback as for a missing file.
                return new TablesCollectionClass();
            }
        }
    }
}

/*
 * Moves the user's styles between a collection and an XML file. StyleXMLCollectionClass is the
 * serialized shape. Its parameterless constructor serves XmlSerializer when writing, and its
 * XmlReader constructor parses the file by hand when reading, choosing a style class from each
 * Style element's xsi:type. StyleXmlDataClass.Write keeps only styles flagged UserDef and
 * serializes them, together with all defaults, to ConstantClass.FilePathsClass.StylesUser. Read
 * loads that file back, marks every loaded style as user-defined and unlocked, and returns an
 * empty collection when the file is missing or loading fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Класс-хранитель описания стиля для сериализации в XML
    /// </summary>
    public class StyleXMLCollectionClass
    {
        /// <summary>
        /// Конструктор сериализованного хранилища стилей
        /// </summary>
        public StyleXMLCollectionClass()
        {
            // XmlSerializer needs a public parameterless constructor. Both lists start empty so
            // that Write can add to them.
            Styles = new List<BaseStyleClass>();
            Defs = new List<StyleDefultClass>();
        }

        /// <summary>
        /// Scans the reader forward to its end. Only elements named Style or Default (in any letter
        /// case) that carry attributes are handled. All other nodes, including the StylesData and
        /// StylesDefaults wrappers, are passed over. These element names match the XmlArrayItem
        /// names below, so a file written by Write is read back here.
        /// </summary>
        public StyleXMLCollectionClass(XmlReader reader)
        {
            Styles = new List<BaseStyleClass>();
            Defs = new List<StyleDefultClass>();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (string.Equals(reader.Name, "Style", StringComparison.OrdinalIgnoreCase) && reader.HasAttributes)
                    {
                        // The attribute is looked up by its qualified name, so the prefix must be
                        // literally xsi. Its value must equal one of the class names in the
                        // switch.
                        string type = reader.GetAttribute("xsi:type");
                        BaseStyleClass style = null;
                        // Each style constructor receives the reader positioned on its Style
                        // element. A new style class needs a case here, or any file that holds it
                        // fails to load.
                        switch (type)
                        {
                            case nameof(AllocationRangeStyleClass):
                                style = new AllocationRangeStyleClass(reader);
                                break;
                            case nameof(AreaMarkerStyleClass):
                                style = new AreaMarkerStyleClass(reader);
                                break;
                            case nameof(AxisStyleClass):
                                style = new AxisStyleClass(reader);
                                break;
                            case nameof(AxisLineGridStyleClass):
                                style = new AxisLineGridStyleClass(reader);
                                break;
                            case nameof(AxisArcGridStyleClass):
                                style = new AxisArcGridStyleClass(reader);
                                break;
                            case nameof(BasicInscriptionStyleClass):
                                style = new BasicInscriptionStyleClass(reader);
                                break;
                            case nameof(BoundingFormStyleClass):
                                style = new BoundingFormStyleClass(reader);
                                break;
                            case nameof(BreakStyleClass):
                                style = new BreakStyleClass(reader);
                                break;
                            case nameof(ChainLeaderStyleClass):
                                style = new ChainLeaderStyleClass(reader);
                                break;
                            case nameof(ConstructionLineMarkStyleClass):
                                style = new ConstructionLineMarkStyleClass(reader);
                                break;
                            case nameof(CrestedLeaderStyleClass):
                                style = new CrestedLeaderStyleClass(reader);
                                break;
                            case nameof(DeadJointStyleClass):
                                style = new DeadJointStyleClass(reader);
                                break;
                            case nameof(DipKeyStyleClass):
                                style = new DipKeyStyleClass(reader);
                                break;
                            case nameof(EndMarkerStyleClass):
                                style = new EndMarkerStyleClass(reader);
                                break;
                            case nameof(FormatStyleClass):
                                style = new FormatStyleClass(reader);
                                break;
                            case nameof(FragmentMarkStyleClass):
                                style = new FragmentMarkStyleClass(reader);
                                break;
                            case nameof(HoleFillingStyleClass):
                                style = new HoleFillingStyleClass(reader);
                                break;
                            case nameof(LevelMarkStyleClass):
                                style = new LevelMarkStyleClass(reader);
                                break;
                            case nameof(LevelPlanMarkStyleClass):
                                style = new LevelPlanMarkStyleClass(reader);
                                break;
                            case nameof(MultiTextLeaderStyleClass):
                                style = new MultiTextLeaderStyleClass(reader);
                                break;
                            case nameof(NodalLeaderStyleClass):
                                style = new NodalLeaderStyleClass(reader);
                                break;
                            case nameof(NodalSecantLeaderStyleClass):
                                style = new NodalSecantLeaderStyleClass(reader);
                                break;
                            case nameof(NodeMarkStyleClass):
                                style = new NodeMarkStyleClass(reader);
                                break;
                            case nameof(PositionalLeaderStyleClass):
                                style = new PositionalLeaderStyleClass(reader);
                                break;
                            case nameof(PositionalMarkStyleClass):
                                style = new PositionalMarkStyleClass(reader);
                                break;
                            case nameof(RevisionMarkStyleClass):
                                style = new RevisionMarkStyleClass(reader);
                                break;
                            case nameof(SectionStyleClass):
                                style = new SectionStyleClass(reader);
                                break;
                            case nameof(TechnicalNotesStyleClass):
                                style = new TechnicalNotesStyleClass(reader);
                                break;
                            case nameof(ViewStyleClass):
                                style = new ViewStyleClass(reader);
                                break;
                            case nameof(ViewLabelStyleClass):
                                style = new ViewLabelStyleClass(reader);
                                break;
                            case nameof(WeldAssemblyStyleClass):
                                style = new WeldAssemblyStyleClass(reader);
                                break;
                            case nameof(WeldJointStyleClass):
                                style = new WeldJointStyleClass(reader);
                                break;
                            case nameof(WeldLegStyleClass):
                                style = new WeldLegStyleClass(reader);
                                break;
                            default:
                                // An unknown or missing type name aborts the whole read. The
                                // message shows at most the first 30 characters of the name. If
                                // the attribute is missing, type is null, the lifted comparison is
                                // false, Substring is skipped, and the message shows empty quotes.
                                throw new InvalidDataException("Invalid style class name \"" + (type?.Length < 30 ? type : type?.Substring(0, 30)) + "\"");
                        }
                        // Styles keep the order of their elements in the file.
                        Styles.Add(style);
                    }
                    else if (string.Equals(reader.Name, "Default", StringComparison.OrdinalIgnoreCase) && reader.HasAttributes)
                    {
                        // Each Default element with attributes becomes one StyleDefultClass, built
                        // from the same reader.
                        Defs.Add(new StyleDefultClass(reader));
                    }
                }
            }
        }

        /// <summary>
        /// Serialized as a StylesData element that wraps one Style element per entry.
        /// </summary>
        [XmlArray("StylesData"), XmlArrayItem("Style")]
        public List<BaseStyleClass> Styles { get; set; }

        /// <summary>
        /// Serialized as a StylesDefaults element that wraps one Default element per entry.
        /// </summary>
        [XmlArray("StylesDefaults"), XmlArrayItem("Default")]
        public List<StyleDefultClass> Defs { get; set; }
    }

    /// <summary>
    /// Reads and writes the user style file at the one path given by
    /// ConstantClass.FilePathsClass.StylesUser.
    /// </summary>
    internal static class StyleXmlDataClass
    {
        public static void Write(StyleXMLCollectionClass data)
        {
            // An existing file is emptied first. FileMode.Create below truncates it as well, so
            // each call rewrites the file in full.
            if (File.Exists(ConstantClass.FilePathsClass.StylesUser))
                File.WriteAllText(ConstantClass.FilePathsClass.StylesUser, "");
            StyleXMLCollectionClass userStyles = new StyleXMLCollectionClass();
            foreach (BaseStyleClass style in data.Styles)
            {
                // Only styles with UserDef set are written; all other styles are left out of the
                // file.
                if (style.UserDef)
                    userStyles.Styles.Add(style);
            }
            // The defaults list is shared with data by reference, not copied. Every default is
            // written whatever its style's UserDef flag.
            userStyles.Defs = data.Defs;
            XmlSerializer serializer = new XmlSerializer(typeof(StyleXMLCollectionClass));
            // Disposing the FileStream at the end of the using flushes the serialized XML and
            // closes the file.
            using (FileStream fs = new FileStream(ConstantClass.FilePathsClass.StylesUser, FileMode.Create))
                serializer.Serialize(fs, userStyles);
        }

        /// <summary>
        /// Returns an empty collection instead of null on every failure, so callers always get
        /// lists they can iterate.
        /// </summary>
        public static StyleXMLCollectionClass Read()
        {
            try
            {
                // A missing file is not treated as an error: an empty collection is returned and
                // no message is written.
                if (!File.Exists(ConstantClass.FilePathsClass.StylesUser))
                    return new StyleXMLCollectionClass();
                // This is the recommanded, most secure parsing setting
                XmlReaderSettings settings = new XmlReaderSettings()
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    ValidationType = ValidationType.None,
                    IgnoreComments = true,
                    MaxCharactersInDocument = 512000,
                    MaxCharactersFromEntities = 0,
                    CloseInput = true
                };

                // This is a FileStream, so must implement IDispose'able, but the XmlReader
                // now owns the FileStream (CloseInput) .
                using (XmlReader reader = XmlReader.Create(new FileStream(ConstantClass.FilePathsClass.StylesUser, FileMode.Open, FileAccess.Read), settings))
                {
                    // Parsing runs inside the using block, so the reader and the FileStream it
                    // owns are closed whether parsing succeeds or throws.
                    var data = new StyleXMLCollectionClass(reader);
                    foreach (BaseStyleClass style in data.Styles)
                    {
                        // Write stores only UserDef styles, so every style loaded from this file
                        // is flagged user-defined again and set to unlocked.
                        style.UserDef = true;
                        style.Locked = false;
                    }
                    return data;
                }
            }
            catch (Exception)
            {
                // Any failure lands here, such as malformed XML, a document over the
                // 512000-character cap, an unknown style type or an I/O error. The localized
                // message goes to the active document's editor.
                var ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                ed.WriteMessage(MainClass.lang.Errors.LoadStyle);
                // Styles parsed before the failure are discarded, and an empty collection is
                // returned instead.
                return new StyleXMLCollectionClass();
            }
        }
    }
}

/*
 * Holds a tree of dictionary nodes as a flat NodeList, linked by ID and ParentID, and stores it as
 * XML. Save writes the shared Instance through XmlSerializer. Load reads a file with a
 * hand-written streaming parser and replaces the shared instance with the result. A file with no
 * TechnicalNotesRoot node is treated as the older layout: LoadDictionary renumbers its nodes, adds
 * three roots, writes the result to the user path and reads it back, then flags Load to merge in
 * the template dictionary. Merge copies text nodes from another dictionary after building any
 * missing ancestor path by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SPDS.NET.Helpers;
using SPDS.NET.Styles;
using SPDS.NET.Interfaces;

namespace SPDS.NET.Entities
{
    public class TechnicalDictionary
    {
        /// <summary>
        /// Сохранение словаря по умолчанию
        /// </summary>
        /// <param name="fileName"></param>
        public static void Save(string fileName)
        {
            // Writes whatever Instance holds; reading Instance here creates a new dictionary if
            // nothing has been loaded yet.
            SaveDictionary(fileName, Instance);
        }

        public static void SaveDictionary(string fileName, TechnicalDictionary dictionary)
        {
            // Any exception from creating the writer or serializing is caught and dropped, so the
            // caller gets no sign that the save failed.
            try
            {
                var ser = new XmlSerializer(typeof(TechnicalDictionary));
                using (var stream = new StreamWriter(fileName))
                    ser.Serialize(stream, dictionary);
            }
            catch (Exception)
            {
                // ignored
            }
        }


        /// <summary>
        /// Set by LoadDictionary after it converts an old-layout file, and read by Load to decide
        /// whether to merge the template dictionary in; Load clears it before and after use.
        /// </summary>
        private static bool _needMerge;

        /// <summary>
        /// True only while LoadDictionary reads back the file it has just converted, so that read
        /// returns null instead of converting again if the saved file still lacks a
        /// TechnicalNotesRoot.
        /// </summary>
        private static bool _converting;

        /// <summary>
        /// Загрузка словаря
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool Load(string fileName)
        {
            // Cleared first because only a conversion inside LoadDictionary sets it, and a value
            // left from an earlier call must not trigger a merge.
            _needMerge = false;
            // The shared instance is replaced even when loading fails; it then becomes null and
            // the next Instance access builds a new one.
            _instance = LoadDictionary(fileName);
            if (_needMerge && _instance != null)
            {
                _needMerge = false;
                // Merges from the template beside the assembly; if that file cannot be read, the
                // converted dictionary is kept without a merge.
                var defaultDictionary = LoadDictionary(DefaultDictionaryPath);
                if (defaultDictionary != null) _instance.Merge(defaultDictionary);
            }
            return _instance != null;
        }

        public static TechnicalDictionary LoadDictionary(string fileName)
        {
            try
            {
                // Filled node by node as the reader streams; a node is added only when its closing
                // Node tag is reached.
                var dictionary = new TechnicalDictionary();

                // DTDs are refused, the whole document is capped at 10 * 1024000 = 10,240,000
                // characters and entity expansion at 2,048 characters; a larger file makes the
                // reader throw, which the catch below turns into a null result.
                var settings = new XmlReaderSettings()
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    ValidationType = ValidationType.None,
                    IgnoreComments = true,
                    MaxCharactersInDocument = 10 * 1024000,
                    MaxCharactersFromEntities = 128 * 16,
                    CloseInput = true,
                };

                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (var reader = XmlReader.Create(stream, settings))
                {
                    Node curNode = null;
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                #region Elements
                                // Element names are matched case-insensitively. A Node start tag
                                // begins a new node, and the field elements below are applied only
                                // while such a node is open; each ReadElementContentAs call
                                // consumes the element's text and its end tag.
                                if (string.Equals(reader.Name, "Node", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode = new Node() { Dictionary = dictionary };

                                }
                                else if (curNode != null && string.Equals(reader.Name, "ID", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.ID = reader.ReadElementContentAsLong();
                                }
                                else if (curNode != null && string.Equals(reader.Name, "ParentID", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.ParentID = reader.ReadElementContentAsLong();
                                }
                                else if (curNode != null && string.Equals(reader.Name, "Name", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.Name = reader.ReadElementContentAsString();
                                }
                                else if (curNode != null && string.Equals(reader.Name, "Type", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.Type = XmlReaderHelper.ReadElementContentAsEnum<NodeType>(reader);
                                }
                                else if (curNode != null && string.Equals(reader.Name, "Editable", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.Editable = reader.ReadElementContentAsBoolean();
                                }
                                else if (curNode != null && string.Equals(reader.Name, "Position", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.Position = reader.ReadElementContentAsLong();
                                }
                                else if (curNode != null && string.Equals(reader.Name, "DisplayText", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.Text.DisplayText = reader.ReadElementContentAsString();
                                }
                                else if (curNode != null && string.Equals(reader.Name, "MTextContent", StringComparison.OrdinalIgnoreCase))
                                {
                                    curNode.Text.MTextContent = reader.ReadElementContentAsString();
                                }
                                else if (string.Equals(reader.Name, "NextNodeID", StringComparison.OrdinalIgnoreCase))
                                {
                                    // NextNodeID is taken wherever it appears, inside or outside a
                                    // Node element, and the last one read wins.
                                    dictionary.NextNodeID = reader.ReadElementContentAsLong();
                                }
                                #endregion
                                break;
                            case XmlNodeType.EndElement:
                                // Only a closing Node tag commits the open node, so field elements
                                // after it are ignored until the next Node starts.
                                if (curNode != null && string.Equals(reader.Name, "Node", StringComparison.OrdinalIgnoreCase))
                                {
                                    dictionary.NodeList.Add(curNode);
                                    curNode = null;
                                }
                                break;
                        }
                    }
                }
                // True when no node has type TechnicalNotesRoot, which marks the older layout; a
                // file with no nodes at all also passes this test and is converted.
                var test = dictionary.NodeList.All(node => node.Type != NodeType.TechnicalNotesRoot);
                if (test)
                {
                    // During the read-back of a just-converted file, failing the test again yields
                    // null rather than a second conversion.
                    if (_converting) return null;
                    foreach (var node in dictionary.NodeList)
                    {
                        // IDs below 3 keep their value and IDs from 3 upward move up by three; for
                        // example ID 7 becomes 10 while ID 2 stays 2.
                        if (node.ID >= 3) node.ID += 3;
                        // The two former root types become generic nodes with fixed IDs 2 and 3,
                        // which overrides the shift just applied to them.
                        if (node.Type == NodeType.TechnicalSpecificationsRoot)
                        {
                            node.Type = NodeType.GenericNode;
                            node.ID = 2;
                        }
                        if (node.Type == NodeType.TechnicalConditionsRoot)
                        {
                            node.Type = NodeType.GenericNode;
                            node.ID = 3;
                        }
                        // The ParentIDs shift up by one: 2→3, 1→2, 0→1, and from 3 upward by three. The else-if chain keeps
                        // each node to a single shift. For example, ParentID 1 becomes 2 and is
                        // not then moved on to 3.
                        if (node.ParentID == 2)
                            node.ParentID = 3;
                        else if (node.ParentID == 1)
                            node.ParentID = 2;
                        else if (node.ParentID == 0)
                            node.ParentID = 1;
                        else if (node.ParentID >= 3)
                            node.ParentID += 3;
                    }
                    // The counter moves up by three along with the IDs and never drops below 6;
                    // e.g. 8 becomes 11 and 1 becomes 6.
                    dictionary.NextNodeID = Math.Max(dictionary.NextNodeID + 3, 6);
                    // Adds three non-editable roots with fixed IDs 1, 4 and 5 through
                    // Node.ConverterCreate.
                    dictionary.NodeList.Add(Node.ConverterCreate(1, dictionary, "Технические надписи", NodeType.TechnicalNotesRoot, false));
                    dictionary.NodeList.Add(Node.ConverterCreate(4, dictionary, "Соединения. ГОСТ", NodeType.DeadJointGOSTRoot, false));
                    dictionary.NodeList.Add(Node.ConverterCreate(5, dictionary, "Определения маркера помещения", NodeType.AreaMarkDefinitions, false));
                    // The converted dictionary is written to the user dictionary path, overwriting
                    // any file there, and read back with _converting set. The returned object is
                    // therefore the one parsed from the saved file; if the save or the read-back
                    // fails, the in-memory converted dictionary is returned instead.
                    _converting = true;
                    SaveDictionary(DefaultUserDictionaryPath, dictionary);
                    var newDictionary = LoadDictionary(DefaultUserDictionaryPath);
                    _converting = false;
                    // Tells Load that the template dictionary should be merged into this result.
                    _needMerge = true;
                    p_correct = true;
                    return newDictionary ?? dictionary;
                }
                p_correct = true;
                return dictionary;
            }
            catch
            {
                // Any read or parse failure, such as a missing file or a malformed number, clears
                // Correct and returns null.
                p_correct = false;
            }
            return null;
        }



        #region Singleton
        /// <summary>
        /// The one shared dictionary: Load sets it, and Instance creates it on demand.
        /// </summary>
        [XmlIgnore]
        private static TechnicalDictionary _instance;

        protected TechnicalDictionary()
        {
            // Every dictionary starts with an empty list, to which the parser, CreateNode and
            // Merge append.
            NodeList = new List<Node>();
        }

        [XmlIgnore]
        public static TechnicalDictionary Instance
        {
            get
            {
                // Creates a dictionary on first access, or after a failed Load has left the field
                // null.
                if (_instance == null)
                {
                    _instance = new TechnicalDictionary();
                    _instance.LoadDefaultValues();
                }
                return _instance;
            }
        }

        #endregion

        #region Параметры

        /// <summary>
        /// Shortcut to the shared instance's list; reading it may create that instance.
        /// </summary>
        [XmlIgnore]
        public static List<Node> Nodes => Instance.NodeList;

        /// <summary>
        /// Points to a Template folder beside the executing assembly; this file is the merge source
        /// after a conversion.
        /// </summary>
        [XmlIgnore]
        public static string DefaultDictionaryPath
            => Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Template\\dictionary.xml";

        /// <summary>
        /// Per-user file under the roaming application-data folder; every conversion writes its
        /// result here.
        /// </summary>
        [XmlIgnore]
        public static string DefaultUserDictionaryPath
            => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Autodesk\SPDS Extension\dictionary.xml";

        public List<Node> NodeList { get; set; }

        private long _nextNodeId = 1;
        public long NextNodeID
        {
            get { return _nextNodeId; }
            set { _nextNodeId = value; }
        }
        /// <summary>
        /// Returns the current counter value and then advances it; with NextNodeID 6 it returns 6
        /// and leaves 7.
        /// </summary>
        public long CreateNodeID()
        {
            return _nextNodeId++;
        }

        /// <summary>
        /// Reports whether the most recent LoadDictionary call succeeded, including the nested
        /// read-back after a conversion.
        /// </summary>
        [XmlIgnore]
        public static bool Correct => p_correct;
        #endregion

        /// <summary>
        /// Создание нового узла
        /// </summary>
        /// <param name="parent">Родительский узел</param>
        /// <param name="nodeName">Текст для нового узла</param>
        /// <param name="nodeType">Тип нового узла</param>
        /// <param name="editable">Возможность редактирования</param>
        /// <returns></returns>
        public Node CreateNode(Node parent, string nodeName, NodeType nodeType, bool editable)
        {
            var node = Node.Create(this, nodeName, nodeType, editable);
            // A null parent makes the node top-level with ParentID 0, the value CreatePath uses to
            // find top-level nodes.
            node.ParentID = parent == null ? 0 : parent.ID;
            // Position is taken from the child count reported through node.Parent.
            node.Position = node.Parent.Children.Count;
            return node;
        }

        public Node CreateNode(Node parent, NodeText nodeText)
        {
            var node = Node.Create(this, nodeText);
            // Unlike the other overload, this one leaves Position as Node.Create set it.
            node.ParentID = parent == null ? 0 : parent.ID;
            return node;
        }
        public void RemoveNode(Node node)
        {
            // Removes descendants depth-first before the node itself.
            foreach (var n in node.Children)
            {
                RemoveNode(n);
            }
            NodeList.Remove(node);
        }

        private Node _ttnRoot;
        public Node TechnicalNotes
        {
            get
            {
                // Looked up once and cached; a null result is not cached, so the search repeats on
                // later reads.
                if (_ttnRoot == null)
                {
                    LoadDefaultValues();
                    _ttnRoot = NodeList.Where(node => node.Type == NodeType.TechnicalNotesRoot).FirstOrDefault();
                }
                return _ttnRoot;
            }
        }

        private Node _tdjRoot;

        public Node DeadJointGOST
        {
            get
            {
                if (_tdjRoot == null)
                {
                    // Same caching as TechnicalNotes: the first node of this type, searched again
                    // while none is found.
                    _tdjRoot = NodeList.Where(node => node.Type == NodeType.DeadJointGOSTRoot).FirstOrDefault();
                }
                return _tdjRoot;
            }
        }

        private Node _amdRoot;

        public Node AreaMarkDefinitions
        {
            get
            {
                if (_amdRoot == null)
                {
                    _amdRoot = NodeList.Where(node => node.Type == NodeType.AreaMarkDefinitions).FirstOrDefault();
                }
                return _amdRoot;
            }
        }
        private static bool p_correct;

        private void LoadDefaultValues()
        {
        }

        /// <summary>
        /// Walks a path from the root down, matching each step by Name: at the top against nodes
        /// with ParentID 0, below against the current node's children. The first name match is
        /// reused, and a missing step is created with the path entry's type and editable flag.
        /// Returns the node for the last step, or null for an empty path.
        /// </summary>
        private Node CreatePath(LinkedList<Node> path)
        {
            Node parent = null;
            Node node = null;
            foreach (var n in path)
            {
                var ed = n.Editable;
                if (parent == null)
                    node = NodeList.Where(x => x.Name == n.Name && x.ParentID == 0).FirstOrDefault();
                else
                    node = parent.Children.Where(x => x.Name == n.Name).FirstOrDefault();
                if (node == null)
                    node = CreateNode(parent, n.Name, n.Type, ed);
                parent = node;
            }
            return node;
        }

        public void Merge(TechnicalDictionary extDict)
        {
            // The path of every external node is ensured here. Only TextNode entries then add
            // content: a text node under the node CreatePath returned, skipped when that node
            // already has a TextNode whose Text compares equal with ==.
            foreach (var n in extDict.NodeList)
            {
                Node parent = null;
                parent = CreatePath(n.Path);
                if (n.Type == NodeType.TextNode && parent != null && !parent.Children.Where(node => node.Type == NodeType.TextNode && node.Text == n.Text).Any())
                    CreateNode(parent, n.Text);

            }
        }
    }

}

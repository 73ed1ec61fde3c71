/*
 * Builds a tree of named nodes that belong to a TechnicalDictionary. Each node links to its parent
 * only through ParentID, and the tree is walked by searching the dictionary's NodeList. Both
 * Create overloads take a fresh ID from the dictionary and add the node to the static
 * TechnicalDictionary.Nodes. ConverterCreate keeps the given ID and adds the node nowhere. Parent,
 * Children and Path are recomputed on every read and are left out of XML, so Dictionary must be
 * set before they are used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SPDS.NET.Entities
{
	public class Node
	{
		public Node()
		{
			// A new node has no parent (UndefinedID is 0), is editable, and has Position -1.
			ID = UndefinedID;
			ParentID = UndefinedID;
			Type = NodeType.GenericNode;
			Editable = EditableNode;
			Position = NodePosition;
			Text = new NodeText();
		}
        public static Node Create(TechnicalDictionary dictionary, string nodeName, NodeType nodeType, bool editableSet)
        {

            Node node = new Node
            {
                ID = dictionary.CreateNodeID(),
                Dictionary = dictionary,
                Type = nodeType,
                Editable = editableSet,                
                Name = nodeName
            };
            TechnicalDictionary.Nodes.Add(node);
            return node;
        }
        public static Node ConverterCreate(long id, TechnicalDictionary dictionary, string nodeName, NodeType nodeType, bool editableSet)
        {

            Node node = new Node
            {
                ID = id,
                Dictionary = dictionary,
                Type = nodeType,
                Editable = editableSet,
                Name = nodeName
            };
            return node;
        }
		public static Node Create(TechnicalDictionary dictionary, NodeText text)
		{
			Node node = new Node
			{
				ID = dictionary.CreateNodeID(),
				Dictionary = dictionary,
				Name = "Text",
				Text = text,
				Type = NodeType.TextNode
			};
			TechnicalDictionary.Nodes.Add(node);
			return node;
		}
		public long	ID
		{ get; set; }
		public long	ParentID
		{ get; set; }
		public string Name
		{ get; set; }
		public NodeType Type
		{ get; set; }
		[XmlIgnore]
		public TechnicalDictionary Dictionary
		{ get; set; }
		[XmlIgnore]
		public Node Parent
		{
			get
			{
				Node node = null;
				// A ParentID of 0 means the node has no parent, and a ParentID that matches no
				// node in NodeList also gives null.
				if (ParentID != UndefinedID)
				{
					node = (from n in Dictionary.NodeList
						where n.ID == ParentID
						select n).FirstOrDefault();
				}
				return node;
			}
		}
		[XmlIgnore]
		public List<Node> Children
		{
			get
			{
				// NodeList is scanned again on every read, and each read returns a new list.
				return (from node in Dictionary.NodeList
					where node.ParentID == ID
					select node).ToList();
			}
		}
		public bool	Editable
		{ get; set; }
		public long	Position
		{ get; set; }
		public const long UndefinedID = 0L;
		public const long FirstID = 1L;
		public const bool EditableNode = true;
		public const long NodePosition = -1L;
		public NodeText Text
		{ get; set; }
		[XmlIgnore]
		public LinkedList<Node> Path
		{
			get
			{
				LinkedList<Node> path = new LinkedList<Node>();
				if (Type != NodeType.TextNode)
				{
					path.AddLast(this);
				}
				// Ancestors are added at the front, so the list runs from the root down. For a
				// text node under B, which is under A, the result is A, B, and the text node
				// itself is left out.
				for (Node n = Parent; n != null; n = n.Parent)
				{
					path.AddFirst(n);
				}
				return path;
			}
		}
		public override string ToString()
		{
			return Name;
		}
	}
	public static class NodePath
	{
		public static string ToString(this LinkedList<Node> path)
		{
			// Every name is followed by a backslash, so the path A, B gives "A\B\" and an empty
			// path gives an empty string.
			return path.Aggregate(string.Empty, (current, node) => current + node.Name + "\\");
		}
	}
}

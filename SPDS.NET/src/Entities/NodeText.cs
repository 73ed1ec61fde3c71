/*
 * Holds a node's display text and its MText content, with value equality over both strings. The ==
 * operator treats two nulls as equal and a single null as unequal.
 */
using System;

namespace SPDS.NET.Entities
{
	public class NodeText : IEquatable<NodeText>
	{
        public NodeText() { }
        public NodeText(string text)
        {
            DisplayText = text;
            MTextContent = text;
        }
		public string DisplayText { get; set; }
		public string MTextContent { get; set; }
		public override string ToString()
		{
			return DisplayText;
		}

		public override bool Equals(object obj)
		{
			return (obj is NodeText) && Equals((NodeText)obj);
		}
		public bool Equals(NodeText t)
		{
			if (t == null)
			{
				return false;
			}
			return DisplayText == t.DisplayText && MTextContent == t.MTextContent;
		}
		override public int GetHashCode()
		{
			// Equal objects concatenate to the same string, so the hash agrees with Equals.
			// ("ab","c") and ("a","bc") share a hash but are not equal.
			return (DisplayText + MTextContent).GetHashCode();
		}
		public static bool operator == (NodeText a, NodeText b)
		{
			if (Object.ReferenceEquals(a, b))
			{
				return true;
			}
			if((Object)a == null || (Object)b == null)
			{
				return false;
			}
			return a.DisplayText == b.DisplayText && a.MTextContent == b.MTextContent;
		}

		public static bool operator != (NodeText a, NodeText b)
		{
			return !(a == b);
		}
	}
}

// Stand-in for the lightweight XMLParser community script, on System.Xml: a file becomes a tree of XMLNode, written from the game's callers.
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class XMLParser
{
	// The returned node holds the file's top-level elements (there may be several) under their tag names.
	public XMLNode Parse(string content)
	{
		var root = new XMLNode();
		var settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		var open = new Stack<XMLNode>();
		open.Push(root);
		using (XmlReader reader = XmlReader.Create(new StringReader(content.TrimStart('\uFEFF')), settings))
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					var node = new XMLNode();
					bool empty = reader.IsEmptyElement;
					string tag = reader.Name;
					while (reader.MoveToNextAttribute())
					{
						node["@" + reader.Name] = reader.Value;
					}
					open.Peek().AddChild(tag, node);
					if (!empty)
					{
						open.Push(node);
					}
					break;
				case XmlNodeType.EndElement:
					open.Pop();
					break;
				case XmlNodeType.Text:
				case XmlNodeType.CDATA:
					XMLNode current = open.Peek();
					current["_text"] = (current["_text"] as string) + reader.Value;
					break;
				}
			}
		}
		return root;
	}
}

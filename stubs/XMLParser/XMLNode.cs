// Stand-in for the XMLNode of the lightweight XMLParser community script: child elements under their tag as an XMLNodeList, attributes under "@name", text under "_text".
using System.Collections;

public class XMLNode : Hashtable
{
	public XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}

	public XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}

	public string GetValue(string path)
	{
		return GetObject(path) as string;
	}

	internal void AddChild(string tag, XMLNode child)
	{
		XMLNodeList list = this[tag] as XMLNodeList;
		if (list == null)
		{
			list = new XMLNodeList();
			this[tag] = list;
		}
		list.Add(child);
	}

	// A path like "Settings>0>MapSize>0>_text": names step into a node, numbers into a list. Null when a step is missing.
	object GetObject(string path)
	{
		object current = this;
		foreach (string step in path.Split('>'))
		{
			if (current is XMLNode)
			{
				current = ((XMLNode)current)[step];
			}
			else if (current is XMLNodeList)
			{
				XMLNodeList list = (XMLNodeList)current;
				int index;
				if (!int.TryParse(step, out index) || index < 0 || index >= list.Count)
				{
					return null;
				}
				current = list[index];
			}
			else
			{
				return null;
			}
			if (current == null)
			{
				return null;
			}
		}
		return current;
	}
}

// Stand-in for the XMLNodeList of the lightweight XMLParser community script: the elements of one tag, in file order.
using System.Collections;

public class XMLNodeList : ArrayList
{
}

/*
 * ArrayList used as a stack: Push appends a node, and Pop removes and returns the last one.
 */
using System.Collections;

public class XMLNodeList: ArrayList
{
	public XMLNode Pop()
	{
		XMLNode result = this[this.Count - 1] as XMLNode;
		this.RemoveAt(this.Count - 1);
		return result;
	}
	
	public void Push(XMLNode node)
	{
		this.Add(node);
	}
}

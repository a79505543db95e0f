using System.Collections;
using UnityEngine;

public class XMLNode: Hashtable
{
	public XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}

	public XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}

	public string GetValue(string path)
	{
		return GetObject(path) as string;
	}

	/// <summary>
	/// Walks a '&gt;'-separated path such as "a&gt;b&gt;0&gt;c". A key holding a list must be
	/// followed by a numeric index, and a path ending on a list key returns the whole list.
	/// </summary>
	private object GetObject(string path)
	{
		XMLNode node = this;
		XMLNodeList list = null;
		bool nextIsList = false;
	
		object obj = null;

		string[] parts = path.Split('>');
		for (int i = 0; i < parts.Length; i++)
		{
			if (nextIsList)
			{
				// int.Parse throws on a non-numeric part and the list throws on a bad index. A
				// non-node element gives null, and the next lookup then throws.
				obj = node = list[int.Parse(parts[i])] as XMLNode;
				nextIsList = false;
			}
			else
			{
				// A missing key returns null, which counts as a non-list and ends the walk here.
				obj = node[parts[i]];
				if (obj is XMLNodeList)
				{
					list = obj as XMLNodeList;
					nextIsList = true;
				}
				else
                {
                    // only single string can show up if it's at the end of the path otherwise the paring failed
                    if (i != parts.Length - 1)
                    {
                        // we didn't parse the whole path. log the part of the path we could parse
                        string parsedPaths = string.Empty;

                        for (int j = 0; j <= i; ++j)
                        {
                            parsedPaths += ">" + parts[j];
                        }

                        Debug.Log("xml path search truncated. Wanted: " + path + " got: " + parsedPaths);
                    }

					return obj;
				}
			}
		}

		if (nextIsList)
		{
			return list;
		}

        return node;
	}
}

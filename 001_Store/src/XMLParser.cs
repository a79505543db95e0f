using System.Xml;

/// <summary>
/// Reads XML text into the XMLNode tree: every node holds its attributes as "@name" strings, its
/// text as "_text" and its child elements as one XMLNodeList per tag name, so a path reads like
/// "language>0>Default>0>@id". The returned root holds the document element as a list.
/// </summary>
public class XMLParser
{
    public static XMLNode Parse(string _content)
    {
        XMLNode root = new XMLNode();
        if (string.IsNullOrEmpty(_content))
        {
            return root;
        }

        XmlDocument doc = new XmlDocument();
        // No resolver: external entities and DTDs are never fetched.
        doc.XmlResolver = null;
        doc.LoadXml(_content);
        AddElement(root, doc.DocumentElement);
        return root;
    }

    private static void AddElement(XMLNode _parent, XmlElement _element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute attribute in _element.Attributes)
        {
            node["@" + attribute.Name] = attribute.Value;
        }

        string text = string.Empty;
        foreach (XmlNode child in _element.ChildNodes)
        {
            if (child is XmlElement)
            {
                AddElement(node, (XmlElement)child);
            }
            else if (child is XmlText || child is XmlCDataSection)
            {
                text += child.Value;
            }
        }
        node["_text"] = text;

        XMLNodeList list = _parent[_element.Name] as XMLNodeList;
        if (list == null)
        {
            list = new XMLNodeList();
            _parent[_element.Name] = list;
        }
        list.Push(node);
    }
}

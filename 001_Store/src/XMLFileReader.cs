/*
 * Parses XML with XMLParser, reading it either from a Resources text asset by name or from a given
 * TextAsset.
 */
using UnityEngine;

public class XMLFileReader : MonoBehaviour
{
	public XMLNode GetXMLFromFile(string _fileName)
	{
		string xml = LoadFile(_fileName);

		XMLNode result = XMLParser.Parse(xml);
		return result;
	}
	
	public XMLNode GetXMLFromTextAsset(TextAsset _asset)
	{
		string xml = _asset.text;
		
		XMLNode result = XMLParser.Parse(xml);
		return result;
	}
		
	private string LoadFile(string _fileName)
	{
		TextAsset ta = (TextAsset)Resources.Load(_fileName);
        // A missing asset prints a warning and yields null, which GetXMLFromFile still passes to
        // XMLParser.Parse.
        if (ta == null)
        {
            print("warning, asset not found: " + _fileName);
            return null;
        }

        string returnString = ta.text;
        
        return returnString;
	}
}

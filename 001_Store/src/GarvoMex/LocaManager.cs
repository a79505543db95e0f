/*
 * Parses a language XML document into named groups, answers lookups of the form "group.id", lets
 * an editor change entries, and writes the groups back to XML. Both load methods clear the groups
 * and the cached character set before ReadXML rebuilds them, so a document that ReadXML rejects
 * leaves the table empty. The character set is cached in usedCharacters. It is taken from a
 * characterset element on load, recomputed whenever XML is created, and filled lazily by
 * GetUsedCharacterSet when empty.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace GarvoMex
{
	internal class LocaManager : ILocaManager, ILocaEdit
	{
		private string currentLocale;
		private string usedCharacters;

		private Dictionary<string, LocaGroup> locaGroup = new Dictionary<string, LocaGroup>();

		private static char[] KeySplitter = new char[] { '.' };

		public LocaManager()
		{
		}

		public override bool Load(string filename)
		{
			// delete old data
			locaGroup.Clear();
			usedCharacters = null;

			XmlDocument xmlDoc = new XmlDocument();
			// Without a resolver, external DTDs and entities referenced by the document are not
			// fetched during parsing.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(filename);

			return ReadXML(xmlDoc);
		}

		public override bool LoadFromText(byte[] xmlBytes)
		{
			// delete old data
			locaGroup.Clear();
			usedCharacters = null;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			using (MemoryStream ms = new MemoryStream(xmlBytes))
			{
				// The bytes are decoded to a string first; StreamReader picks the encoding from a
				// byte order mark and otherwise reads UTF-8.
				StreamReader sr = new StreamReader(ms);
				string xmlString = sr.ReadToEnd();
				sr.Close();
				xmlDoc.LoadXml(xmlString);
			}

			return ReadXML(xmlDoc);
		}

		private bool ReadXML(XmlDocument xmlDoc)
		{
			XmlNode rootNode = xmlDoc.DocumentElement;
			if (rootNode == null)
			{
				return false;
			}
			// Only a root element named exactly "language" is accepted; anything else returns
			// false with the groups already cleared.
			if (rootNode.Name.CompareTo("language") != 0)
			{
				return false;
			}

			// The root must carry an id attribute, which becomes the locale name.
			currentLocale = rootNode.Attributes["id"].InnerText;

			foreach (XmlNode node in rootNode.ChildNodes)
			{
				if (node.Name.CompareTo("characterset") == 0)
				{
					usedCharacters = node.InnerText;
				}
				else
				{
					// Every child other than characterset is treated as a group, and a repeated
					// group name makes Dictionary.Add throw.
					LocaGroup group = new LocaGroup(node.Name);
					group.Load(node);
					locaGroup.Add(node.Name, group);
				}
			}

			return true;
		}

		public string Save(string filename)
		{
			XmlDocument xmlDoc = new XmlDocument();
			CreateXML(xmlDoc);

			xmlDoc.Save(filename);
			// Returns the character set that CreateXML has just recomputed from the current
			// entries.
			return usedCharacters;
		}

		public string SaveToText()
		{
			XmlDocument xmlDoc = new XmlDocument();
			CreateXML(xmlDoc);

			StringWriter stringWriter = new StringWriter();
			XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
			xmlDoc.WriteTo(xmlTextWriter);
			return stringWriter.ToString();
		}

		private void CreateXML(XmlDocument xmlDoc)
		{
			XmlNode rootNode = xmlDoc.CreateElement("language");
			rootNode.Attributes.Append(xmlDoc.CreateAttribute("id")).InnerText = currentLocale;

			foreach (KeyValuePair<string, LocaGroup> pair in locaGroup)
			{
				string id = pair.Key;
				LocaGroup group = pair.Value;

				XmlNode groupNode = xmlDoc.CreateElement(id);
				group.Save(xmlDoc, groupNode);
				rootNode.AppendChild(groupNode);
			}

			// Recomputed on every save so the written characterset element matches the current
			// entries; the element is omitted when there are no characters.
			usedCharacters = CollectUniqueCharacters();
			if (usedCharacters != null && usedCharacters.Length > 0)
			{
				XmlNode charSetNode = xmlDoc.CreateElement("characterset");
				charSetNode.InnerText = usedCharacters;
				rootNode.AppendChild(charSetNode);
			}

			xmlDoc.AppendChild(rootNode);

			XmlDeclaration xmldecl;
			xmldecl = xmlDoc.CreateXmlDeclaration("1.0", null, null);
			xmldecl.Encoding = "UTF-8";
			xmldecl.Standalone = null;

			// The declaration is inserted ahead of the root so it becomes the first node of the
			// document.
			xmlDoc.InsertBefore(xmldecl, rootNode);
		}

		public override string GetUsedCharacterSet()
		{
			// The cached value is reused and is rebuilt only when it is null or empty.
			if(usedCharacters == null || usedCharacters.Length == 0)
			{
				usedCharacters = CollectUniqueCharacters();
			}
			return usedCharacters;
		}

		public override string CurrentLocale
		{
			get
			{
				return currentLocale;
			}
		}

		public override string this[string key]
		{
			get
			{
				return GetLocaString(key);
			}
		}

		public override IList<string> GetKeys()
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, LocaGroup> pair in locaGroup)
			{
				IList<string> ids = pair.Value.GetIDs();
				foreach (string id in ids)
				{
					keys.Add(pair.Key + "." + id);
				}
			}
			return keys;
		}

		public override IList<string> GetKeys(string group)
		{
			LocaGroup loca = null;
			if(locaGroup.TryGetValue(group, out loca))
			{
				return loca.GetIDs();
			}
			return null;
		}

		private string GetLocaString(string key)
		{
			// Only the first two dot-separated parts are used: "menu.title.x" looks up id "title"
			// in group "menu", and a key without a dot returns null.
			string[] splitted = key.Split(KeySplitter);
			if (splitted != null && splitted.Length >= 2)
			{
				LocaGroup group = null;
				if (!locaGroup.TryGetValue(splitted[0], out group))
				{
					return null;
				}
				if (group != null)
				{
					return group[splitted[1]];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns whether anything changed. A key that is only a group name removes that whole
		/// group, and a "group.id" key sets the entry or, with an empty value, removes it. A new
		/// group is created only when both the id and the value are non-empty.
		/// </summary>
		public bool Set(string key, string value)
		{
			bool success = false;
			string[] splitted = key.Split(KeySplitter);
			if (splitted != null && splitted[0].Length > 0)
			{
				LocaGroup group = null;
				if (locaGroup.ContainsKey(splitted[0]))
				{
					group = locaGroup[splitted[0]];
				}

				if (group != null)
				{
					// group exists

					if (splitted.Length == 1 || splitted[1] == null || splitted[1].Length == 0)
					{
						locaGroup.Remove(splitted[0]);
						success = true;
					}
					else
					{
						group.Set(splitted[1], value);
						success = true;
					}
				}
				else
				{
					// group doesnt exist

					if (splitted.Length > 1 && splitted[1].Length > 0 && value != null && value.Length > 0)
					{
						group = new LocaGroup(splitted[0]);
						group.Set(splitted[1], value);
						locaGroup.Add(splitted[0], group);
						success = true;
					}
				}
			}
			return success;
		}

#region ILocaEdit implementation

		/// <summary>
		/// Clears the groups but not the cached character set, which keeps its old value until the
		/// next save or load.
		/// </summary>
		public void InitNewLocaTable(string locale)
		{
			currentLocale = locale;
			locaGroup.Clear();
		}

		public IList<string> GetLocaGroupNames()
		{
			List<string> names = new List<string>();
			foreach(KeyValuePair<string, LocaGroup> pair in locaGroup)
			{
				names.Add(pair.Key);
			}
			return names;
		}

		public IList<string> GetLocaIDs(string groupName)
		{
			if(!locaGroup.ContainsKey(groupName))
			{
				return null;
			}
			LocaGroup group = locaGroup[groupName];
			return group.GetIDs();
		}

		public override int NumEntries
		{
			get
			{
				// Sums the entries across all groups; group names themselves are not counted.
				int count = 0;
				foreach(KeyValuePair<string, LocaGroup> pair in locaGroup)
				{
					count += pair.Value.NumEntries;
				}
				return count;
			}
		}

#endregion

		/// <summary>
		/// Collects each distinct character across all groups, then sorts by char code; values
		/// "bab" and "ca" give "bac" before sorting and "abc" after.
		/// </summary>
		private string CollectUniqueCharacters()
		{
			StringBuilder completeText = new StringBuilder();
			foreach(KeyValuePair<string, LocaGroup> pair in locaGroup)
			{
				pair.Value.CollectUniqueCharacters(completeText);
			}

			string text = completeText.ToString();
			char[] charArray = text.ToCharArray();
			Array.Sort<char>(charArray);

			return new string(charArray);
		}
	}
}

/*
 * Keeps a localization table behind one shared instance. ILocaManager is the read-side contract,
 * and Instance() builds the single LocaManager on its first call. GetEditor() hands that same
 * object out through its editing interface. LocaGroup holds one named group of key/value strings:
 * it is filled from the children of one XML element, written back the same way, and supplies the
 * distinct characters of its values for a character-set summary.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Xml;


namespace GarvoMex
{
    public abstract class ILocaManager
    {
        public abstract string CurrentLocale { get; }
        public abstract string this[string key] { get; }
        public abstract int NumEntries { get; }

        /// <summary>
        /// Typed as the concrete class so the same object can be returned both as ILocaManager and,
        /// in GetEditor, as ILocaEdit.
        /// </summary>
        private static LocaManager s_instance = null;

        public static ILocaManager Instance()
        {
            if (s_instance == null)
            {
                s_instance = new LocaManager();
            }
            return s_instance;
        }

        /// <summary>
        /// Returns null until Instance() has run at least once, because it does not create the
        /// object itself.
        /// </summary>
        public static ILocaEdit GetEditor()
        {
            return s_instance;
        }

        public abstract bool Load(string filename);
        public abstract bool LoadFromText(byte[] xmlBytes);
        public abstract string GetUsedCharacterSet();

        public abstract IList<string> GetKeys();
        public abstract IList<string> GetKeys(string group);
    }


    internal class LocaGroup
    {
        private Dictionary<string, string> entries = new Dictionary<string, string>();
        private readonly string group;


        public LocaGroup(string group)
        {
            this.group = group;
        }


        public void Load(System.Xml.XmlNode xmlNode)
        {
            entries.Clear();

            // Each child element becomes one entry keyed by its element name; Dictionary.Add
            // throws if two children share a name.
            foreach (XmlNode subNode in xmlNode)
            {
                entries.Add(subNode.Name, subNode.InnerText);
            }
        }

        public void Save(XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
        {
            foreach (string key in entries.Keys)
            {
                XmlElement elem = xmlDoc.CreateElement(key);
                elem.InnerText = entries[key];
                xmlNode.AppendChild(elem);
            }
        }

        public string this[string key]
        {
            get
            {
                string value;
                // A missing key yields null rather than an exception.
                return (entries.TryGetValue(key, out value)) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            // A null or empty value deletes the key, so the group never stores empty strings
            // through this path.
            if (value != null && value.Length > 0)
            {
                if (entries.ContainsKey(key))
                {
                    entries[key] = value;
                }
                else
                {
                    entries.Add(key, value);
                }
            }
            else
            {
                entries.Remove(key);
            }
        }

        public IList<string> GetIDs()
        {
            List<string> ids = new List<string>();

            foreach (string id in entries.Keys)
            {
                ids.Add(id);
            }

            return ids;
        }

        public int NumEntries
        {
            get
            {
                return entries.Keys.Count;
            }

        }

        public void CollectUniqueCharacters(StringBuilder sb)
        {
            foreach (var entry in entries)
            {
                CollectUniqueCharacters(sb, entry.Value);
            }
        }

        /// <summary>
        /// Appends each character of text that sb does not yet contain, scanning sb linearly; with
        /// sb holding "ba" and text "ca", only 'c' is appended, giving "bac".
        /// </summary>
        void CollectUniqueCharacters(StringBuilder sb, string text)
        {
            foreach (char c in text)
            {
                bool unique = true;

                for (int i = 0; i < sb.Length; ++i)
                {
                    if (sb[i] == c)
                    {
                        unique = false;
                        break;
                    }
                }

                if (unique)
                {
                    sb.Append(c);
                }
            }
        }
    }
}

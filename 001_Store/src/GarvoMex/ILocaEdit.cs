/*
 * Contract for a string table: set values and read them by key, list groups and ids, start a table
 * per locale, and save.
 */
using System.Collections.Generic;

namespace GarvoMex
{
    public interface ILocaEdit
    {
        string Save(string filename);
        string SaveToText();
        bool Set(string key, string value);
        void InitNewLocaTable(string locale);
        IList<string> GetLocaGroupNames();
        IList<string> GetLocaIDs(string groupName);

        string this[string key]
        {
            get;
        }
    }
}

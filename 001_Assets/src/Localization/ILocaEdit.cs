/*
 * Contract for editing localization tables: set values, add a locale table, list groups and ids,
 * and save.
 */
using System.Collections.Generic;

namespace GarvoMex
{
  public interface ILocaEdit
  {
    bool Set(string key, string value);
    void InitNewLocaTable(string locale);
    IList<string> GetLocaGroupNames();
    IList<string> GetLocaIDs(string groupName);
    string SaveToText();
    string Save(string filename);
  }
}

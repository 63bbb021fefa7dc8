/*
 * One named group of localized strings, keyed by the element names of an XML node, which can be
 * read back or written out as child elements. LocaManager holds one group per XML group element
 * and asks it for values, ids, counts and the distinct characters used.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace GarvoMex
{

  internal class LocaGroup
  {
    readonly string group;
    Dictionary<string, string> entries = new Dictionary<string, string>();

    public LocaGroup(string group)
    {
      this.group = group;
    }

    public void Load(XmlNode xmlNode)
    {
      // Replaces all entries. Only element children count, so text and comment nodes are skipped,
      // and a repeated element name keeps the last text.
      entries.Clear();

      foreach ( XmlNode node in xmlNode )
      {
        if ( node.NodeType == XmlNodeType.Element )
          entries[node.Name] = node.InnerText;
      }
    }

    public void Save(XmlDocument xmlDoc, XmlNode xmlNode)
    {
      foreach ( KeyValuePair<string,string> pair in entries )
      {
        XmlElement newEl = xmlDoc.CreateElement(pair.Key);
        newEl.InnerText = pair.Value;

        xmlNode.AppendChild(newEl);
      }
    }

    public string this[string key]
    {
      get
      {
        string value;

        // A missing key gives null instead of throwing.
        return entries.TryGetValue(key, out value) ? value : null;
      }
    }

    public void Set(string key, string value )
    {
      // A null or empty value deletes the key, so no entry ever holds an empty string.
      if ( value != null && value.Length > 0 )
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
      List<string> list = new List<string>();

      foreach ( KeyValuePair<string, string> pair in entries )
      {
        list.Add(pair.Key);
      }

      return list;
    }

    public int NumEntries { get { return entries.Keys.Count; } }

    public void CollectUniqueCharacters(StringBuilder sb)
    {
      foreach (KeyValuePair<string, string> pair in entries)
      {
        CollectUniqueCharacters(sb, pair.Value);
      }
    }

    /// <summary>
    /// Appends each character of text that is not yet in sb, scanning sb linearly; for example,
    /// "abca" added to "b" gives "bac".
    /// </summary>
    void CollectUniqueCharacters(StringBuilder sb, string text)
    {
      char character;

      foreach (char c in text)
      {
        character = c;

        bool isUnique = true;

        for (int index = 0; index < sb.Length; index++)
        {
          if (sb[index] == character)
          {
            isUnique = false;
            break;
          }
        }

        if (isUnique)
        {
          sb.Append(character);
        }
      }
    }

  }

}

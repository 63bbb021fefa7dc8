/*
 * Holds the localization table as a dictionary of LocaGroup objects and reads, edits and writes it
 * in XML. The layout is a root "language" element whose id attribute holds the locale, one child
 * element per group with the entries as its children, and an optional "characterset" element. Keys
 * have the form "group.entry". Both loaders clear the table first and share ReadXML; both savers
 * share CreateXML, which also refreshes the cached character set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace GarvoMex
{
  internal class LocaManager : ILocaManager, ILocaEdit
  {
    string currentLocale;
    string usedCharacters;

    // Dictionary mit Gruppen

    Dictionary<string, LocaGroup> locaGroup = new Dictionary<string, LocaGroup>();

    // Konstruktor

    public LocaManager()
    {
    }

    // Wert abfragen

    private static char[] KeySplitter = new char[] { '.' };

    /// <summary>
    /// Laden einer LocaTable von der Festplatte
    /// </summary>
    /// <param name="filename">XML - File</param>
    /// <returns>flag: Datei erfolgreich geladen?</returns>
    public override bool Load(string filename)
    {
      // Clearing happens before parsing, so a file that fails to parse leaves the table empty.
      locaGroup.Clear ();
      usedCharacters = null;
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.Load(filename);

      return ReadXML(xmlDoc);
    }

    /// <summary>
    /// Lädt die LocaTable aus einem Byte - Stream
    /// </summary>
    /// <param name="xmlBytes">Bytestream, der das XML Dokument enthält</param>
    /// <returns>flag: Daten erfolgreich geladen?</returns>
    public override bool LoadFromText(byte[] xmlBytes)
    {
      locaGroup.Clear ();
      usedCharacters = null;
      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, external entities and DTDs referenced by the text are not fetched.
      xmlDoc.XmlResolver = null;

      using ( Stream memStream = new MemoryStream(xmlBytes) )
      {
        // StreamReader decodes as UTF-8 unless a byte order mark says otherwise; LoadXml then
        // parses the decoded text.
        StreamReader sr = new StreamReader(memStream);
        string text = sr.ReadToEnd();
        sr.Close();

        xmlDoc.LoadXml(text);
      }
      
      return ReadXML(xmlDoc);
    }

    private bool ReadXML(XmlDocument xmlDoc)
    {
      XmlNode node = xmlDoc.DocumentElement;

      if (node == null)
      {
        return false;
      }

      // Any root other than "language" makes the load fail and leaves the table empty.
      if (node.Name.CompareTo ("language") != 0)
      {
        return false;
      }

      // The root must carry an id attribute; without it the indexer yields null and this line
      // throws.
      currentLocale = node.Attributes["id"].InnerText;
      XmlNode rootNode = node;

      // Every child except "characterset" becomes a group; two children with the same name make
      // Dictionary.Add throw.
      foreach ( XmlNode child in rootNode )
      {
        // Für eine bessere Zeichensatz Analyse
        if (child.Name.CompareTo ("characterset") == 0)
        {
          usedCharacters = child.InnerText;
        }
        else
        {
          LocaGroup group = new LocaGroup(child.Name);
          group.Load (child);
          locaGroup.Add(child.Name, group);
        }
      }

      return true;
    }

    /// <summary>
    /// Speichert die LocaTable in eine XML - Datei.
    /// </summary>
    /// <param name="filename">Ziel der Speicherung.</param>
    /// <returns>String: Welche Zeichen im aktuellen Set vorkommen.</returns>
    public string Save(string filename )
    {
      XmlDocument xmlDoc = new XmlDocument();

      CreateXML(xmlDoc);

      // CreateXML has just recomputed usedCharacters from the current entries, so the returned set
      // matches what was written.
      xmlDoc.Save(filename);

      return usedCharacters;
    }
    /// <summary>
    /// Speichert die LocaTable in einen String. 
    /// </summary>
    /// <returns>XML als String</returns>
    public string SaveToText()
    {
      XmlDocument xmlDoc = new XmlDocument();

      CreateXML(xmlDoc);

      StringWriter sw = new StringWriter();
      // The writer keeps its default formatting, so the text has no indentation or line breaks.
      XmlTextWriter xw = new XmlTextWriter(sw);
      xmlDoc.WriteTo(xw);

      return sw.ToString();
    }

    private void CreateXML (XmlDocument xmlDoc)
    {
      XmlNode rootNode = xmlDoc.CreateElement ("language");

      // Sprachkennung anhängen

      XmlAttribute attrLocale = xmlDoc.CreateAttribute ("id");
      attrLocale.InnerText = currentLocale;

      rootNode.Attributes.Append (attrLocale);

      // Korrekt formatierte Datei erzeugen

      foreach ( KeyValuePair<string, LocaGroup> pair in locaGroup )
      {
        string groupName = pair.Key;
        LocaGroup group = pair.Value;

        XmlNode node = xmlDoc.CreateElement (groupName);

        group.Save(xmlDoc, node);

        rootNode.AppendChild (node);
      }

      // Den genutzten Zeichensatz zwischenspeichern und mit ablegen
      usedCharacters = CollectUniqueCharacters ();

      // The characterset element is written only when at least one character was collected.
      if (usedCharacters != null && usedCharacters.Length > 0)
      {
        XmlNode charsetNode = xmlDoc.CreateElement ("characterset");
        charsetNode.InnerText = usedCharacters;

        rootNode.AppendChild (charsetNode);
      }

      xmlDoc.AppendChild (rootNode);

      XmlDeclaration xmldecl;
      // Declares UTF-8 with no standalone attribute and inserts the declaration ahead of the root.
      xmldecl = xmlDoc.CreateXmlDeclaration ("1.0", null, null);
      xmldecl.Encoding = "UTF-8";
      xmldecl.Standalone = null;
      xmlDoc.InsertBefore (xmldecl, rootNode);
    }




    public override string GetUsedCharacterSet()
    {
      // A nonempty cached set, from the loaded file or the last save, is returned as is; only a
      // missing or empty one is rebuilt from the entries.
      if (usedCharacters == null || usedCharacters.Length == 0)
      {
        usedCharacters = CollectUniqueCharacters();
      }

      return usedCharacters;
    }

    public override string CurrentLocale
    {
      get { return currentLocale; }
    }
    public override string this[string key]
    {
      get { return GetLocaString (key); }
    }

    public override IList<string> GetKeys()
    {
      List<string> list = new List<string>();

      foreach ( KeyValuePair<string, LocaGroup> pair in locaGroup )
      {
        IList<string> keys = pair.Value.GetIDs();

        foreach ( string key in keys )
        {
          // Builds full keys; for example, group "menu" with entry "start" gives "menu.start".
          list.Add (pair.Key + '.' + key);
        }
      }

      return list;
    }

    public override IList<string> GetKeys ( string group )
    {
      LocaGroup locaGroup_ = null;

      if (locaGroup.TryGetValue (group, out locaGroup_))
      {
        return locaGroup_.GetIDs ();
      }

      // An unknown group gives null, not an empty list.
      return null;
    }

    private string GetLocaString(string key)
    {
      // Only the first two dot-separated parts are used: "menu.start" and "menu.start.x" both read
      // entry "start" of group "menu", and a key without a dot gives null.
      string[] groupKeySplit = key.Split (KeySplitter);

      if (groupKeySplit != null && groupKeySplit.Length >= 2)
      {
        LocaGroup group = null;

        if (!locaGroup.TryGetValue (groupKeySplit [0], out group))
        {
          return null;
        }

        if (group != null)
        {
          return group [groupKeySplit [1]];
        }
      }

      return null;
    }

    public bool Set(string key, string value)
    {
      bool valueSet = false;

      // With an existing group, key "g" or "g." removes the whole group, while "g.e" sets entry e
      // or, for an empty value, deletes it. For an unknown group, a group is created only when
      // both the entry name and the value are nonempty. The result says whether one of these cases
      // applied.
      string[] groupKeySplit = key.Split (KeySplitter);

      // An empty first part, as in ".x", changes nothing and returns false.
      if (groupKeySplit != null && groupKeySplit[0].Length > 0)
      {
        LocaGroup group = null;

        if (locaGroup.ContainsKey (groupKeySplit[0]))
        {
          group = locaGroup[groupKeySplit[0]];
        }

        if ( group != null )
        {
          if (groupKeySplit.Length == 1 || groupKeySplit[1] == null || groupKeySplit[1].Length == 0)
          {
            locaGroup.Remove (groupKeySplit[0]);
            valueSet = true;
          }
          else
          {
            group.Set (groupKeySplit[1], value);
            valueSet = true;
          }
        }
        else
        {
          // For example, Set("menu.start", "") on an unknown group returns false and creates
          // nothing.
          if ( groupKeySplit.Length > 1 && groupKeySplit[1].Length > 0 && value != null && value.Length > 0 )
          {
            group = new LocaGroup (groupKeySplit[0]);
            group.Set (groupKeySplit[1], value);
            locaGroup.Add (groupKeySplit[0], group);
            valueSet = true;
          }
        }

      }

      return valueSet;
    }

    public void InitNewLocaTable(string locale)
    {
      currentLocale = locale;

      // Sets the locale that later saves write and empties every group.
      locaGroup.Clear();
    }

    public IList<string> GetLocaGroupNames ()
    {
      List<string> list = new List<string>();

      foreach ( KeyValuePair<string, LocaGroup> pair in locaGroup )
      {
        list.Add (pair.Key);
      }

      return list;
    }
    public IList<string> GetLocaIDs ( string groupName )
    {
      if (!locaGroup.ContainsKey (groupName))
      {
        // An unknown group gives null.
        return null;
      }

      return locaGroup [groupName].GetIDs ();
    }

    public override int NumEntries
    {
      get
      {
        // Es werden alle Enträge der einzelnen Gruppen addiert.
        int counter = 0;

        foreach ( KeyValuePair<string, LocaGroup> pair in locaGroup )
        {
          // For example, groups holding 3 and 5 entries give 8.
          counter += pair.Value.NumEntries;
        }

        return counter;
      }
    }

    private string CollectUniqueCharacters()
    {
      // Each group appends only characters not already in the shared builder, so every character
      // appears once; for example, "bac" is then sorted by char value into "abc".
      StringBuilder sb = new StringBuilder();

      foreach ( KeyValuePair<string, LocaGroup> pair in locaGroup )
      {
        pair.Value.CollectUniqueCharacters (sb);
      }

      string fullString = sb.ToString();

      // Die Charactere sind noch nicht sortiert, also sortiert man sie nun
      char[] characters;
      characters = fullString.ToCharArray ();

      // Zeichen können sortiert dargestellt werden
      Array.Sort (characters);

      return new string (characters);
    }

  }
}

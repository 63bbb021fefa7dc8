/*
 * Abstract access to the localization table. Instance lazily creates one shared LocaManager.
 * GetEditor returns that same object as ILocaEdit, but only after Instance has created it; before
 * that it returns null.
 */
using System.Collections.Generic;

namespace GarvoMex
{
  public abstract class ILocaManager
  {
    public abstract bool Load(string filename);
    public abstract bool LoadFromText(byte[] xmlBytes);
    public abstract string GetUsedCharacterSet();

    private static GarvoMex.LocaManager s_instance = null;

    public static ILocaManager Instance()
    {
      if (s_instance == null )
      {
        s_instance = new LocaManager();
      }

      return s_instance;
    }

    public static ILocaEdit GetEditor()
    {
      return s_instance;
    }

    public abstract string CurrentLocale { get; }
    public abstract IList<string> GetKeys();
    public abstract IList<string> GetKeys(string group);
    public abstract string this[string key] { get; }
    public abstract int NumEntries { get; }
  }
}

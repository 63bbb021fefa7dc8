/*
 * Loads localized strings into a GarvoMex.ILocaManager from Resources text assets named
 * "xml/loca_" plus a locale, and looks strings up as "Group.Id". Awake picks the editor locale or
 * the normalised device locale, then hands the loaded character set and the "FONT" string to
 * FontManager, so fonts are chosen only after the text is loaded.
 */
using UnityEngine;
using GarvoMex;
using System.Runtime.InteropServices;

public class LocaManager : MonoBehaviour
{
	private static LocaManager instance;

	public static string baseFileName = "xml/loca_";

	public static string systemLocale { get; protected set; }

	public static string activeLocale { get; protected set; }

	public string editorLocale = "en";

	private static GarvoMex.ILocaManager locaMgr;


	public static void InitForEditor()
	{
		instance.Awake();
	}

	public LocaManager()
	{
		activeLocale = "en";

		instance = this;
	}


	public void Awake()
	{
		locaMgr = GarvoMex.ILocaManager.Instance();

		systemLocale = SystemLocaleWrapper.GetPreferredLocale();

		if (Application.isEditor)
		{
			SetLocale(editorLocale);
		}
		else if (string.IsNullOrEmpty(systemLocale))
		{
			SetLocale(string.Empty);
		}
		else
		{
			// Device values such as "en_US" become "en-us", matching the asset names and the '-'
			// split in GetFallbackLanguage.
			systemLocale = systemLocale.Replace('_', '-');
			systemLocale = systemLocale.ToLower();

			SetLocale(systemLocale);
		}

		FontManager.SetLocaChars(locaMgr.GetUsedCharacterSet(), GetString("FONT"));
	}


	public static string GetString(string _id)
	{
		if (_id == null || _id == string.Empty)
		{
			Debug.LogError("empty loca id");
			return "ERROR";
		}

		// default when loca group not explicitly set: Default
		if (_id.IndexOf('.') == -1)
		{
			_id = "Default." + _id;
		}

		string loca = locaMgr[_id];

		if (loca == null)
		{
			return "UNKNOWN_LOCA_" + _id;
		}

		loca = loca.Replace("%BREAK%", "\n");

		return loca;
	}


	public static bool Exists(string _id)
	{
		// default when loca group not explicitly set: Default
		if (_id.IndexOf('.') == -1)
		{
			_id = "Default." + _id;
		}
		
		return locaMgr[_id] != null;
	}


	public static void SetLocale(string _locale)
	{
		activeLocale = _locale;

		TextAsset data = null;

		// Tries each locale in the fallback chain until an asset loads: "de-at" tries "de-at",
		// then "de", then "en"; after "en" the fallback is null and the loop ends.
		do
		{
			data = Resources.Load<TextAsset>(baseFileName + activeLocale);

			if (data != null)
			{
				locaMgr.LoadFromText(data.bytes);

				print("SetLocale: " + activeLocale + " (requested locale was: " + _locale + ")");

				return;
			}

			activeLocale = GetFallbackLanguage(activeLocale);

		} while (!string.IsNullOrEmpty(activeLocale));

		print("SetLocale: " + _locale + " not found!");
	}


	private static string GetFallbackLanguage(string _language)
	{
		if (_language == null || _language.Equals("en"))
		{
			return null;
		}

		int index = _language.IndexOf('-');

		string ret = string.Empty;

		if (index < 0)
		{
			ret = "en";
		}
		else
		{
			ret = _language.Substring(0, index);
		}

		Debug.Log("LocaManager: GetFallbackLanguage(" + _language + "): " + ret);

		return ret;
	}

}

/*
 * Holds inspector font sets and publishes one set's fonts through static properties used across
 * the UI. The set is chosen by Init, which runs once both the component and the localization
 * characters exist: Awake calls it if SetLocaChars already ran, and SetLocaChars calls it if Awake
 * already ran. Init takes the set whose id equals fontID, otherwise the first set, and pre-renders
 * the needed characters into the font textures.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FontSet
{
	public string id;
	public Font fontStd;
	public Font fontBold;
	public Font fontCounter;
}

public class FontManager : MonoBehaviour
{
	private static FontManager instance;

	public FontSet[] fontsets;

	private static int activeSet = 0;

	private static string locaChars;
	private static string fontID;

	public static Font fontStd { get; protected set; }
	public static Font fontBold { get; protected set; }
	public static Font fontCounter { get; protected set; }


	private void Awake()
	{
		instance = this;

		if (!string.IsNullOrEmpty(locaChars))
		{
			Init();
		}
	}


	public static void SetLocaChars(string _chars, string _fontID)
	{
		locaChars = _chars;
		fontID = _fontID;

		if (instance != null)
		{
			Init();
		}
	}


	private static void Init()
	{
		if (string.IsNullOrEmpty(fontID))
		{
			Debug.LogError("FontManager Init(): fontID empty!");
		}

		// With no sets the static fonts keep their previous values, which are null before any
		// successful Init.
		if (instance.fontsets == null || instance.fontsets.Length < 1)
		{
			Debug.LogError("FontManager Init(): no fontsets!");

			return;
		}

		activeSet = 0;

		// the first font set, unless one matches the font id
		fontStd = instance.fontsets[activeSet].fontStd;
		fontBold = instance.fontsets[activeSet].fontBold;
		fontCounter = instance.fontsets[activeSet].fontCounter;

		for (int i = 0; i < instance.fontsets.Length; ++i)
		{
			if (instance.fontsets[i].id.Equals(fontID))
			{
				fontStd = instance.fontsets[i].fontStd;
				fontBold = instance.fontsets[i].fontBold;
				fontCounter = instance.fontsets[i].fontCounter;

				break;
			}
		}
		
		// Digits are always added so counters render even when the localized text has none; the
		// counter font gets digits only.
		fontStd.RequestCharactersInTexture(locaChars + "0123456789");
		fontBold.RequestCharactersInTexture(locaChars + "0123456789");
		fontCounter.RequestCharactersInTexture("0123456789");
	}
	
	
	public static Font GetFont(FontType _type)
	{
		switch (_type)
		{
		case FontType.counter:
			return fontCounter;

		case FontType.bold:
			return fontBold;
		}

		return fontStd;
	}
}

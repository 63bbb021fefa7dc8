using UnityEngine;
using System;
using System.IO;
using CrossPromo;


public class CrossPromoWrapper : MonoBehaviour
{
	[Serializable]
	public class PlatformConfig
	{
		public string id;
		public PlatformID platform;
		public bool full;
		public string appID;
		public bool parental;
	}

	public PlatformConfig[] configs;

	public string urlFacebookBrowser;
	public string urlFacebookApp;

	public string nameSaveFile = "crosspromo.sav";

	public CrossPromo.StandardDelegate onButtonClickCallback;

	public static OnLockedDelegateHUD onLockedHUD;

	private StandardDelegate onLockedCrossPromo;

	public delegate void OnLockedDelegateCrossPromo();
	public delegate void OnLockedDelegateHUD(bool _locked);

	private static CrossPromoWrapper instance;


	public CrossPromoWrapper()
	{
		instance = this;
	}


	public void Init()
	{
		bool started = false;

		Options options = new Options();

#if UNITY_IPHONE
		options.platform = PlatformID.apple;
#elif UNITY_ANDROID

#if UNITY_ANDROID_AMAZON
		options.platform = PlatformID.amazon;
#else
		options.platform = PlatformID.google;
#endif

#elif UNITY_WP8
		options.platform = PlatformID.windows;
#else
		options.platform = PlatformID.google;
#endif

		for (int i = 0; i < configs.Length; ++i)
		{
			if (configs[i].platform != options.platform)
			{
				continue;
			}

#if DOGWORLD_FULL
			if (!configs[i].full)
			{
				continue;
			}
#else

			if (configs[i].full)
			{
				continue;
			}
#endif

			options.id = configs[i].appID;
			options.parentalMode = configs[i].parental;
			started = true;

			break;
		}

		options.textStartButton = LocaManager.GetString(options.parentalMode ? "PARENTAL_BUTTON" : "BUTTON_NEWS");
		options.textTitleBanner = LocaManager.GetString("NEWS_HEADER");
		options.textParentPopup = LocaManager.GetString("PARENTAL_INFO");
		options.textParentButton = LocaManager.GetString("PARENTAL_CONFIRM");

		options.fontStartButtonCounter = FontManager.fontBold;
		options.fontStartButton = FontManager.fontStd;
		options.fontParentPopup = FontManager.fontStd;
		options.fontParentButton = FontManager.fontStd;
		options.fontTitleBanner = FontManager.fontBold;
		options.fontParentCounter = FontManager.fontCounter;

		options.refreshInterval = 300.0f;
		options.language = LocaManager.activeLocale;

		options.requestFocusCallback = OnRequestLock;
		options.releaseFocusCallback = OnReleaseLock;

		options.onButtonClickCallback = onButtonClickCallback;

		options.urlFacebookBrowser = urlFacebookBrowser;
		options.urlFacebookApp = urlFacebookApp;

		options.fadeMode = false;

		if (Application.isEditor)
		{
			options.pathSaveFile = Application.dataPath + "/../Savegames/";
			if (!Directory.Exists(options.pathSaveFile))
			{
				Directory.CreateDirectory(options.pathSaveFile);
			}
			options.pathSaveFile = options.pathSaveFile + nameSaveFile;
		}
		else
		{
			options.pathSaveFile = Application.persistentDataPath + "/" + nameSaveFile;
		}

		if (started)
		{
			CrossPromo.CrossPromo.Init(options);
			CrossPromo.CrossPromo.SetState(State.start);
		}
		else
		{
			UnityEngine.Debug.LogWarning("CrossPromoWrapper: no suitable config found for " + options.platform.ToString());
		}
	}


	public void OnRequestLock(StandardDelegate _callback)
	{
		onLockedCrossPromo = _callback;
		FocusManager.SetLocked(true);

		if (onLockedHUD != null)
		{
			onLockedHUD(true);
		}

		if (onLockedCrossPromo != null)
		{
			onLockedCrossPromo();
		}

		Store.IngameStoreUI.ShowStartButton(false);
	}


	public void OnGetFocus()
	{
		if (onLockedHUD != null)
		{
			onLockedHUD(true);
		}

		if (onLockedCrossPromo != null)
		{
			onLockedCrossPromo();
		}
	}

	public void OnReleaseLock()
	{
		if (onLockedHUD != null)
		{
			onLockedHUD(false);
		}

		FocusManager.SetLocked(false);
		Store.IngameStoreUI.ShowStartButton(true);
	}


	public static void Show(bool _show)
	{
		CrossPromo.CrossPromo.SetState(_show ? State.start : State.offline);
	}
}

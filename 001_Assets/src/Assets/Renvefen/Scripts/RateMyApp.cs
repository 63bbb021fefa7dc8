/*
 * Counts app starts in PlayerPrefs and opens a native rating dialog when the count equals
 * showRatePopupAfterNStarts. The dialog's answer comes back as a numeric string in
 * OnRateMyAppButtonResult, which logs it and overwrites the stored count: 0 for remind later or an
 * unknown answer, 999 for rate now or never ask. With the threshold at 10, a reset to 0 brings the
 * dialog back after ten more starts, while 999 makes the next start 1000, which never equals 10.
 */
using UnityEngine;
using GarvoMex;
using System;

public class RateMyApp : MonoBehaviour
{
	public int showRatePopupAfterNStarts = 10;

	public string appIdFreeIos = "YOUR_IOS_FREE_APP_ID";
	public string appIdFullIos = "YOUR_IOS_FULL_APP_ID";
	public string appIdFreeAmazon = "YOUR_AMAZON_FREE_APP_ID";
	public string appIdFullAmazon = "YOUR_AMAZON_FULL_APP_ID";
	public string appIdFreeGoogle = "YOUR_GOOGLE_FREE_APP_ID";
	public string appIdFullGoogle = "YOUR_GOOGLE_FULL_APP_ID";

	private static string key = "RateMyAppStarts";

	private static string urlIosOld	= "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
	private static string urlIos7	= "itms-apps://itunes.apple.com/app/id";
	private static string urlAmazon	= "http://www.amazon.de/gp/aw/cr/";
	private static string urlGoogle	= "https://play.google.com/store/apps/details?id=";
	private static string urlIos = String.Empty;

	protected void Start()
	{
		// GetInt yields 0 for a missing key, so the first start counts as 1.
		int starts = PlayerPrefs.GetInt(key);

		++starts;

		PlayerPrefs.SetInt(key, starts);

		Debug.Log("rate my app: starts=" + starts);
		// LogEvent reads FlurryHandler's static instance, so that component must have awoken
		// before this Start.
		FlurryHandler.LogEvent("ratemyapp", "starts", starts.ToString());

		if (starts == showRatePopupAfterNStarts)
		{
			Debug.Log("rate my app: show rating popup now!!!");

			// The object name is handed on as the receiver for the dialog's result.
			ShowReviewPopup(gameObject.name);
		}

		urlIos = urlIosOld;

		if (urlIosOld.Length == 0 || urlIos7.Length == 0 || urlAmazon.Length == 0 || urlGoogle.Length == 0 || urlIos.Length == 0)
		{
			Debug.LogError("rate my app urls are empty (this should never happen, not even in the editor)!");
		}
	}

	public void ShowReviewPopup(string _receiverObjectName)
	{
		String url = "error";

		// The link is built from urlGoogle and appIdFreeGoogle; the other IDs are not read here.
		url = urlGoogle + appIdFreeGoogle;

		Debug.Log("rate my app urL: " + url);

		RateMyAppWrapper.SetITunesURL(url);
		
		string windowTitle = LocaManager.GetString("RATEMYAPP_TITLE");
		string windowMessage = LocaManager.GetString("RATEMYAPP_MESSAGE");
		string windowButtonRemind = LocaManager.GetString("RATEMYAPP_BTN_REMIND");
		string windowButtonRateNow = LocaManager.GetString("RATEMYAPP_BTN_RATENOW");
		string windowButtonIgnore = LocaManager.GetString("RATEMYAPP_BTN_IGNORE");

		RateMyAppWrapper.SetLocalizedStrings(windowTitle, windowMessage, windowButtonRemind, windowButtonRateNow, windowButtonIgnore);

		RateMyAppWrapper.AskForReview(_receiverObjectName);
	}

	public void OnRateMyAppButtonResult(string _message)
	{
		Debug.Log("rate my app button result: " + _message);

		// Int32.Parse throws on a non-numeric message, so the switch and Result are skipped in
		// that case.
		int result = Int32.Parse(_message);

		switch (result)
		{
		case 0:
			Debug.Log("rate my app: button result = 0 (remind me later)");
			Result(0, "remind me later", "RateMyAppLater");
			break;
		case 1:
			Debug.Log("rate my app: button result = 1 (rate it now)");
			Result(999, "rate it now", "RateMyAppYes");
			break;
		case 2:
			Debug.Log("rate my app: button result = 2 (do not ask again)");
			Result(999, "do not ask again", "RateMyAppNo");
			break;
		case -1:
		default:
			Debug.Log("rate my app: button result = -1 (unknown)");
			Result(0, "unknown", null);
			break;
		}
	}


	private void Result(int _starts, string _event, string _adjustIoEvent)
	{
		FlurryHandler.LogEvent("ratemyapp", "buttonstate", _event);

		PlayerPrefs.SetInt(key, _starts);
	}
}

using UnityEngine;
using System.Collections;

using GarvoMex;
using GoogleMobileAds.Api;

public class AdmobWrapper : MonoBehaviour 
{
	public string keyIOS;
	public string keyGoogle;
	public GUIStyle styleTestWarning;

	private string key;
	private string testID;

	private int numLoaded = 0;
	private int numShown = 0;

	private static bool activated = false;
	private static AdmobWrapper instance = null;
	private InterstitialAd interstitial;

	public float loadDelayInSeconds = 10.0f;


	// Use this for initialization
	void Start () 
	{
		instance = this;
		testID = Random.Range(100000, 9999999).ToString();

#if UNITY_IPHONE
		key = keyIOS;
#elif UNITY_ANDROID
		key = keyGoogle;
#else
		key = testID;
#endif

#if DOGWORLD_FULL
		activated = false;
#else
		activated = true;
#endif

		if (activated)
		{
			Debug.Log("AdmobWrapper: Start() - key: " + key);

			LoadNew();
		}
	}


	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		Debug.Log("AdmobWrapper: HandleAdClosed()");

		if (activated && !SpecialIapHandler.adsDisabled)
		{
			LoadNew();
		}
	}


	void Init () 
	{

	}


	public void OnDestroy()
	{
#if UNITY_IPHONE || UNITY_ANDROID
		if (interstitial != null)
		{
			interstitial.Destroy();
		}
#endif
	}


	public static void ShowIntertitial()
	{
		if (!activated || SpecialIapHandler.adsDisabled)
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - not activated");

			return;
		}

		if (instance.interstitial == null)
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - not loaded");

			instance.LoadNew();
		}
		else if (instance.interstitial.IsLoaded())
		{
			Debug.Log("AdmobWrapper: ShowIntertitial()");

			instance.interstitial.Show();
		}
		else
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - waiting");
		}
	}


	private void LoadNew()
	{
		if (!activated || SpecialIapHandler.adsDisabled)
		{
			Debug.Log("AdmobWrapper: LoadNew() - not activated");

			return;
		}

		if (instance == null)
		{
			Debug.Log("AdmobWrapper: LoadNew() - instance == null");

			return;
		}

		Debug.Log("AdmobWrapper: LoadNew() " + instance.key + " nr." + (++numLoaded));

		if (interstitial != null)
		{
			interstitial.Destroy();
		}

		interstitial = new InterstitialAd(instance.key);

		if (interstitial == null)
		{
			Debug.Log("AdmobWrapper: InterstitialAd == null");

			return;
		}

		Debug.Log("AdmobWrapper: new InterstitialAd done");

		interstitial.OnAdClosed += HandleAdClosed;
		interstitial.OnAdLoaded += AdLoaded;
		interstitial.OnAdFailedToLoad += AdFailedToLoad;

		Debug.Log("AdmobWrapper: new AdRequest.Builder()");

		AdRequest request = new AdRequest.Builder().Build();

		if (request == null)
		{
			Debug.Log("AdmobWrapper: request == null");
		}
		else
		{
			Debug.Log("AdmobWrapper: request = " + request.ToString());
		}

		instance.interstitial.LoadAd(request);
	}


	public void AdLoaded(object sender, System.EventArgs args)
	{
		Debug.Log("AdmobWrapper: AdLoaded()");
	}


	public void AdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("AdmobWrapper: AdFailedToLoad - " + args.Message);

		if (activated && !SpecialIapHandler.adsDisabled)
		{
			StartCoroutine(LoadTimer());
		}
	}


	public IEnumerator LoadTimer()
	{
		yield return new WaitForSeconds(loadDelayInSeconds);
		LoadNew();
	}
}

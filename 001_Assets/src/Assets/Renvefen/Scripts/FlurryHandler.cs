/*
 * Sends analytics events to the Android FlurryAgent class through Unity's JNI wrappers. Awake
 * stores the singleton, marks the handler active with the Google free key and opens a session, and
 * OnApplicationPause closes and reopens sessions as the app pauses and resumes. The static logging
 * methods read everything through instance, so Awake must have run before any of them, and they do
 * nothing unless both flurryActive and sessionActive are true. AddSessionEvent collects named
 * counters in memory, and EndSession sends them as the parameters of one "Close" event before
 * ending the session.
 */
using GarvoMex;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class FlurryHandler : MonoBehaviour
{
	[HideInInspector] public static FlurryHandler instance;

	public static string key;
	/// <summary>
	/// Of these inspector keys, Awake reads only apiKeyAndroidGoogleFree, and copies it into the
	/// static key that StartSession passes to init.
	/// </summary>
	public string apiKey;
	public string apiKeyFree;
	public string apiKeyAndroidGoogle;
	public string apiKeyAndroidGoogleFree;
	public string apiKeyAndroidAmazon;
	public string apiKeyAndroidAmazon2;
	public string apiKeyAndroidAmazonFree;

	[DllImport("__Internal")]
	private static extern void _Flurry_startSession(string appName);
	[DllImport("__Internal")]
	private static extern void _Flurry_trackEvent(string eventName);
	[DllImport("__Internal")]
	private static extern void _Flurry_trackEventWithParameters(string eventName, string objects, string keys);
	[DllImport("__Internal")]
	private static extern void _Flurry_startTimedEvent(string eventName);
	[DllImport("__Internal")]
	private static extern void _Flurry_startTimedEventWithParameters(string eventName, string objects, string keys);
	[DllImport("__Internal")]
	private static extern void _Flurry_endTimedEvent(string eventName);

	/// <summary>
	/// Gate checked first by every session and logging method; Awake is the only place that sets
	/// it.
	/// </summary>
	private bool flurryActive;
	/// <summary>
	/// Pipe-separated keys and values built by ParseParameters and ParseIntParameters, where entry
	/// n of one string pairs with entry n of the other.
	/// </summary>
	private string tmpKeys;
	private string tmpObjects;

	/// <summary>
	/// True from StartSession until EndSession; logging calls made while it is false are dropped
	/// without error.
	/// </summary>
	private bool sessionActive;

	private AndroidJavaClass cls_FlurryAgent;

	/// <summary>
	/// Counters accumulated by AddSessionEvent; EndSession reports them but does not clear them, so
	/// totals carry over into the session that starts after a resume.
	/// </summary>
	private Dictionary<string, int> dict = new Dictionary<string, int>();

	// ------------------------------------------------------------------------------
	public void Awake()
	{
		instance = this;

		flurryActive = false;

		Debug.Log("Flurry Awake: GOOGLE FREE");

		key = apiKeyAndroidGoogleFree;
		flurryActive = true;

		StartSession();
	}

	// ------------------------------------------------------------------------------
	private void OnApplicationPause(bool _pause)
	{
		if (!_pause)
		{
			// Resuming opens a new session and pausing ends the current one, so each foreground
			// period is reported separately.
			StartSession();
		}
		else
		{
			EndSession();
		}
	}

	// ------------------------------------------------------------------------------
	private void StartSession()
	{
		if (!flurryActive)
		{
			Debug.Log("Flurry StartSession: flurryActive = false");

			return;
		}

		Debug.Log("Flurryhandler.StartSession");

		sessionActive = true;

		cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");

		if (flurryActive)
		{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// init receives the current activity and the key before onStartSession is
					// called on the same activity; the using blocks release the C# wrappers
					// afterwards.
					instance.cls_FlurryAgent.CallStatic("init", obj_Activity, key);
					instance.cls_FlurryAgent.CallStatic("onStartSession", obj_Activity);
				}
			}
		}
	}

	// ------------------------------------------------------------------------------
	private void OnDestroy()
	{
		EndSession();
	}

	// ------------------------------------------------------------------------------
	private void EndSession()
	{
		// Makes a second call harmless, for example OnDestroy after a pause has already ended the
		// session.
		if (!flurryActive || !sessionActive)
		{
			Debug.Log("Flurry EndSession: flurryActive: " + flurryActive + " sessionActive: " + sessionActive);

			return;
		}

		Debug.Log("Flurry EndSession: flurryActive = false");

		// Cleared before the Close event is sent; LogEventAndroid does not check this flag, so the
		// event still goes out.
		sessionActive = false;

		Dictionary<string, string> d = new Dictionary<string, string>();

		// The Java map takes strings only, so counts are converted, e.g. {"levels": 3} becomes
		// {"levels": "3"}.
		foreach (KeyValuePair<string, int> kvp in dict)
		{
			d.Add(kvp.Key, kvp.Value.ToString());
		}

		FlurryHandler.LogEventAndroid("Close", d);

		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				instance.cls_FlurryAgent.CallStatic("onEndSession", obj_Activity);
			}
		}
	}

	// ------------------------------------------------------------------------------
	public static void AddSessionEvent(string _name, int _num, bool _overwriteNum)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		int prevNum = 0;

		// Dictionary.Add throws on an existing key, so the old entry is removed first. With
		// "coins" at 5, adding 3 gives 8, or 3 when _overwriteNum is true; a name not yet present
		// starts from 0.
		if (instance.dict.TryGetValue(_name, out prevNum))
		{
			instance.dict.Remove(_name);
		}

		instance.dict.Add(_name, _overwriteNum ? _num : prevNum + _num);
	}

	// ------------------------------------------------------------------------------
	public static void LogEvent(string _eventName)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		instance.cls_FlurryAgent.CallStatic<AndroidJavaObject>("logEvent", _eventName);
	}

	// ------------------------------------------------------------------------------
	public static void LogEvent(string _eventName, string _key, string _value)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			Debug.Log("Flurry LogEvent: flurryActive: " + instance.flurryActive + " sessionActive: " + instance.sessionActive);

			return;
		}

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(_key, _value);

		LogEventAndroid(_eventName, param);
	}

	// ------------------------------------------------------------------------------
	public static void LogEvent(string _eventName, Dictionary<string, string> _params)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		LogEventAndroid(_eventName, _params);
	}

	// ------------------------------------------------------------------------------
	public static void StartTimedEvent(string _eventName)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		// The true argument marks the event as timed; EndTimedEvent with the same name closes it.
		instance.cls_FlurryAgent.CallStatic<AndroidJavaObject>("logEvent", _eventName, true);
	}

	// ------------------------------------------------------------------------------
	public void StartTimedEvent(string _eventName, string _key, string _value)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(_key, _value);

		LogEventAndroid(_eventName, param, true);
	}

	// ------------------------------------------------------------------------------
	public static void StartTimedEvent(string _eventName, Dictionary<string, string> _params)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		LogEventAndroid(_eventName, _params, true);
	}

	// ------------------------------------------------------------------------------
	public static void EndTimedEvent(string _eventName)
	{
		if (!instance.flurryActive || !instance.sessionActive)
		{
			return;
		}

		instance.cls_FlurryAgent.CallStatic("endTimedEvent", _eventName);
	}

	// ------------------------------------------------------------------------------
	private static void ParseParameters(Dictionary<string, string> _params)
	{
		// Each pair appends a trailing separator: {a: 1, b: 2} yields "a|b|" and "1|2|"; an empty
		// dictionary leaves both strings empty.
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;

		foreach (KeyValuePair<string, string> kvp in _params)
		{
			instance.tmpKeys += kvp.Key + "|";
			instance.tmpObjects += kvp.Value + "|";
		}
	}

	// ------------------------------------------------------------------------------
	private static void ParseIntParameters(Dictionary<string, int> _params)
	{
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;

		foreach (KeyValuePair<string, int> kvp in _params)
		{
			instance.tmpKeys += kvp.Key + "|";
			instance.tmpObjects += kvp.Value.ToString() + "|";
		}
	}

	// ------------------------------------------------------------------------------
	private static void LogEventAndroid(string eventId, Dictionary<string, string> parameters, bool timed = false)
	{
		// Builds a java.util.HashMap from the C# dictionary and passes it to logEvent together
		// with the timed flag.
		using (AndroidJavaObject eventParameterMap = new AndroidJavaObject("java.util.HashMap"))
		{
			IntPtr methodId = AndroidJNIHelper.GetMethodID(eventParameterMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

			object[] p = new object[2];

			foreach (KeyValuePair<string, string> kvp in parameters)
			{
				// Each key and value is wrapped in a java.lang.String; the C# wrappers are
				// disposed after put, while the map keeps its own references to the strings.
				using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
				{
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
					{
						p[0] = k;
						p[1] = v;
						AndroidJNI.CallObjectMethod(eventParameterMap.GetRawObject(), methodId, AndroidJNIHelper.CreateJNIArgArray(p));
					}
				}
			}

			instance.cls_FlurryAgent.CallStatic<AndroidJavaObject>("logEvent", eventId, eventParameterMap, timed);
		}
	}
}

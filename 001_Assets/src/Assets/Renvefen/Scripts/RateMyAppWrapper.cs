/*
 * Static bridge to an Android Java rating plugin. SetITunesURL and SetLocalizedStrings only cache
 * values in static fields, and AskForReview creates the Java object once, passes the cached values
 * to SetMembers and shows the dialog, so the setters must be called first. In the editor each
 * method logs a warning and returns without storing or calling anything.
 */
using UnityEngine;

public class RateMyAppWrapper
{
	private static AndroidJavaObject javaObject;

	public static void AskForReview(string _callbackObjectName)
	{
		if (Application.isEditor)
		{
			Debug.LogWarning("review dialog should be shown now (this is supported only on ios device)");
			return;
		}

		InitJavaObject();
		// Argument order must match the plugin's SetMembers: receiver name, title, message,
		// remind, rate now, ignore, then url.
		javaObject.Call("SetMembers",
		                		_callbackObjectName,
		                		windowTitle,
		                		windowMessage,
		                		windowButtonRemind,
		                		windowButtonRateNow,
		                		windowButtonIgnore,
		                		url
		                		);
		javaObject.Call("ShowRateDialog");
	}

	public static void SetITunesURL(string _url)
	{
		if (Application.isEditor)
		{
			Debug.LogWarning("cannot send itunes url to obj-c in editor)");
			return;
		}

		url = _url;
	}

	public static void SetLocalizedStrings(string _windowTitle,
	                                       string _windowMessage,
	                                       string _windowButtonRemind,
	                                       string _windowButtonRateNow,
	                                       string _windowButtonIgnore)
	{

		if (Application.isEditor)
		{
			Debug.LogWarning("cannot send loca strings to obj-c in editor)");
			return;
		}

		windowTitle = _windowTitle;
		windowMessage = _windowMessage;
		windowButtonRemind = _windowButtonRemind;
		windowButtonRateNow = _windowButtonRateNow;
		windowButtonIgnore = _windowButtonIgnore;
	}

	private static string url;
	private static string windowTitle;
	private static string windowMessage;
	private static string windowButtonRemind;
	private static string windowButtonRateNow;
	private static string windowButtonIgnore;

	private static void InitJavaObject()
	{
		// The Java object is created on the first AskForReview and reused; every later call logs
		// this warning.
		if (javaObject != null)
		{
			Debug.LogWarning("AndroidRateMyApp java object already initialized... skipping");
			return;
		}

		string pluginName = "com.brinoza.tools.AndroidRateMyApp";
	
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject =  new AndroidJavaObject (pluginName, obj_Activity);
			}
		}
	}
}

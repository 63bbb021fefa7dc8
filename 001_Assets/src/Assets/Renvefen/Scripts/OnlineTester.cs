using UnityEngine;
using System.Collections.Generic;

public class OnlineTester : MonoBehaviour
{
	public static bool online { get; protected set; }

	public bool editorOnline;

	private static OnlineTester instance;
	private List<OnlineStateChangeDelegate> callbacks;

	// ------------------------------------------------------------------------------
	private void Awake()
	{
		instance = this;
	}

	// ------------------------------------------------------------------------------
	private void Start()
	{
		callbacks = new List<OnlineStateChangeDelegate>();
		
		DontDestroyOnLoad(gameObject);

		CheckOnline(false);
	}

	// ------------------------------------------------------------------------------
	private void Update()
	{
		CheckOnline(true);
	}

	// ------------------------------------------------------------------------------
	public static void AddCallback(OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Add(_callback);
	}

	// ------------------------------------------------------------------------------
	public static void RemoveCallback(OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Remove(_callback);
	}

	// ------------------------------------------------------------------------------
	private void CheckOnline(bool _callbacks)
	{
		bool prevOnline = online;

#if UNITY_EDITOR
		online = editorOnline;
#else
		online = NetworkReachability.NotReachable != Application.internetReachability;
#endif
		if (prevOnline != online)
		{
			Debug.Log(online ? "OnlineTester: now online" : "OnlineTester: now offline");

			if (_callbacks)
			{
				for (int i = 0; i < callbacks.Count; ++i)
				{
					callbacks[i](online);
				}
			}
		}
	}
}

/*
 * Initialises Parse through its base class. Each received push passes the raw payload and the
 * current activity to a Java helper, logs every payload key and value, and records a PushOpen
 * analytics event. Start records an app-open event. Exceptions thrown by either analytics call are
 * caught and logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Parse;

public class PushNotification : ParseInitializeBehaviour 
{

	// Use this for initialization
	public override void Awake()
	{
		base.Awake();

		ParsePush.ParsePushNotificationReceived += (sender, args) => 
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.parse.ParsePushUnityHelper");
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			jc.CallStatic("handleParsePushNotificationReceived", playerActivity, args.StringPayload);

			var dict = args.Payload;
			foreach (var key in dict.Keys)
				Debug.Log("[PushNotification] Payload: " + key + ": " + dict[key]);

			try
			{
				var dic = new Dictionary<string, string>
				{
					{"OpenPush", "Android"}
				};
				ParseAnalytics.TrackEventAsync("PushOpen", dic);
			}
			catch (Exception e)
			{
				Debug.Log("[PushNotification] Error:\t" + e);
			}
		};
	}

	void Start()
	{
		try 
		{
			ParseAnalytics.TrackAppOpenedAsync();
		}
		catch (Exception e)
		{
			Debug.Log("[PushNotification] Error:\t" + e);
		}
	}
}

// Stand-in for the Parse SDK's push and analytics service, written from its callers.
// ParseInitializeBehaviour starts the SDK; a push that reaches the device
// (com.parse.ParsePushUnityHelper.StandInPush) is raised as ParsePush.ParsePushNotificationReceived
// at the next frame, with the JSON payload as text and as a dictionary. ParseAnalytics records
// each event through Debug.Log ("[parse] event ...").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Parse
{
	public class ParseInitializeBehaviour : MonoBehaviour
	{
		/// <summary>Starts the SDK afresh: handlers attached before it are dropped.</summary>
		public virtual void Awake() { ParsePush.Start(); }
	}

	public class ParsePushNotificationEventArgs : EventArgs
	{
		public string StringPayload { get; private set; }
		public IDictionary<string, object> Payload { get; private set; }

		internal ParsePushNotificationEventArgs(string payload)
		{
			StringPayload = payload;
			Payload = JObject.Parse(payload).ToObject<Dictionary<string, object>>();
		}
	}

	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		internal static void Start() { ParsePushNotificationReceived = null; }

		/// <summary>Raises the push (a JSON object) at the next frame; throws at once on a payload that is no JSON object.</summary>
		internal static void Receive(string payload)
		{
			var args = new ParsePushNotificationEventArgs(payload);
			Player.Post(() =>
			{
				var handler = ParsePushNotificationReceived;
				if (handler == null) return;
				try { handler(null, args); }
				catch (Exception e) { Debug.LogException(e); }
			});
		}
	}

	public static class ParseAnalytics
	{
		public static Task TrackAppOpenedAsync() { return Track("AppOpened", null); }

		public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions) { return Track(name, dimensions); }

		static Task Track(string name, IDictionary<string, string> dimensions)
		{
			string text = dimensions == null ? "" : " " + string.Join(", ", dimensions.Select(d => d.Key + "=" + d.Value).ToArray());
			Debug.Log("[parse] event " + name + text);
			return Task.FromResult(0);
		}
	}
}

// Device stand-in: the Android device's side of the bridge. com.unity3d.player.UnityPlayer (the
// current activity, UnitySendMessage back into the game) and UnityEngine.StandIn.Device: the
// device's settings, its screen (dialogs and toasts print through Debug.Log with "[device]"), and
// what it keeps across runs of the app (granted permissions, the shortcut, the last camera file),
// in a file of the device under the data root. README lists the settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
	public static class Device
	{
		/// <summary>UNITY_DIALOG_ANSWER: yes (the positive button), no (the negative one, or back), ask (read from standard input).</summary>
		public static string DialogAnswer = Settings.Env("UNITY_DIALOG_ANSWER", "yes");
		/// <summary>UNITY_DEVICE_PICK: the file the camera or the album hands back; empty when the user backs out.</summary>
		public static string Picked = Settings.Env("UNITY_DEVICE_PICK", "");
		/// <summary>The picked file as it lies under the data root; null when the user backs out.</summary>
		internal static string PickedPath { get { return string.IsNullOrEmpty(Picked) ? null : Settings.DevicePath(Picked); } }
		/// <summary>UNITY_DEVICE_INTENT: the file the app was opened with; empty for a plain launch.</summary>
		public static string Intent = Settings.Env("UNITY_DEVICE_INTENT", "");

		/// <summary>Set once standard input has ended while a dialog waited for an answer.</summary>
		public static bool InputEnded;

		public const string Package = "co.renbeto.paipai_galvorio";
		static string StateFile { get { return Settings.DevicePath("/data/system/standin/state.txt"); } }

		public static void Show(string text) { Debug.Log("[device] " + text); }

		/// <summary>Shows a dialog and returns the user's answer: true for the positive button.</summary>
		public static bool Ask(string title, string message, params string[] buttons)
		{
			Show("dialog: " + title + " | " + message + " [" + string.Join("] [", buttons) + "]");
			string answer = DialogAnswer;
			if (answer == "ask")
			{
				Console.Write("[device] answer (y/n): ");
				answer = Console.ReadLine();
				InputEnded = answer == null;
				if (InputEnded) answer = "y";
			}
			return !answer.Trim().StartsWith("n", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Calls method on the GameObject named receiver at the next frame; nothing when either name is empty.</summary>
		public static void Callback(string receiver, string method, string message)
		{
			if (!string.IsNullOrEmpty(receiver) && !string.IsNullOrEmpty(method))
				com.unity3d.player.UnityPlayer.UnitySendMessage(receiver, method, message);
		}

		public static string State(string key)
		{
			string value;
			return ReadState().TryGetValue(key, out value) ? value : null;
		}

		/// <summary>Keeps a value on the device; null forgets it.</summary>
		public static void SetState(string key, string value)
		{
			var state = ReadState();
			if (value == null) state.Remove(key);
			else state[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(StateFile));
			File.WriteAllLines(StateFile, state.Select(p => p.Key + "\t" + p.Value).ToArray());
		}

		static Dictionary<string, string> ReadState()
		{
			var state = new Dictionary<string, string>();
			if (File.Exists(StateFile))
				foreach (string line in File.ReadAllLines(StateFile))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) state[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			return state;
		}

		/// <summary>The device's id of a file (as a media store id): a positive number fixed by its path.</summary>
		public static int FileId(string path)
		{
			uint hash = 2166136261;
			foreach (char c in path) hash = (hash ^ c) * 16777619;
			return (int)(hash & 0x7fffffff);
		}
	}
}

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static readonly object currentActivity = new co.renbeto.paipai_galvorio.MainActivity();

		/// <summary>Sends message to the method of the GameObject named obj, at the start of the next frame.</summary>
		public static void UnitySendMessage(string obj, string method, string message)
		{
			Player.Post(() =>
			{
				GameObject go = GameObject.Find(obj);
				if (go == null) Debug.LogWarning("UnitySendMessage: object " + obj + " not found");
				else go.SendMessage(method, message);
			});
		}
	}
}

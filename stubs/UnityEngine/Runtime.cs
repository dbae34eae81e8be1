// Engine stand-in: Time (a simulated clock stepped by StandIn.Player), Input (set by the host and
// tests through its StandIn members), Screen, Application, SystemInfo, Debug and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary }
	public enum LogType { Error, Warning, Log, Exception }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;

		internal static void Step(float seconds)
		{
			unscaledDeltaTime = seconds;
			// Unlike Unity, deltaTime is not capped by a maximum delta time, so a long Step gives
			// an equally long deltaTime.
			deltaTime = seconds * timeScale;
			time += deltaTime;
			// realtimeSinceStartup follows the simulated steps, while Unity's counts wall-clock
			// time.
			realtimeSinceStartup += seconds;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] m_Touches = new Touch[0];

		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
		/// <summary>
		/// An axis that was never set returns 0 here; Unity throws an ArgumentException for an axis
		/// that is not set up in the input settings.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static int touchCount { get { return m_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return m_Touches[index]; }

		// Stand-in controls: a key or button pressed or released is seen down (or up) for one frame.
		public static void StandInPressKey(KeyCode key) { down.Add(key); }
		public static void StandInReleaseKey(KeyCode key) { up.Add(key); }
		public static void StandInMouseButton(int button, bool pressed)
		{
			if (pressed && !buttons[button]) buttonsDown[button] = true;
			if (!pressed && buttons[button]) buttonsUp[button] = true;
			buttons[button] = pressed;
		}
		public static void StandInAxis(string name, float value) { axes[name] = value; }
		public static void StandInTouches(params Touch[] touches) { m_Touches = touches ?? new Touch[0]; }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			Array.Clear(buttonsDown, 0, 3);
			Array.Clear(buttonsUp, 0, 3);
		}
		internal static void Reset()
		{
			EndFrame(); axes.Clear();
			Array.Clear(buttons, 0, 3);
			m_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get { return Settings.ScreenWidth; } }
		public static int height { get { return Settings.ScreenHeight; } }
		public static bool fullScreen = true;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The device model, and below it the platform, product name and version, are fixed in this
		/// stub, where Unity reports the running device and the project's settings.
		/// </summary>
		public static string deviceModel { get { return "Stand-in device"; } }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Dir(Settings.PersistentDataPath); } }
		public static string temporaryCachePath { get { return Dir(Settings.TemporaryCachePath); } }
		public static string streamingAssetsPath { get { return Settings.StreamingAssetsPath; } }
		public static string dataPath { get { return Settings.DataPath; } }
		public static NetworkReachability internetReachability { get { return Settings.Reachability; } }
		public static SystemLanguage systemLanguage { get { return Settings.Language; } }
		public static string productName { get { return "Rennerio"; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate = -1;
		/// <summary>Every URL the app asked the device to open, newest last.</summary>
		public static readonly List<string> StandInOpenedUrls = new List<string>();

		public static void Quit() { Debug.Log("Application.Quit"); Player.Quit(); }
		/// <summary>
		/// OpenURL only logs and records the URL, where Unity hands it to the device to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); StandInOpenedUrls.Add(url); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

		static string Dir(string path) { Directory.CreateDirectory(path); return path; }
		internal static void Log(string text, string trace, LogType type)
		{
			if (Settings.LogToConsole) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			if (logMessageReceived != null) logMessageReceived(text, trace, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(Str(message), "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log(Str(message), "", LogType.Warning); }
		public static void LogError(object message) { Application.Log(Str(message), "", LogType.Error); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only the one-type constructor exists here; Unity's RequireComponent also takes two or
		/// three types.
		/// </summary>
		public RequireComponent(Type type) { m_Type0 = type; }
	}
}

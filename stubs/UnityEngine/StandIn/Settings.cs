// Stand-in settings for the engine: read once from environment variables, settable by the host
// example and the tests. README lists every variable and its default.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
	public static class Settings
	{
		/// <summary>UNITY_DATA_ROOT: every path the app writes lies under it.</summary>
		public static string DataRoot = Env("UNITY_DATA_ROOT", Path.Combine(Path.GetTempPath(), "rennerio-standin"));

		/// <summary>UNITY_RESOURCES: the project's Resources folder (copied beside the binaries by the build).</summary>
		public static string ResourcesPath = Env("UNITY_RESOURCES", Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "Resources"));

		/// <summary>UNITY_REACHABILITY: NotReachable, ReachableViaCarrierDataNetwork or ReachableViaLocalAreaNetwork.</summary>
		public static NetworkReachability Reachability = (NetworkReachability)Enum.Parse(typeof(NetworkReachability),
			Env("UNITY_REACHABILITY", "ReachableViaLocalAreaNetwork"));

		/// <summary>UNITY_SCREEN: width x height in pixels.</summary>
		static readonly string[] screenSize = Env("UNITY_SCREEN", "1080x1920").Split('x');
		public static int ScreenWidth = int.Parse(screenSize[0]);
		public static int ScreenHeight = int.Parse(screenSize[1]);

		/// <summary>UNITY_LANGUAGE: a SystemLanguage name.</summary>
		public static SystemLanguage Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Env("UNITY_LANGUAGE", "English"));

		/// <summary>UNITY_LOG: 1 prints Debug output to the console, 0 keeps it quiet.</summary>
		public static bool LogToConsole = Env("UNITY_LOG", "1") != "0";

		/// <summary>
		/// UNITY_HOSTS: "name=127.0.0.1:port;other=127.0.0.1:port". WWW sends a request for a mapped host to
		/// its loopback address; a host that is neither mapped nor loopback is never contacted.
		/// </summary>
		public static Dictionary<string, string> Hosts = ParseHosts(Env("UNITY_HOSTS", ""));

		/// <summary>
		/// UNITY_WEBCAMS: the device's cameras in WebCamTexture.devices order, "name:front|back:RRGGBB;...";
		/// each camera's frames are of its plain colour. Set empty in code: a device without a camera.
		/// </summary>
		public static string WebCams = Env("UNITY_WEBCAMS", DefaultWebCams);
		public const string DefaultWebCams = "Front Camera:front:C8A08C;Back Camera:back:708090";

		/// <summary>Seconds of game time each frame of the player loop takes.</summary>
		public static float FrameSeconds = 1f / 30f;

		public static string PersistentDataPath { get { return Path.Combine(DataRoot, "files"); } }
		public static string TemporaryCachePath { get { return Path.Combine(DataRoot, "cache"); } }
		public static string StreamingAssetsPath { get { return Path.Combine(DataRoot, "StreamingAssets"); } }
		public static string DataPath { get { return Path.Combine(DataRoot, "Data"); } }

		/// <summary>A device path (/sdcard/..., /storage/..., /data/...) as it lies under the data root.</summary>
		public static string DevicePath(string path)
		{
			if (path == null || !path.StartsWith("/") || path.StartsWith(DataRoot)) return path;
			return Path.Combine(DataRoot, "device", path.TrimStart('/'));
		}

		/// <summary>An environment variable's value, or the fallback when it is unset or empty.</summary>
		public static string Env(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static Dictionary<string, string> ParseHosts(string text)
		{
			var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string pair in text.Split(';'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
			}
			return map;
		}
	}
}

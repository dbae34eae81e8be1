// Device stand-in: the camera and share hooks (com.Rennerio.hookos.Hooks) and the push helper
// (com.parse.ParsePushUnityHelper). The camera and the image browser hand back Device.Picked to the
// named GameObject's OnFinishLoadTexture ("Error" when the user backs out); the rest print.
// ParsePushUnityHelper.StandInPush is a push reaching the device: the Parse stand-in raises it.
using UnityEngine.StandIn;

namespace com.Rennerio.hookos
{
	public static class Hooks
	{
		public static void CameraView(string callbackObject, bool isFaceCam, bool showTutorial) { Return(callbackObject, "camera"); }
		public static void BrowseForImage(string callbackObject) { Return(callbackObject, "album"); }
		public static void SoundMute(bool isMute) { Device.Show("background sound " + (isMute ? "muted" : "on")); }
		public static void ShareImage(string file, string subject, string message) { Device.Show("share image " + file + " | " + message); }
		public static void ShareVideo(string file, string subject, string message) { Device.Show("share video " + file + " | " + message); }
		public static void ScanFile(string path) { Device.Show("media scanned: " + path); }

		static void Return(string callbackObject, string app)
		{
			Device.Callback(callbackObject, "OnFinishLoadTexture", co.renbeto.paipai_galvorio.MainActivity.Pick(app) ?? "Error");
		}
	}
}

namespace com.parse
{
	public static class ParsePushUnityHelper
	{
		public static void handleParsePushNotificationReceived(object activity, string payload) { Device.Show("notification: " + payload); }
		/// <summary>Stand-in control: a push (a JSON object) reaches the device and is raised in the app at the next frame.</summary>
		public static void StandInPush(string payload) { Parse.ParsePush.Receive(payload); }
	}
}

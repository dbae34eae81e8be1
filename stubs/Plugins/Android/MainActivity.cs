// Device stand-in: the app's Android activity (com.unity3d.player.UnityPlayer.currentActivity) and
// the helpers the game calls on it: its folders, permissions, dialogs and toasts, sharing, the
// home-screen shortcut, the device's 3D files, the camera and the album. Paths it hands out lie
// under the data root; paths it is given are mapped there (Settings.DevicePath). Answers come from
// the Device settings; callbacks reach the game through UnitySendMessage.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace co.renbeto.paipai_galvorio
{
	public class MainActivity
	{
		static readonly string[] RequiredPermissions = { "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE" };

		public string getFilesPath() { return Folder("/data/data/" + Device.Package + "/files"); }
		public string getScreenshotsPath() { return Folder("/sdcard/Pictures/Screenshots"); }
		public long getCurrentTime() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds; }

		public bool hasPermission(string permission) { return Device.State(permission) != null; }
		public bool hasRequiredPermissions() { return RequiredPermissions.All(hasPermission); }
		public void requestPermission(string permission, string receiver, string granted, string rejected)
		{
			bool yes = Device.Ask(Application.productName, "Allow " + permission + "?", "Allow", "Deny");
			if (yes) Device.SetState(permission, "granted");
			Device.Callback(receiver, yes ? granted : rejected, "");
		}

		public void showLongToast(string text) { Device.Show("toast: " + text); }
		public void showConfirmDialog(string title, string message, string button, string receiver, string method)
		{
			Device.Ask(title, message, button);
			Device.Callback(receiver, method, "");
		}
		public void showDialog(string title, string message, string positive, string negative, string receiver, string positiveMethod, string negativeMethod)
		{
			Device.Callback(receiver, Device.Ask(title, message, positive, negative) ? positiveMethod : negativeMethod, "");
		}

		public void share(string path, string type, string title, string text) { Device.Show("share " + type + " " + path + " | " + title + " | " + text); }
		public void updateMediaStore(string path) { Device.Show("media scanned: " + path); }

		public void addShortcut(string name) { Device.SetState("shortcut", name); Device.Show("shortcut added: " + name); }
		public void removeShortcut(string name) { Device.SetState("shortcut", null); Device.Show("shortcut removed: " + name); }
		public bool shortcutAdded() { return Device.State("shortcut") != null; }
		public void askForShortcut(string receiver, string positive, string negative)
		{
			bool yes = Device.Ask(Application.productName, "Add a shortcut to the home screen?", "Yes", "No");
			Device.Callback(receiver, yes ? positive : negative, "");
		}

		/// <summary>The device's 3D files, newest first.</summary>
		public TDFiles getTDFiles(int limit)
		{
			string folder = Folder("/sdcard/DCIM/3D");
			return new TDFiles(Directory.GetFiles(folder).OrderByDescending(File.GetLastWriteTimeUtc).Take(limit).ToArray());
		}
		public string getPathFromIntent() { return string.IsNullOrEmpty(Device.Intent) ? "" : Settings.DevicePath(Device.Intent); }
		public TDFiles getTDFileFromIntent() { return getIDAndPathFrom(getPathFromIntent()); }
		public TDFiles getIDAndPathFrom(string path)
		{
			path = Settings.DevicePath(path);
			return new TDFiles(File.Exists(path) ? new[] { path } : new string[0]);
		}
		/// <summary>The 3D file the camera made last; remove forgets it.</summary>
		public TDFiles getIDAndPathFromCamera(bool remove)
		{
			string path = Device.State("camera") ?? "";
			if (remove) Device.SetState("camera", null);
			return getIDAndPathFrom(path);
		}
		public Thumbnail getThumbnail(int id, string path) { return new Thumbnail(FilePacker.Thumbnail(path)); }

		public void startCamera(string receiver, string success, string failure)
		{
			string path = Pick("camera");
			if (path != null) Device.SetState("camera", path);
			Device.Callback(receiver, path != null ? success : failure, path ?? "");
		}
		public void startAlbum(string receiver, string success, string failure)
		{
			string path = Pick("album");
			Device.Callback(receiver, path != null ? success : failure, path ?? "");
		}
		public void openCamera(string receiver, string method) { Device.Callback(receiver, method, Pick("camera") ?? ""); }

		/// <summary>The file the user picks (Device.Picked), or null when there is none.</summary>
		internal static string Pick(string app)
		{
			string path = Device.PickedPath;
			if (path != null && !File.Exists(path)) path = null;
			Device.Show(app + (path != null ? " returns " + path : " cancelled"));
			return path;
		}

		static string Folder(string devicePath)
		{
			string path = Settings.DevicePath(devicePath);
			Directory.CreateDirectory(path);
			return path;
		}
	}

	/// <summary>Files of the device: ids and paths as parallel arrays.</summary>
	public class TDFiles
	{
		readonly string[] paths;
		public TDFiles(string[] paths) { this.paths = paths; }
		public int[] getIds() { return paths.Select(Device.FileId).ToArray(); }
		public string[] getPaths() { return paths; }
	}

	public class Thumbnail
	{
		readonly byte[] bytes;
		public Thumbnail(byte[] bytes) { this.bytes = bytes; }
		public bool hasBytes() { return bytes != null; }
		public byte[] getBytes() { return bytes; }
	}
}

using UnityEngine;

namespace Android
{
	public class Util
	{
		public const string PERMISSION_READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
		public const string PERMISSION_WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

		/// <summary>
		/// PlayerPrefs keys. Each is set to 1 once the user has agreed, and only its presence is checked.
		/// </summary>
		public const string PREF_NETWORK_GRANTED = "network_granted";
		public const string PREF_RIGHT_CONFIRMED = "right_confirmed";

		/// <summary>
		/// MIME types for Share.
		/// </summary>
		public const string TYPE_IMAGE_ALL = "image/*";
		public const string TYPE_VIDEO_MP4 = "video/mp4";

		/// <summary>
		/// Returns a new handle to the current activity on each call. Every caller disposes it with using.
		/// </summary>
		public static AndroidJavaObject GetCurrentActivity()
		{
			using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				return player.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}

		/// <summary>
		/// The activity's own files folder. The unpacked 3D files go into folders named by their ids here.
		/// </summary>
		public static string GetFilesPath()
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				return activity.Call<string>("getFilesPath");
			}
		}

		public static string GetScreenshotsPath()
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				return activity.Call<string>("getScreenshotsPath");
			}
		}

		/// <summary>
		/// Milliseconds since 1970 on the device's clock.
		/// </summary>
		public static long GetCurrentTime()
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				return activity.Call<long>("getCurrentTime");
			}
		}

		public static bool HasPermission(string permission)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				return activity.Call<bool>("hasPermission", permission);
			}
		}

		/// <summary>
		/// Asks the user for the permission. The answer arrives later as a call of the granted or the
		/// rejected method on the object named receiver.
		/// </summary>
		public static void RequestPermission(string permission, string receiver, string granted, string rejected)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("requestPermission", permission, receiver, granted, rejected);
			}
		}

		public static void ShowLongToast(string text)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("showLongToast", text);
			}
		}

		/// <summary>
		/// A dialog with one button. Pressing it calls method on the object named receiver; an empty
		/// receiver or method means no call.
		/// </summary>
		public static void ShowConfirmDialog(string title, string message, string button, string receiver, string method)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("showConfirmDialog", title, message, button, receiver, method);
			}
		}

		/// <summary>
		/// A dialog with a positive and a negative button, each calling its method on the object named
		/// receiver.
		/// </summary>
		public static void ShowDialog(string title, string message, string positive, string negative, string receiver, string positiveMethod, string negativeMethod)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("showDialog", title, message, positive, negative, receiver, positiveMethod, negativeMethod);
			}
		}

		public static void Share(string path, string type, string title, string text)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("share", path, type, title, text);
			}
		}

		/// <summary>
		/// Makes a new file visible in the gallery.
		/// </summary>
		public static void UpdateMediaStore(string path)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("updateMediaStore", path);
			}
		}

		public static void AddShortcut(string name)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("addShortcut", name);
			}
		}

		public static void RemoveShortcut(string name)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("removeShortcut", name);
			}
		}

		public static bool ShortcutAdded()
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				return activity.Call<bool>("shortcutAdded");
			}
		}

		/// <summary>
		/// Asks whether to add a home screen shortcut, then calls the positive or the negative method
		/// on the object named receiver.
		/// </summary>
		public static void AskForShortcut(string receiver, string positive, string negative)
		{
			using (AndroidJavaObject activity = GetCurrentActivity())
			{
				activity.Call("askForShortcut", receiver, positive, negative);
			}
		}
	}
}

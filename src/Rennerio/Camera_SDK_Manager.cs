using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;


namespace Rennerio
{
	/// <summary>
	/// Shared state for the camera scenes; static fields survive scene loads, so the capture scene
	/// and the share pages read the same photo and status.
	/// </summary>
	public static class Camera_SDK_Manager
	{

		public static Texture2D Cap_Photo;
		public static Byte[] byte_Photo;
		public static LiveCamera_Status liveCamera_Status = LiveCamera_Status.Image;
		/// <summary>
		/// Always ends with a slash; callers strip the last character to get the directory path and
		/// append file names directly.
		/// </summary>
		public static string Save_Path = "/sdcard/DCIM/" + Application.productName + "/";

		public static string photoName;
		public static string photoCachePath;


		/// <summary>
		/// Raises the save file done event.
		/// </summary>
		public static event Action<string> SaveFileDone;


		/// <summary>
		/// Hands control to the Android plugin class, which reports back to the named GameObject.
		/// </summary>
		public static void Start_NativeCameraCapture (string CallBackObject, bool isFaceCam, bool ShowTutorial)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.Rennerio.hookos.Hooks");
			jc.CallStatic ("CameraView", CallBackObject, isFaceCam, ShowTutorial);//.CallStatic をつけないと Call できない
		}

		/// <summary>
		/// Saves the image.
		/// </summary>
		public static void Save_Image ()
		{	
			// Directory calls get the path without its trailing slash.
			if (!Directory.Exists (Save_Path.Remove (Save_Path.Length - 1))) {
				Directory.CreateDirectory (Save_Path.Remove (Save_Path.Length - 1));
			}
			Byte[] bytes = Cap_Photo.EncodeToJPG ();
			string fileName = FileStemp () + ".jpg";
			// CreateNew throws if a file with the same name exists, so two saves within the same
			// second fail on the second one.
			using (BinaryWriter binary = new BinaryWriter (File.Open (Save_Path + fileName, FileMode.CreateNew))) {
				binary.Write (bytes);
			}
			// The media scan makes the new file visible in the gallery before the share sheet
			// opens.
			ScanFile (Save_Path + fileName);
			ShareImage (Save_Path + fileName);
			// Throws if no page has subscribed, since the event is invoked without a null check.
			SaveFileDone.Invoke (Save_Path + fileName);
		}

		/// <summary>
		/// Saves the video.
		/// </summary>
		public static void Save_Video ()
		{	
			if (!Directory.Exists (Save_Path.Remove (Save_Path.Length - 1))) {
				Directory.CreateDirectory (Save_Path.Remove (Save_Path.Length - 1));
			}
			string CapScenePath = Get_Video_CacheFile_Path ();
			Debug.Log ("[Camera_SDK_Manager] " + CapScenePath);
			string fileName = FileStemp () + ".mp4";

			// Moves rather than copies, so the cached recording is gone afterwards and a second
			// lookup of the cache path finds no file.
			File.Move (CapScenePath, Save_Path + fileName);
			ScanFile (Save_Path + fileName);
			ShareVideo (Save_Path + fileName);
			SaveFileDone.Invoke (Save_Path + fileName);
		}

		/// <summary>
		/// Gets the video cache file path.
		/// </summary>
		/// <returns>The video cache file path.</returns>
		public static string Get_Video_CacheFile_Path ()
		{
			string[] filters = new string[]{ "*.mp4" };
			// Takes the first session directory and the first mp4 in it; throws if either is
			// absent.
			return Directory.GetFiles (Directory.GetDirectories (Application.temporaryCachePath + "/sessions") [0], filters [0]) [0];
		}


		/// <summary>
		/// Mutes the background sound.
		/// </summary>
		/// <param name="isMute">If set to <c>true</c> is mute.</param>
		public static void MuteBackground_Sound (bool isMute)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.Rennerio.hookos.Hooks");
			jc.CallStatic ("SoundMute", isMute);
		}


		/// <summary>
		/// Shares the image.
		/// </summary>
		/// <param name="FileLocal">File local.</param>
		/// <param name="message">Message.</param>
		public static void ShareImage (string FileLocal, string message = null)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.Rennerio.hookos.Hooks");
			jc.CallStatic ("ShareImage", FileLocal, string.Empty, message);//.CallStatic をつけないと Call できない
		}

		/// <summary>
		/// Shares the video.
		/// </summary>
		/// <param name="FileLocal">File local.</param>
		/// <param name="message">Message.</param>
		public static void ShareVideo (string FileLocal, string message = null)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.Rennerio.hookos.Hooks");
			jc.CallStatic ("ShareVideo", FileLocal, string.Empty, message);//.CallStatic をつけないと Call できない
		}



		/// <summary>
		/// Files the stemp.
		/// </summary>
		/// <returns>The stemp.</returns>
		public static string FileStemp ()
		{	
			// Fields are not zero-padded, for example 2-5-7 at 9:03:04 gives "-2-5-7-9-3-4" after
			// the year, so names carry one-second resolution only.
			DateTime now = DateTime.Now;
			return now.Year + "-" + now.Month
			+ "-" + now.Day + "-" + now.Hour
			+ "-" + now.Minute + "-" + now.Second;
		}

		/* Android 用のライブラリ */
		static void ScanFile (string path)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.Rennerio.hookos.Hooks");
			jc.CallStatic ("ScanFile", path);
		}





	}//Class Camera_SDK_Manager
}

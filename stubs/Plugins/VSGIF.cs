// Stand-in for the VSGIF recorder (AppAdvisory.VSGIF): Record.DORec starts recording the main
// camera's frames (10 a second, the screen scaled to 256 pixels on its longer side) and stops on its
// next call; Record.DOSave writes what was recorded to a new GIF in persistentDataPath (see Gif.cs),
// the file GIFElement names.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace AppAdvisory.VSGIF
{
	public static class Record
	{
		const int Fps = 10, Side = 256;
		static readonly List<Color32[]> frames = new List<Color32[]>();
		static readonly FrameGrabber grabber = new FrameGrabber();
		internal static Recording recording;
		static float nextFrame;
		static int width, height;
		internal static string saved;

		public static void DORec()
		{
			if (recording != null)
			{
				UnityEngine.Object.Destroy(recording.gameObject);
				recording = null;
				return;
			}
			frames.Clear();
			int longer = Math.Max(Screen.width, Screen.height);
			width = Screen.width * Side / longer;
			height = Screen.height * Side / longer;
			nextFrame = Time.time;
			recording = new GameObject("VSGIF Recording").AddComponent<Recording>();
		}

		/// <summary>Ends any recording and writes its frames as a GIF.</summary>
		public static void DOSave()
		{
			if (recording != null) DORec();
			string path = Path.Combine(Application.persistentDataPath, "VSGIF_" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
			Gif.Write(path, frames, Math.Max(1, width), Math.Max(1, height), Fps, 0, null);
			frames.Clear();
			saved = path;
		}

		internal static void Capture()
		{
			Camera camera = Camera.main;
			if (Time.time < nextFrame || camera == null) return;
			nextFrame += 1f / Fps;
			frames.Add(grabber.Grab(camera, width, height));
		}
	}

	/// <summary>The hidden object that takes a frame each frame of the player loop while recording.</summary>
	public class Recording : MonoBehaviour
	{
		void LateUpdate() { if (Record.recording == this) Record.Capture(); }
	}

	/// <summary>The recorded GIF on screen: the last one Record.DOSave wrote.</summary>
	public class GIFElement : MonoBehaviour
	{
		public string GetGifPath() { return Record.saved; }
		public string GetGifName() { return Path.GetFileName(Record.saved); }
	}
}

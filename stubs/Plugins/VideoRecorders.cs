// Stand-ins for the device's video recorders, components on the recording camera. Nothing is
// encoded: a recording is a text file in the stand-in's video format (StandIn.Video), which
// MediaPlayerCtrl plays for its length.
// - ScreenRecorder: StartRecording(path, width, height, fps, bitrate), StopRecording writes path.
// - iVid: StartVideoRecording(name), StopAndSave writes <name>.mp4 in a new session folder under
//   temporaryCachePath/sessions (where Camera_SDK_Manager looks for recordings).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
	/// <summary>The stand-in video format: lines "stand-in video", "size WxH", "fps N", "frames N".</summary>
	public static class Video
	{
		public static void Write(string path, int width, int height, int fps, float seconds)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, "stand-in video\nsize " + width + "x" + height + "\nfps " + fps + "\nframes " + Mathf.RoundToInt(seconds * fps) + "\n");
		}

		/// <summary>The video's length in seconds; 0 for a file in another format.</summary>
		public static float Seconds(string path)
		{
			string[] lines = File.ReadAllLines(path);
			if (lines.Length < 4 || lines[0] != "stand-in video") return 0f;
			return float.Parse(lines[3].Substring(7)) / float.Parse(lines[2].Substring(4));
		}
	}
}

public class ScreenRecorder : MonoBehaviour
{
	[NonSerialized] string path;
	int width, height, fps;
	float start;

	public void StartRecording(string path, int width, int height, int fps, int bitrate)
	{
		this.path = Settings.DevicePath(path);
		this.width = width;
		this.height = height;
		this.fps = fps;
		start = Time.time;
	}

	public void StopRecording()
	{
		if (path == null) return;
		Video.Write(path, width, height, fps, Time.time - start);
		path = null;
	}
}

public class iVid : MonoBehaviour
{
	[NonSerialized] string videoName;
	float start;

	public void StartVideoRecording(string name)
	{
		videoName = name;
		start = Time.time;
	}

	public void StopAndSave()
	{
		if (videoName == null) return;
		Camera camera = GetComponent<Camera>();
		string session = Path.Combine(Path.Combine(Application.temporaryCachePath, "sessions"), DateTime.Now.ToString("yyyyMMddHHmmssffff"));
		Video.Write(Path.Combine(session, videoName + ".mp4"), camera != null ? camera.pixelWidth : Screen.width,
			camera != null ? camera.pixelHeight : Screen.height, 30, Time.time - start);
		videoName = null;
	}
}

// Stand-in for the Moments GIF recorder: a component on a camera that, while recording, keeps the
// camera's frames (fps a second, the last bufferSize seconds of them). StopRecording writes them to
// a GIF in persistentDataPath (see Gif.cs) and stays in state FileSaving until the next frame, which
// reports each frame done (OnFileSaveProgress), goes back to Ready and reports the file (OnFileSaved).
using System;
using System.Collections.Generic;
using System.IO;
using Moments.Encoder;
using UnityEngine;
using UnityEngine.StandIn;

namespace Moments.Encoder
{
	public class GifFrame
	{
		public int Width;
		public int Height;
		public Color32[] Data;
	}
}

namespace Moments
{
	public enum RecorderState { Ready, Recording, FileSaving }

	public class Recorder : MonoBehaviour
	{
		[NonSerialized] public Action<int, int> OnFileSaveProgress;
		[NonSerialized] public Action<int, string, List<GifFrame>> OnFileSaved;
		public RecorderState State { get; private set; }

		int m_Width = 320, m_Height = 200, m_Fps = 15, m_Repeat, m_MaxFrames = 45;
		[NonSerialized] List<GifFrame> frames = new List<GifFrame>();
		[NonSerialized] FrameGrabber grabber = new FrameGrabber();
		float nextFrame;
		static int saves;

		/// <summary>autoAspect: the height follows the camera's aspect. quality is taken as given: ImageSharp picks the palette.</summary>
		public void Setup(bool autoAspect, int width, int height, int fps, float bufferSize, int repeat, int quality)
		{
			m_Width = width;
			m_Height = autoAspect ? Mathf.RoundToInt(width / GetComponent<Camera>().aspect) : height;
			m_Fps = fps;
			m_MaxFrames = Mathf.RoundToInt(bufferSize * fps);
			m_Repeat = repeat;
			frames.Clear();
		}

		public void StartRecording()
		{
			if (State != RecorderState.Ready) return;
			State = RecorderState.Recording;
			nextFrame = Time.time;
		}

		void LateUpdate()
		{
			if (State != RecorderState.Recording || Time.time < nextFrame) return;
			Camera camera = GetComponent<Camera>();
			if (camera == null) return;
			nextFrame += 1f / m_Fps;
			frames.Add(new GifFrame { Width = m_Width, Height = m_Height, Data = grabber.Grab(camera, m_Width, m_Height) });
			if (frames.Count > m_MaxFrames) frames.RemoveAt(0);
		}

		public void StopRecording()
		{
			if (State != RecorderState.Recording) return;
			State = RecorderState.FileSaving;
			int id = ++saves;
			List<GifFrame> taken = frames;
			frames = new List<GifFrame>();
			string path = Path.Combine(Application.persistentDataPath, "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
			var done = new List<int>();
			Gif.Write(path, taken.ConvertAll(f => f.Data), m_Width, m_Height, m_Fps, m_Repeat, done.Add);
			Player.Post(() =>
			{
				foreach (int count in done)
					if (OnFileSaveProgress != null) OnFileSaveProgress(id, count);
				State = RecorderState.Ready;
				if (OnFileSaved != null) OnFileSaved(id, path, taken);
			});
		}
	}
}

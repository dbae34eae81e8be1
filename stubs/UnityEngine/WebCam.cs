// Engine stand-in: the device's cameras. WebCamTexture.devices lists the cameras the UNITY_WEBCAMS
// setting names; a playing WebCamTexture shows frames of its camera's plain colour at the requested
// size (640x480 unless set). Before it first plays it is 16x16, as in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public struct WebCamDevice
	{
		internal string m_Name;
		internal bool m_Front;
		internal Color32 colour;
		public string name { get { return m_Name; } }
		public bool isFrontFacing { get { return m_Front; } }
	}

	public class WebCamTexture : Texture
	{
		int m_Width = 16, m_Height = 16;
		Color32[] frame = new Color32[16 * 16];
		public int requestedWidth = 640;
		public int requestedHeight = 480;
		public float requestedFPS = 30;
		public float mipMapBias;
		readonly string deviceName;
		public bool isPlaying { get; private set; }

		/// <summary>A null or empty name takes the first camera, as Unity does.</summary>
		public WebCamTexture(string deviceName) { this.deviceName = deviceName; }

		public static WebCamDevice[] devices
		{
			get
			{
				var list = new List<WebCamDevice>();
				foreach (string entry in Settings.WebCams.Split(';'))
				{
					string[] p = entry.Split(':');
					if (p[0].Trim().Length == 0) continue;
					uint rgb = p.Length > 2 ? uint.Parse(p[2].Trim(), NumberStyles.HexNumber) : 0x808080;
					list.Add(new WebCamDevice
					{
						m_Name = p[0].Trim(),
						m_Front = p.Length > 1 && p[1].Trim() == "front",
						colour = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255)
					});
				}
				return list.ToArray();
			}
		}

		public override int width { get { return m_Width; } set { } }
		public override int height { get { return m_Height; } set { } }

		/// <summary>Starts the feed; with no camera of that name it logs an error and stays stopped.</summary>
		public void Play()
		{
			WebCamDevice[] all = devices;
			int i = Array.FindIndex(all, d => string.IsNullOrEmpty(deviceName) || d.name == deviceName);
			if (i < 0)
			{
				Debug.LogError("Couldn't find a webcam named " + deviceName);
				return;
			}
			m_Width = requestedWidth;
			m_Height = requestedHeight;
			frame = new Color32[m_Width * m_Height];
			for (int p = 0; p < frame.Length; p++) frame[p] = all[i].colour;
			isPlaying = true;
		}

		public void Stop() { isPlaying = false; }

		/// <summary>The last frame, bottom row first.</summary>
		public Color[] GetPixels() { return Array.ConvertAll(frame, c => (Color)c); }
	}
}

// Shared by the GIF recorder stand-ins (Moments, VSGIF): takes a camera's frame as pixels and
// writes frames to a GIF file, the encoding handed to SixLabors.ImageSharp (a palette a frame, not dithered).
using System;
using System.Collections.Generic;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing.Processors.Quantization;

namespace UnityEngine.StandIn
{
	internal sealed class FrameGrabber
	{
		RenderTexture target;
		Texture2D read;

		/// <summary>What the camera renders at width x height, bottom row first.</summary>
		public Color32[] Grab(Camera camera, int width, int height)
		{
			if (target == null || target.width != width || target.height != height)
			{
				target = new RenderTexture(width, height, 24);
				read = new Texture2D(width, height);
			}
			RenderTexture own = camera.targetTexture, active = RenderTexture.active;
			camera.targetTexture = target;
			camera.Render();
			camera.targetTexture = own;
			RenderTexture.active = target;
			read.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			RenderTexture.active = active;
			return read.GetPixels32();
		}
	}

	internal static class Gif
	{
		/// <summary>Writes the frames (bottom row first) at fps, looping repeat times (0: for ever); progress gets each count of frames done.</summary>
		public static void Write(string path, List<Color32[]> frames, int width, int height, int fps, int repeat, Action<int> progress)
		{
			using (var gif = new Image<Rgba32>(width, height))
			{
				gif.Metadata.GetGifMetadata().RepeatCount = (ushort)Math.Max(0, repeat);
				for (int i = 0; i < frames.Count; i++)
				{
					var pixels = new Rgba32[width * height];
					for (int y = 0; y < height; y++)
						for (int x = 0; x < width; x++)
						{
							Color32 c = frames[i][(height - 1 - y) * width + x];
							pixels[y * width + x] = new Rgba32(c.r, c.g, c.b, c.a);
						}
					gif.Frames.AddFrame(pixels).Metadata.GetGifMetadata().FrameDelay = 100 / Math.Max(1, fps);
					if (progress != null) progress(i + 1);
				}
				if (gif.Frames.Count > 1) gif.Frames.RemoveFrame(0);
				gif.SaveAsGif(path, new GifEncoder { Quantizer = new OctreeQuantizer(new QuantizerOptions { Dither = null }) });
			}
		}
	}
}

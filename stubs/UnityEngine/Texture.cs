// Engine stand-in: textures hold real pixels (bottom row first, as in Unity); PNG and JPG are
// encoded and decoded by the SixLabors.ImageSharp package.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
		public HideFlags hideFlags;
	}

	public class Texture2D : Texture
	{
		internal Color32[] pixels;
		int m_Width, m_Height;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// format and mipmap are ignored and every texture keeps full RGBA pixels, so an RGB24
		/// texture keeps any alpha it is given, unlike Unity's.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
		}

		public override int width { get { return m_Width; } set { } }
		public override int height { get { return m_Height; } set { } }

		public bool Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			pixels = new Color32[w * h];
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			// Coordinates outside the texture are always clamped here; Unity clamps or repeats
			// them according to wrapMode.
			x = Math.Max(0, Math.Min(x, m_Width - 1));
			y = Math.Max(0, Math.Min(y, m_Height - 1));
			return pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = c;
		}
		public void SetPixels(Color[] colors) { pixels = Array.ConvertAll(colors, c => (Color32)c); }
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		/// <summary>
		/// Apply is empty because there is no GPU copy, so pixel changes show at once, whereas
		/// Unity needs Apply to upload them.
		/// </summary>
		public void Apply() { }

		/// <summary>Copies pixels from the active RenderTexture (or the screen) into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					Color32 c = rt != null ? rt.Pixel((int)source.x + x, (int)source.y + y) : (Color32)Camera.ScreenColour();
					SetPixel(destX + x, destY + y, c);
				}
		}

		/// <summary>Decodes a PNG or JPG; the texture takes the image's size. False when the data is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			try
			{
				using (Image<Rgba32> img = Image.Load<Rgba32>(data))
				{
					Resize(img.Width, img.Height);
					for (int y = 0; y < img.Height; y++)
						for (int x = 0; x < img.Width; x++)
						{
							Rgba32 p = img[x, img.Height - 1 - y];
							pixels[y * m_Width + x] = new Color32(p.R, p.G, p.B, p.A);
						}
				}
				return true;
			}
			catch (Exception)
			{
				// Unity shows a small red-and-white question mark texture for data it cannot read.
				Resize(8, 8);
				// The 8 by 8 texture left by Resize is all transparent black, not the image Unity
				// shows.
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			using (var img = ToImage())
			using (var ms = new MemoryStream()) { img.SaveAsPng(ms); return ms.ToArray(); }
		}
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality)
		{
			using (var img = ToImage())
			using (var ms = new MemoryStream()) { img.SaveAsJpeg(ms, new JpegEncoder { Quality = quality }); return ms.ToArray(); }
		}

		/// <summary>The pixels as an ImageSharp image, top row first.</summary>
		public Image<Rgba32> ToImage()
		{
			var img = new Image<Rgba32>(Math.Max(1, m_Width), Math.Max(1, m_Height));
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = pixels[y * m_Width + x];
					img[x, m_Height - 1 - y] = new Rgba32(c.r, c.g, c.b, c.a);
				}
			return img;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Color32[] pixels;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}
		internal Color32 Pixel(int x, int y)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return new Color32(0, 0, 0, 255);
			return pixels[y * width + x];
		}
		internal void Fill(Color c)
		{
			Color32 c32 = c;
			for (int i = 0; i < pixels.Length; i++) pixels[i] = c32;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
		}
	}
}

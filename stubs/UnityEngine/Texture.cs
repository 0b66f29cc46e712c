// Stand-in for UnityEngine's textures and sprites: Texture, Texture2D (pixels kept in memory; PNG/JPEG through StbImageSharp), RenderTexture, Sprite.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum FilterMode { Point, Bilinear }
	public enum RenderTextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
	}

	// Pixels are kept bottom row first, as Unity keeps them.
	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];
		internal Texture2D() { }
		public Texture2D(int width, int height) { Resize(width, height); }
		/// <summary>
		/// The format and mipmap arguments are ignored here, and every pixel is kept as a Color;
		/// Unity creates the texture in the format asked for.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public bool Resize(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; return true; }
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
		/// <summary>
		/// Apply does nothing in this stub, whereas Unity uploads the pixels set so far to the GPU.
		/// </summary>
		public void Apply() { }
		// Nothing is drawn here, so there is nothing to read back.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}
		public byte[] EncodeToJPG()
		{
			byte[] rgb = new byte[width * height * 3];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 3;
					rgb[i] = c.r; rgb[i + 1] = c.g; rgb[i + 2] = c.b;
				}
			var stream = new MemoryStream();
			new ImageWriter().WriteJpg(rgb, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, 75);
			return stream.ToArray();
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
	}

	public class Sprite : Object
	{
		public Rect rect, textureRect;
		public Texture2D texture;
		public float pixelsPerUnit = 100f;
		internal Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, textureRect = rect, pixelsPerUnit = pixelsPerUnit };
	}
}

// Community script (freely shared snippet), stand-in: a box blur, horizontal then vertical, repeated.
using UnityEngine;

public class LinearBlur
{
	public Texture2D Blur(Texture2D image, int radius, int iterations)
	{
		int w = image.width, h = image.height;
		Color[] pixels = image.GetPixels();
		for (int i = 0; i < iterations; i++) pixels = Pass(Pass(pixels, w, h, radius, 1, 0), w, h, radius, 0, 1);
		var blurred = new Texture2D(w, h);
		blurred.SetPixels(pixels);
		blurred.Apply();
		return blurred;
	}

	// Each pixel becomes the mean of the pixels within radius along (dx, dy) that lie inside the image.
	static Color[] Pass(Color[] src, int w, int h, int radius, int dx, int dy)
	{
		var dst = new Color[src.Length];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				float r = 0, g = 0, b = 0, a = 0; int n = 0;
				for (int k = -radius; k <= radius; k++)
				{
					int px = x + k * dx, py = y + k * dy;
					if (px < 0 || py < 0 || px >= w || py >= h) continue;
					Color c = src[py * w + px]; r += c.r; g += c.g; b += c.b; a += c.a; n++;
				}
				dst[y * w + x] = new Color(r / n, g / n, b / n, a / n);
			}
		return dst;
	}
}

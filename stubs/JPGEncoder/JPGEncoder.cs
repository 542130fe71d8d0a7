// Stand-in for the JPGEncoder script (not available here): the texture's pixels are encoded as JPEG by SkiaSharp.
// With no renderer, ReadPixels reads nothing, so a screenshot's picture stays blank.
using SkiaSharp;
using UnityEngine;

public class JPGEncoder
{
	public bool isDone;
	private byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		Color[] pixels = texture.GetPixels();
		using (SKBitmap bitmap = new SKBitmap(texture.width, texture.height))
		{
			// Unity's rows run from the bottom up.
			for (int y = 0; y < texture.height; y++)
				for (int x = 0; x < texture.width; x++)
				{
					Color c = pixels[(texture.height - 1 - y) * texture.width + x];
					bitmap.SetPixel(x, y, new SKColor((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255)));
				}
			using (SKData data = bitmap.Encode(SKEncodedImageFormat.Jpeg, (int)quality))
				bytes = data.ToArray();
		}
		isDone = true;
	}

	public byte[] GetBytes()
	{
		return bytes;
	}
}

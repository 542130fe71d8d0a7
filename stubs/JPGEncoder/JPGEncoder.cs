// Stand-in for the JPGEncoder script (not available here): the texture's pixels are encoded as JPEG by SkiaSharp.
using SkiaSharp;
using UnityEngine;

public class JPGEncoder
{
	public bool isDone;
	private byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		using (SKBitmap bitmap = new SKBitmap(texture.width, texture.height))
		{
			bitmap.Erase(SKColors.White);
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

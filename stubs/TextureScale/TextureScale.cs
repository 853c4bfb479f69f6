// Stand-in for the TextureScale helper script: nearest-neighbour resize of a texture in place.
using UnityEngine;

public class TextureScale
{
	public static void Point(Texture2D texture, int newWidth, int newHeight)
	{
		Color[] source = texture.GetPixels();
		int width = texture.width;
		int height = texture.height;
		Color[] scaled = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++)
		{
			int sourceY = y * height / newHeight;
			for (int x = 0; x < newWidth; x++)
			{
				scaled[y * newWidth + x] = source[sourceY * width + x * width / newWidth];
			}
		}
		texture.Resize(newWidth, newHeight);
		texture.SetPixels(scaled);
		texture.Apply();
	}
}

/*
 * Copies the whole screen into an RGB texture and writes a PNG thumbnail of the given width, with
 * height kept in proportion (1280x720 at width 256 gives 144), then destroys both textures.
 */
using System.IO;
using UnityEngine;

public class ScreenShot
{
	public static void TakeScreenShot(string path, float width)
	{
		Texture2D lScreen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		lScreen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		lScreen.Apply();

		SaveScreenShot(path, lScreen, width);
	}

	public static void SaveScreenShot(string path, Texture2D texture, float width)
	{
		int lHeight = (int)(width * texture.height / texture.width);
		Texture2D lThumbnail = BackgroundImage.ScaleTexture(texture, (int)width, lHeight);

		File.WriteAllBytes(path, lThumbnail.EncodeToPNG());

		Object.Destroy(texture);
		Object.Destroy(lThumbnail);
	}
}

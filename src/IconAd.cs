/*
 * Holds the icon ad's store URL and finds its downloaded image under persistent data. The ad
 * counts as ready only once both exist, and the image loads into a 480x320 sprite.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class IconAd {
	public static string URL = null;
	public static string IMAGE_NAME = "iconad";

	public static bool IsReady() {
		return File.Exists(ImagePath()) && URL != null;
	}

	public static Sprite CreateSprite() {
		if (File.Exists(ImagePath())) {
			byte[] bytes = File.ReadAllBytes(ImagePath());
			Texture2D tex = new Texture2D(480, 320);
			tex.LoadImage(bytes);
			return Sprite.Create(tex, new Rect(0, 0, 480, 320), Vector2.zero);
		}
		return null;
	}

	public static string ImagePath() {
		return Application.persistentDataPath + "/ixmelix/" + IMAGE_NAME;
	}
}

/*
 * Mirrors IconAd for the interstitial: a static store URL plus an image file under persistent
 * data, ready only when both are present, with CreateSprite returning null when the file is
 * missing.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class InterstitialAd {
	public static string URL = null;
	public static string IMAGE_NAME = "interstitialad";
	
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

/*
 * Holds the settings read from the web configuration JSON: one provider code per ad break, the
 * candidate app lists, and the package ids chosen for the icon, interstitial and more-apps slots.
 * Create supplies defaults that a loaded JSON overwrites field by field. The URL methods turn the
 * chosen ids into store and image links and return null while no id is chosen.
 */
using System;
using UnityEngine;

[Serializable]
public class WebConfiguration {
	[Serializable]
	public class AppIds {
		public string packageId;
		public string storeId;
	}
	
	/// <summary>
	/// Static, so it outlives any instance. Create resets it, and a successful JSON load sets it.
	/// </summary>
	public static bool isLoadedFromWeb = false;
	public static string ADS_IMAGES_URL = "http://ixmelix.example/apps/webconfigurator/ads_480x320/";

	/// <summary>
	/// Provider codes that NativeHandler.ShowAd compares against each break field.
	/// </summary>
	public static int AD_DISABLED = 0;
	public static int AD_ADMOB = 1;
	public static int AD_FACEBOOK = 2;
	public static int AD_IXMELIX = 3;
	
	public int menuBreak;
	public int gameEnterBreak;
	public int gameBreak;
	public int gameExitBreak;
	public int menuExitBreak;
	
	public string[] iconApps;
	public string[] interstitialApps;
	public string[] moreApps;

	public int currentAppVersion;
	public string appIdsJson;
	public AppIds[] appIds;

	public string videoUrl;
	
	public string iconAppId;
	public string interstitialAppId;
	public string moreAppsAppId;

	public static WebConfiguration Create() {
		WebConfiguration config = new WebConfiguration();
		WebConfiguration.isLoadedFromWeb = false;
		config.menuBreak = AD_DISABLED;
		config.gameEnterBreak = AD_ADMOB;
		config.gameBreak = AD_ADMOB;
		config.gameExitBreak = AD_ADMOB;
		config.menuExitBreak = AD_DISABLED;

		config.moreAppsAppId = AppSettings.MORE_APPS_DEFAULT_PACKAGE_ID;
		config.videoUrl = "https://www.youtube.com/watch?v=5CpJK7NPcls";
		return config;
	}
	
	public string InterstitialAdUrl() {
		if (interstitialAppId == null)
			return null;
		
		return "https://play.google.com/store/apps/details?id=" + interstitialAppId;
	}
	
	/// <summary>
	/// The image file is named after the package id, so id a.b maps to a.b.jpg under
	/// ADS_IMAGES_URL.
	/// </summary>
	public string InterstitialImageUrl() {
		if (interstitialAppId == null)
			return null;
		
		return ADS_IMAGES_URL + interstitialAppId + ".jpg";
	}

	public string IconAdUrl() {
		if (iconAppId == null)
			return null;

		return "https://play.google.com/store/apps/details?id=" + iconAppId;
	}
	
	public string IconAdImageUrl() {
		if (iconAppId == null)
			return null;
		
		return ADS_IMAGES_URL + iconAppId + ".jpg";
	}
	
	/// <summary>
	/// With no chosen id, falls back to a store search link instead of null.
	/// </summary>
	public string MoreAppsUrl() {
		if (moreAppsAppId == null)
			return "market://search?q=pub:ixmelix";

		return "https://play.google.com/store/apps/details?id=" + moreAppsAppId;
	}
	
	private string GetStoreId(string packageId) {
		Log.i("getting storeID for: " + packageId);
		if (appIds == null)
			return null;
		
		for (int i=0; i<appIds.Length; i++) {
			Log.i("checking: " + appIds[i].packageId + ", storeId=" + appIds[i].storeId);
			if (packageId.Equals(appIds[i].packageId)) {
				return appIds[i].storeId;
			}
		}
		
		Log.i("not found");
		return null;
	}
}

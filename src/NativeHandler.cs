/*
 * Bridges the game's ad breaks to an Android Java class. Each break method stores its break in
 * currentBreak, then ShowAd picks a provider from the web configuration. Disabled breaks, a
 * missing or unready interstitial and a failed native show call resume play at once through
 * SendCallback, which messages the object named game. FilterInstalledApps packs the three app
 * lists into one string for the native side.
 */
using System;
using UnityEngine;
using System.Text;

public class NativeHandler : MonoBehaviour {
	public enum Break { MENU, GAME_ENTER, GAME, GAME_EXIT, MENU_EXIT };

	public static string TAG = "NativeHandler";
	/// <summary>
	/// Set by each break method before ShowAd runs. SendCallback reads it, so a callback names the
	/// most recent break.
	/// </summary>
	public static Break currentBreak;

	public static char SEPARATOR_PACKAGE = ',';
	public static char SEPARATOR_ADS = '-';
	
	/// <summary>
	/// If the Java class cannot be created or called, the break resumes right away instead of
	/// waiting for a native reply.
	/// </summary>
	public static void ShowAdmobFirst() {
		try {
			AndroidJavaClass activityClass = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
			if (activityClass != null) {
				activityClass.CallStatic("showAdmobFirst");
			}
		}
		catch(Exception) {
			SendCallback();
		}
	}
	
	public static void ShowFacebookFirst() {
		try {
			AndroidJavaClass activityClass = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
			if (activityClass != null) {
				activityClass.CallStatic("showFacebookFirst");
			}
		}
		catch(Exception) {
			SendCallback();
		}
	}
	
	public static void ToURL(string url) {
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Packs the lists as icon-interstitial-more, joining the packages within a list with commas.
	/// For example, [a,b], null and [c] give a,b--c. Null or empty lists become one empty entry, so
	/// each section is still present.
	/// </summary>
	public static void FilterInstalledApps(string[] iconApps, string[] interstitialApps, string[] moreApps) {
		if (iconApps == null || iconApps.Length < 1) {
			iconApps = new string[1];
			iconApps[0] = string.Empty;
		}
		
		if (interstitialApps == null || interstitialApps.Length < 1) {
			interstitialApps = new string[1];
			interstitialApps[0] = string.Empty;
		}
		
		if (moreApps == null || moreApps.Length < 1) {
			moreApps = new string[1];
			moreApps[0] = string.Empty;
		}
		
		StringBuilder apps = new StringBuilder (iconApps [0]);
		for(int i=1; i<iconApps.Length; i++) {
			apps.Append(SEPARATOR_PACKAGE);
			apps.Append(iconApps[i]);
		}
		
		apps.Append(SEPARATOR_ADS);
		apps.Append(interstitialApps [0]);
		for (int i=1; i<interstitialApps.Length; i++) {
			apps.Append(SEPARATOR_PACKAGE);
			apps.Append(interstitialApps[i]);
		}
		
		apps.Append(SEPARATOR_ADS);
		apps.Append(moreApps [0]);
		for (int i=1; i<moreApps.Length; i++) {
			apps.Append(SEPARATOR_PACKAGE);
			apps.Append(moreApps[i]);
		}
		
		Log.i("sending apps to native check: " + apps.ToString());
		try {
			AndroidJavaClass activityClass = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
			if (activityClass != null) {
				activityClass.CallStatic("filterInstalledApps", new object[]{apps.ToString()});
			}
		}
		catch(Exception e) {
			// The reply goes to the object named ixmelix, which must carry WebConfigurator for
			// OnAppsFiltered to run.
			GameObject.Find("ixmelix").SendMessage("OnAppsFiltered", "com.ixmelix.racer.moto3d,com.ixmelix.racer.moto3d,com.ixmelix.racer.moto3d");
			Log.i("filterInstalledApps error: " + e.Message);
		}
	}
	
	public static void OnMenuBreak() {
		Log.i("OnMenuBreak");
		
		currentBreak = Break.MENU;
		ShowAd(WebConfigurator.Configuration().menuBreak);
	}
	
	public static void OnGameEnter() {
		Log.i("OnGameEnter");
		
		currentBreak = Break.GAME_ENTER;
		ShowAd(WebConfigurator.Configuration().gameEnterBreak);
	}
	
	public static void OnGameBreak() {
		Log.i("OnGameBreak");
		
		currentBreak = Break.GAME;
		ShowAd(WebConfigurator.Configuration().gameBreak);
	}
	
	public static void OnGameExit() {
		Log.i("OnGameExit");
		
		currentBreak = Break.GAME_EXIT;
		ShowAd(WebConfigurator.Configuration().gameExitBreak);
	}
	
	public static void OnMenuExit() {
		Log.i("OnMenuExit");
		
		currentBreak = Break.MENU_EXIT;
		ShowAd(WebConfigurator.Configuration().menuExitBreak);
	}
	
	/// <summary>
	/// Unlike the break methods, a failure here only logs and sends no callback.
	/// </summary>
	public static void ShowRewardedAd() {
		try {
			AndroidJavaClass activityClass = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
			if (activityClass != null) {
				activityClass.CallStatic("showRewardedAd");
			}
		}
		catch(Exception e) {
			Log.e("ShowRewardedAd error: " + e.Message);
		}
	}
	
	/// <summary>
	/// Maps the configured value for a break to a provider. AD_DISABLED or any unknown value
	/// resumes immediately.
	/// </summary>
	private static void ShowAd(int webconfigBreak) {
		if (webconfigBreak == WebConfiguration.AD_ADMOB) {
			ShowAdmobFirst();
		}
		else if (webconfigBreak == WebConfiguration.AD_FACEBOOK) {
			ShowFacebookFirst();
		}
		else if (webconfigBreak == WebConfiguration.AD_IXMELIX) {
			ShowIxmelixOnly();
		}
		else {
			SendCallback();
		}
	}
	
	/// <summary>
	/// Resumes the break at once when no controller is in the scene or its image or URL is not
	/// ready. Otherwise the callback comes from the interstitial's close handler.
	/// </summary>
	private static void ShowIxmelixOnly() {
		InterstitialAdController interstitialAdCtrl = UnityEngine.Object.FindObjectOfType<InterstitialAdController>();
		if (interstitialAdCtrl == null) {
			SendCallback();
			return;
		}
		
		if (interstitialAdCtrl.IsReady()) {
			interstitialAdCtrl.Show();
		}
		else {
			SendCallback();
		}
	}
	
	/// <summary>
	/// Both instance handlers only resume the current break through SendCallback.
	/// </summary>
	public void OnInterstitialClosed() {
		SendCallback();
	}
	
	public void OnAdsNotReady() {
		SendCallback();
	}
	
	/// <summary>
	/// Maps currentBreak to a message name, so Break.GAME gives OnGameBreakCallback, and sends it
	/// to the object named game. Nothing is sent if that object is not in the scene.
	/// </summary>
	public static void SendCallback() {
		string callback = null;
		switch (currentBreak) {
		case Break.MENU:
			callback = "OnMenuBreakCallback";
			break;
		case Break.GAME_ENTER:
			callback = "OnGameEnterCallback";
			break;
		case Break.GAME:
			callback = "OnGameBreakCallback";
			break;
		case Break.GAME_EXIT:
			callback = "OnGameExitCallback";
			break;
		case Break.MENU_EXIT:
			callback = "OnMenuExitCallback";
			break;
		}
		
		GameObject game = GameObject.Find("game");
		if (game != null && callback != null) {
			Log.i("sending callback: " + callback);
			game.SendMessage(callback);
		}
	}
}

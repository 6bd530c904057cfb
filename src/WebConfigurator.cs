/*
 * Fetches the web configuration once per run and drives the ad setup that depends on it. A single
 * instance survives scene loads. Start requests JSON for this package and overwrites the defaults,
 * then NativeHandler filters installed apps. The filtered reply comes back in OnAppsFiltered,
 * which picks the slot ids and starts the image downloads.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;

public class WebConfigurator : MonoBehaviour {
	public static string WEB_CONFIGURATION_URL = "http://ixmelix.example/apps/webconfigurator/android/api_v2.php";

	private static WebConfigurator instance;
	private static WebConfiguration config;
	
	/// <summary>
	/// Lazily creates defaults, so callers get a configuration even before, or without, a
	/// successful load.
	/// </summary>
	public static WebConfiguration Configuration() {
		if (config == null) {
			config = WebConfiguration.Create();
		}
		return config;
	}

	void Awake() {
		if (AppSettings.PACKAGE_ID.Equals("com.ixmelix.game")) {
			Debug.LogError ("GAME PACKAGE ID NOT SET!");
		}

		// Keeps only the first instance. Later duplicates destroy their own object and skip
		// DontDestroyOnLoad.
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		else {
			instance = this;
		}
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start() {
		// Skips a second request once a load has succeeded.
		if (WebConfiguration.isLoadedFromWeb) {
			yield break;
		}

		// Resets to defaults first. FromJsonOverwrite then replaces only the fields present in the
		// JSON, so omitted fields keep their defaults.
		config = WebConfiguration.Create();

		string apiUrl = new StringBuilder(WEB_CONFIGURATION_URL).Append("?app=").Append(AppSettings.PACKAGE_ID).ToString();

		Log.i ("loading webconfiguration: " + apiUrl);
		
		WWW www = new WWW (apiUrl);
		
		yield return www;
		
		if(www.error == null){
			ProcessJson(www.text);

			OnWebconfigurationLoaded();
		}
		else {
			Log.w ("WWW error: " + www.error);
			OnWebconfigurationError();
		}
	}

	private void ProcessJson(string json) {
		Log.i("processing json");

		Log.i(json);

		JsonUtility.FromJsonOverwrite (json, config);

		// appIds arrives as a JSON-array string and is parsed separately through JsonHelper.
		if (config.appIdsJson != null) {
			config.appIds = JsonHelper.getJsonArray<WebConfiguration.AppIds>(config.appIdsJson);
		}

		if (config.currentAppVersion > AppSettings.THIS_APP_VERSION) {
			UpdateController.NEW_VERSION_AVAILABLE = true;
			UpdateController updateCtrl = UnityEngine.Object.FindObjectOfType<UpdateController>();
			if (updateCtrl != null) {
				updateCtrl.OnUpdateAvailable();
			}
		}

		WebConfiguration.isLoadedFromWeb = true;
	}

	private void OnWebconfigurationLoaded() {
		Log.i ("OnWebconfigurationLoaded");

		NativeHandler.FilterInstalledApps (Configuration().iconApps, Configuration().interstitialApps, Configuration().moreApps);
	}
	
	public void OnAppsFiltered(string filteredApps) {
		if (filteredApps == null) {
			Log.w("no apps available: [null]");
			return;
		}

		Log.i("apps available: " + filteredApps);
		// The reply is split on commas into icon, interstitial and more-apps ids, in that order.
		// An empty entry means no app for that slot, so ",b," gives a null icon, interstitial b
		// and the default more-apps id.
		string[] apps = filteredApps.Split(new char[]{NativeHandler.SEPARATOR_PACKAGE});
		if (apps.Length < 3) {
			Log.i("filtered apps < 3. exit");
			return;
		}
		
		Configuration ().iconAppId = string.IsNullOrEmpty(apps [0]) ? null : apps [0];
		if(Configuration().IconAdImageUrl() != null) {
			StartCoroutine(DownloadIconAd());
		}

		Configuration().interstitialAppId = string.IsNullOrEmpty(apps [1]) ? null : apps [1];
		if(Configuration().InterstitialImageUrl() != null) {
			StartCoroutine(DownloadInterstitialAd());
		}
		
		Configuration().moreAppsAppId = string.IsNullOrEmpty(apps [2]) ? AppSettings.MORE_APPS_DEFAULT_PACKAGE_ID : apps [2];
	}
	
	IEnumerator DownloadIconAd() {
		Log.i ("loading icon ad image from url: " + Configuration().IconAdImageUrl());
		WWW www = new WWW (Configuration().IconAdImageUrl());
		yield return www;
		
		if(www.error == null) {
			Log.i("IconAd is loaded");
			
			// URL is set only after the image is saved and cleared otherwise, so IsReady stays
			// false unless both exist.
			bool downloaded = SaveTextureToFile(www.bytes, IconAd.ImagePath());
			if(downloaded) {
				IconAd.URL = Configuration().IconAdUrl();
			}
			else {
				IconAd.URL = null;
			}

			// A controller already in the scene shows the icon now. One started later picks it up
			// in its own Start.
			if (IconAd.IsReady()) {
				IconAdController iconAdCtrl = UnityEngine.Object.FindObjectOfType<IconAdController>();
				if (iconAdCtrl != null) {
					iconAdCtrl.OnIconAdReady();
				}
			}
		}
		else {
			Log.w("IconAd is NOT loaded");
			IconAd.URL = null;
		}
	}
	
	IEnumerator DownloadInterstitialAd() {
		Log.i("loading interstitial ad image from url: " + Configuration().InterstitialImageUrl());
		WWW www = new WWW (Configuration().InterstitialImageUrl());
		yield return www;
		
		if(www.error == null) {
			Log.i("interstitial is loaded");

			bool downloaded = SaveTextureToFile(www.bytes, InterstitialAd.ImagePath());
			if(downloaded) {
				InterstitialAd.URL = Configuration().InterstitialAdUrl();
			}
			else {
				InterstitialAd.URL = null;
			}
		}
		else {
			Log.w("interstitial is NOT loaded");
			InterstitialAd.URL = null;
		}
	}
	
	/// <summary>
	/// Creates the folder the ad image paths point into, then writes the bytes. Any IO error is
	/// logged and reported as false.
	/// </summary>
	private bool SaveTextureToFile(byte[] wwwBytes, string filename) {
		try {
			Log.i("saving file: " + filename);
			
			string path = Application.persistentDataPath + "/ixmelix";
			
			if(!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
			
			File.WriteAllBytes(filename, wwwBytes);
			return true;
		}
		catch(Exception e) {
			Log.e("error while saving file: " + e.Message);
			return false;
		}
	}

	private void OnWebconfigurationError() {
		Log.i("OnWebconfigurationError");
	}
}

/*
 * Checks the menu scene and its supporting helpers: stored money and top score, bike and gun
 * choice, ad breaks and rewarded ads, links opened from menu buttons, the update notice, and the
 * web configuration with its installed-app filtering. It also checks small utilities for JSON
 * arrays and non-repeating random draws. Tests change static state such as AppSettings fields and
 * Log.isDebug, and restore some of it in finally blocks so later tests are not affected.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Prefix of every expected store link. The package id and any referrer are appended per test.
	/// </summary>
	const string STORE = "https://play.google.com/store/apps/details?id=";

	[Fact]
	public void MenuShowsSavedMoneyAndTopScore() {
		PrefsHelper.AddMoney(120);
		PrefsHelper.SetInt(GameController.PREFS_DESTROYED_ENEMIES, 3);
		Menu();
		Assert.Contains("money: $120", Screen);
		Assert.Contains("top: TOP: 3 BUSTS", Screen);
	}

	[Fact]
	public void ChosenBikeAndGunAreRidden() {
		Menu();
		// The next bike and the previous gun pick bike_2 and gun_4, and Ride must build the player
		// from that choice.
		Run("click vehicles_next", "click weapons_previous");
		Assert.Contains("bike_2: bike_2", Screen);
		Assert.Contains("gun_4: gun_4", Screen);
		Ride();
		Assert.Equal("bike_2", Player.name);
		Assert.NotNull(Player.transform.Find("gun_4"));
	}

	[Fact]
	public void PlayRunsTheMenuExitBreakThenLoadsTheGame() {
		Menu();
		Run("click play");
		Assert.Contains("Close", Screen);
		Run("click Close");
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void BreaksWithoutALocalAdGoOnAtOnce(int code) {
		Menu();
		// Codes 0, 1 and 2 have no local ad to show, so play must reach scene 1 without any Close
		// click.
		WebConfigurator.Configuration().menuExitBreak = code;
		Run("click play");
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void RewardedAdPaysWhenCompleted() {
		Menu();
		Assert.DoesNotContain("rewarded", Screen);
		Run("send game OnRewardedAdReady");
		Assert.Contains("rewarded_label: +$50", Screen);
		Run("click rewarded");
		Assert.DoesNotContain("rewarded", Screen);
		Run("send game OnRewardedAdCompleted");
		Assert.Contains("money: $50", Screen);
		// Completion both adds the $50 reward and plays the cash_in clip.
		Assert.Equal("cash_in", Find<AudioSource>("sound_effects").lastPlayed.name);
	}

	[Fact]
	public void MoreGamesOpensTheConfiguredMoreAppsApp() {
		Menu();
		// The reply's third part, c, becomes the more-apps target.
		Run("send ixmelix OnAppsFiltered a,b,c", "click more_games");
		Assert.Equal(STORE + "c&referrer=utm_source%3DmoreGames", Application.openedURL);
	}

	[Fact]
	public void IconAdShowsOnceDownloadedAndOpensItsStorePage() {
		Menu();
		Assert.True(File.Exists(IconAd.ImagePath()));
		Run("click icon_ad");
		Assert.Equal(STORE + "com.ixmelix.racer.moto3d&referrer=utm_source%3DiconAd", Application.openedURL);
	}

	[Fact]
	public void NewerVersionShowsTheUpdateNotice() {
		Menu();
		Run("click update");
		Assert.Equal(STORE + AppSettings.PACKAGE_ID, Application.openedURL);
		// The flag and the version are reset, and the configuration is marked not loaded, so Menu
		// runs the version check again. Version 11 should show no notice, and the finally block
		// puts version 10 back for other tests.
		UpdateController.NEW_VERSION_AVAILABLE = false;
		AppSettings.THIS_APP_VERSION = 11;
		try {
			WebConfiguration.isLoadedFromWeb = false;
			Menu();
			Assert.DoesNotContain("update_text", Screen);
		} finally {
			AppSettings.THIS_APP_VERSION = 10;
		}
	}

	[Fact]
	public void TiltAndNightChoicesCarryIntoTheGame() {
		Menu();
		Run("click tilt", "click night");
		Assert.Contains("steering: TILTING", Screen);
		Ride();
		Assert.Contains("tilt_controls", Screen);
		Assert.DoesNotContain("left", Screen);
		Assert.Equal(0, Find<Light>("main_light").intensity);
		float x = Player.transform.position.x;
		Run("tilt -1", "wait 0.5");
		Assert.True(Player.transform.position.x < x - 1);
		Run("click light_switch");
		Assert.False(Player.transform.Find("lights").gameObject.activeSelf);
	}

	[Fact]
	public void WebConfigurationOverridesTheDefaults() {
		Menu();
		WebConfiguration config = WebConfigurator.Configuration();
		Assert.True(WebConfiguration.isLoadedFromWeb);
		Assert.Equal(WebConfiguration.AD_IXMELIX, config.menuExitBreak);
		Assert.Equal("1001", config.appIds[0].storeId);
		Assert.Equal("com.ixmelix.racer.moto3d", config.interstitialAppId);
		Assert.True(InterstitialAd.IsReady());
	}

	[Fact]
	public void UnknownAppKeepsTheDefaults() {
		// A package id the web configuration does not know leaves the defaults in place: the
		// menu-exit break disabled and no icon app.
		AppSettings.PACKAGE_ID = "com.ixmelix.unknown";
		Menu();
		Assert.False(WebConfiguration.isLoadedFromWeb);
		Assert.Equal(WebConfiguration.AD_DISABLED, WebConfigurator.Configuration().menuExitBreak);
		Assert.Null(WebConfigurator.Configuration().iconAppId);
	}

	[Fact]
	public void InstalledAppsAreSentPackedAndTheReplyNeedsThreeParts() {
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Log.isDebug = true;
		try {
			Menu();
			NativeHandler.FilterInstalledApps(new[] { "a", "b" }, new[] { "c" }, null);
		} finally {
			Log.isDebug = false;
			// The replacement stdout writer uses AutoFlush so later console output is not lost in
			// a buffer.
			Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		}
		// The two lists are comma-joined and each is followed by a dash. The null third list
		// contributes nothing.
		Assert.Contains("sending apps to native check: a,b-c-", log.ToString());
		WebConfiguration config = WebConfigurator.Configuration();
		// A reply with three parts sets the icon app from the first part. An empty second part
		// leaves the interstitial null, and an empty third part falls back to the default
		// more-apps package.
		Run("send ixmelix OnAppsFiltered x,,");
		Assert.Equal("x", config.iconAppId);
		Assert.Null(config.interstitialAppId);
		Assert.Equal(AppSettings.MORE_APPS_DEFAULT_PACKAGE_ID, config.moreAppsAppId);
		// A two-part reply is ignored, so the icon app stays "x".
		Run("send ixmelix OnAppsFiltered y,z");
		Assert.Equal("x", config.iconAppId);
	}

	[Fact]
	public void MillWheelTurnsFiftyDegreesASecond() {
		Menu();
		Transform wheel = GameObject.Find("muehlenrad").transform;
		Run("wait 1");
		Vector3 up = wheel.rotation * new Vector3(0, 1, 0);
		// The wheel's rotated up axis is compared with -sin 60° to two decimal places.
		Assert.Equal(-Math.Sin(60 * Math.PI / 180), up.x, 2);
	}

	[Fact]
	public void JsonHelperReadsAndWritesArrays() {
		WebConfiguration.AppIds[] ids = JsonHelper.getJsonArray<WebConfiguration.AppIds>("[{\"packageId\":\"a\",\"storeId\":\"1\"},{\"packageId\":\"b\"}]");
		Assert.Equal(new[] { "a", "b" }, Array.ConvertAll(ids, i => i.packageId));
		// The serialized array must keep the storeId field of the first element.
		Assert.Contains("\"storeId\":\"1\"", JsonHelper.arrayToJson(ids));
	}

	[Fact]
	public void MathHelperNeverRepeats() {
		MathHelper helper = new MathHelper();
		helper.reset(4);
		int[] drawn = { helper.getNextRandom(), helper.getNextRandom(), helper.getNextRandom(), helper.getNextRandom() };
		Array.Sort(drawn);
		Assert.Equal(new[] { 0, 1, 2, 3 }, drawn);
		// After reset(4), the four draws cover 0 to 3 once each, and a fifth draw throws.
		Assert.Throws<ArgumentOutOfRangeException>(() => helper.getNextRandom());
	}
}

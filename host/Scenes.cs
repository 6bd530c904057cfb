using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene (0) and the game scene (1) in code: the objects that the scripts look up
/// by name, the fields that the inspector would set, and each button wired to its handler.
/// Prefabs are objects taken out of the scene.
/// </summary>
public static class Scenes {
	/// <summary>
	/// One 1×1 sprite shared by every image and button that gets one; Picture with withSprite false
	/// leaves the sprite null.
	/// </summary>
	static Sprite blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

	public static void Register() {
		Engine.Register(0, Menu);
		Engine.Register(1, Game);
	}

	/// <summary>
	/// worldPositionStays is false so the new child sits at its parent's origin; with true it would
	/// keep world (0, 0, 0), and its local position would be the parent's offset negated.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, params Type[] types) {
		GameObject go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// An inactive object is skipped by GameObject.Find and FindObjectsOfType, so a panel built
	/// hidden cannot be found by name until it is shown.
	/// </summary>
	static GameObject Ui(string name, Transform parent, bool active = true) {
		GameObject go = Obj(name, parent, typeof(RectTransform));
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, Transform parent, string text = "") {
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Picture(string name, Transform parent, bool withSprite = true) {
		Image image = Ui(name, parent).AddComponent<Image>();
		if (withSprite) image.sprite = blank;
		return image;
	}

	static Button Btn(string name, Transform parent, Action onClick) {
		Button b = Ui(name, parent).AddComponent<Button>();
		b.gameObject.AddComponent<Image>().sprite = blank;
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>
	/// maxValue is set before value because the value is clamped to the range: with the default
	/// maximum of 1, Bar(.., 100, 100) would end at 1.
	/// </summary>
	static Slider Bar(string name, Transform parent, float max, float value) {
		Slider s = Ui(name, parent).AddComponent<Slider>();
		s.maxValue = max;
		s.value = value;
		return s;
	}

	static AudioSource Sound(GameObject go) {
		return go.AddComponent<AudioSource>();
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}

	static GameObject At(GameObject go, float x, float y, float z) {
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The web configuration, the plugin's callbacks and the local interstitial: kept across
	/// scenes, so the copy in a later scene removes itself.
	/// </summary>
	static void Ixmelix() {
		GameObject ixmelix = Obj("ixmelix", null, typeof(WebConfigurator), typeof(NativeHandler));
		// Built inactive and then made a prefab, so the panel itself never shows in the scene.
		GameObject panel = Ui("interstitial", null, false);
		Picture("Close", Picture("Image", panel.transform, false).transform);
		ixmelix.AddComponent<InterstitialAdController>().interstitialAdPrefab = Engine.Prefab(panel);
	}

	/// <summary>
	/// Each id becomes a child label whose name, text and UnlockableItem.id are all that id, in the
	/// given order; the previous and next buttons go beside the rotator, not inside it.
	/// </summary>
	static UnlockableItemsRotator Rotator(string name, Transform parent, params string[] ids) {
		UnlockableItemsRotator rotator = Ui(name, parent).AddComponent<UnlockableItemsRotator>();
		rotator.items = Array.ConvertAll(ids, id => {
			UnlockableItem item = Label(id, rotator.transform, id).gameObject.AddComponent<UnlockableItem>();
			item.id = id;
			return item;
		});
		Btn(name + "_previous", parent, rotator.OnPreviousClicked);
		Btn(name + "_next", parent, rotator.OnNextClicked);
		return rotator;
	}

	static void Menu() {
		Ixmelix();
		Transform canvas = Ui("Canvas", null).AddComponent<Canvas>().transform;
		GameObject game = Obj("game");
		MainMenuController menu = game.AddComponent<MainMenuController>();
		menu.lblMoney = Label("money", canvas);
		menu.lblHighscore = Label("top", canvas);
		RewardedAdController rewarded = game.AddComponent<RewardedAdController>();
		rewarded.money = 50;
		rewarded.rewardedAdButton = Btn("rewarded", canvas, null);
		Label("rewarded_label", rewarded.rewardedAdButton.transform);
		ItemsSelectMenu items = game.AddComponent<ItemsSelectMenu>();
		items.vehicleRotator = Rotator("vehicles", canvas, "bike_1", "bike_2");
		items.weaponRotator = Rotator("weapons", canvas, "gun_1", "gun_2", "gun_3", "gun_4");
		Btn("play", canvas, menu.OnPlayClicked);
		Btn("more_games", canvas, null).gameObject.AddComponent<MoreGames>().campaignSource = "moreGames";
		Obj("icon_ad_controller").AddComponent<IconAdController>().iconImage = Picture("icon_ad", canvas, false);
		UpdateController update = Obj("update_controller").AddComponent<UpdateController>();
		update.notice = Ui("update_notice", canvas, false);
		Label("update_text", update.notice.transform, "A new version is available");
		Btn("update", update.notice.transform, update.OnUpdateClicked);
		UISteeringOption steering = Obj("steering_option").AddComponent<UISteeringOption>();
		steering.label = Label("steering", canvas);
		Btn("arrows", canvas, steering.OnArrowsClicked);
		Btn("tilt", canvas, steering.OnTiltingClicked);
		Btn("night", canvas, items.OnNightModeClicked);
		SoundEffects effects = Obj("sound_effects").AddComponent<SoundEffects>();
		effects.audioSource = Sound(effects.gameObject);
		effects.cashIn = Clip("cash_in");
		Obj("muehlenrad").AddComponent<Muehlenrad>();
	}

	/// <summary>
	/// Returns the prefab's transform; Bike names each gun position after the gun.
	/// </summary>
	static Transform Gun(int i) {
		GameObject gun = Obj("gun_" + i);
		gun.AddComponent<WeaponDescriptor>().audioClip = Clip("gun_" + i + "_fire");
		At(Obj("bullets_emitter", gun.transform), 0, 0, 0.3f).AddComponent<ParticleSystem>().collisionDistance = 30;
		return Engine.Prefab(gun).transform;
	}

	static Transform Bike(string name, float accelerationZ, float maxSpeed, Transform[] guns) {
		// Starts at the x of lanePositions[2], the third lane.
		GameObject bike = At(Obj(name), TrafficGenerator.lanePositions[2], 0, 0);
		bike.tag = "player";
		BoxCollider box = bike.AddComponent<BoxCollider>();
		// The box runs from y 0 to 1.2, is 0.6 wide and 2 long.
		box.center = new Vector3(0, 0.6f, 0);
		box.size = new Vector3(0.6f, 1.2f, 2);
		PlayerBikeController controller = bike.AddComponent<PlayerBikeController>();
		controller.accelerationZ = accelerationZ;
		controller.maxSpeed = maxSpeed;
		controller.lights = Obj("lights", bike.transform, typeof(Light));
		// PlayerController.GetCameraTrack looks for a child by exactly this name.
		At(Obj("camera_track", bike.transform), 0, 1, 0);
		GunmanController gunman = bike.AddComponent<GunmanController>();
		gunman.guns = guns;
		// One position per gun, in the same order and named after it; all sit at (0, 1, 0.5).
		gunman.gunPositions = Array.ConvertAll(guns, g => At(Obj(g.name + "_position", bike.transform), 0, 1, 0.5f).transform);
		return Engine.Prefab(bike).transform;
	}

	static EnemyController Car(string name) {
		GameObject car = Obj(name);
		car.tag = "enemy";
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		// The box spans y 0 to 1.5 and z −2 to 2, so lenght 4 equals its length, and front, at z
		// 2.1, lies just past the front face.
		box.size = new Vector3(1.6f, 1.5f, 4);
		EnemyController enemy = car.AddComponent<EnemyController>();
		enemy.lenght = 4;
		// The side rays start from "back", just inside the car's own box, so they never hit the car itself.
		enemy.back = At(Obj("back", car.transform), 0, 0.75f, -1.9f).transform;
		enemy.front = At(Obj("front", car.transform), 0, 0.75f, 2.1f).transform;
		enemy.mid = At(Obj("mid", car.transform), 0, 0.75f, 0).transform;
		Obj("criminal_mark", car.transform);
		Slider bar = Bar("health_bar", Ui("Canvas", car.transform).transform, 100, 100);
		Picture("Fill", Ui("Area", bar.transform).transform, false);
		car.AddComponent<EnemyDamageController>();
		// Engine.Prefab gives the prefab object; the caller keeps its EnemyController.
		return Engine.Prefab(car).GetComponent<EnemyController>();
	}

	static void Game() {
		Ixmelix();
		Transform canvas = Ui("Canvas", null).AddComponent<Canvas>().transform;
		GameController game = Obj("game").AddComponent<GameController>();
		game.mainLight = Obj("main_light").AddComponent<Light>();
		game.GameMusic = Sound(Obj("music"));
		game.startPanel = Ui("start_panel", canvas);
		Btn("start", game.startPanel.transform, game.OnStartClicked);

		game.soundManager = Obj("sound_manager").AddComponent<SoundManager>();
		game.soundManager.audioSource = Sound(game.soundManager.gameObject);
		game.soundManager.crashCriminal = Clip("crash_criminal");
		game.soundManager.crashPlayer = Clip("crash_player");
		WeaponSoundManager weaponSound = Obj("weapon_sound").AddComponent<WeaponSoundManager>();
		weaponSound.audioSource = Sound(weaponSound.gameObject);
		Obj("gunman");
		Obj("hit_emitter", null, typeof(ParticleSystem));
		Obj("criminal_explosion", null, typeof(ParticleSystem));
		game.explosion = Obj("explosion").AddComponent<ParticleSystem>();
		GameObject camera = At(Obj("Main Camera", null, typeof(Camera)), 0, 3, -4);
		game.cameraController = camera.AddComponent<CameraController1>();

		game.terrainController = Obj("terrain").AddComponent<TerrainController>();
		game.terrainController.pieces = new Transform[4];
		for (int i = 0; i < 4; i++) game.terrainController.pieces[i] = Obj("road_" + i, game.terrainController.transform).transform;
		// 60 units along +z, the way PlayerController moves the vehicle.
		game.trafficGenerator = At(Obj("traffic"), 0, 0, 60).AddComponent<TrafficGenerator>();
		game.trafficGenerator.carPrefabs = new[] { Car("car_1"), Car("car_2") };
		Transform[] guns = { Gun(1), Gun(2), Gun(3), Gun(4) };
		// Both bikes share the same four gun prefabs; their names match the vehicle ids in the
		// menu's rotator.
		game.playerCars = new[] { Bike("bike_1", 2, 30, guns), Bike("bike_2", 3, 34, guns) };

		game.lblMoney = Label("money", canvas);
		game.healthSlider = Bar("health_slider", canvas, 100, 100);
		game.lblCrashes = Label("busts", canvas);
		game.lblHighscore = Label("top", canvas);
		game.btnPause = Btn("pause", canvas, game.OnPauseClicked).gameObject;
		Btn("light_switch", canvas, game.OnLightSwitchClicked);
		Picture("fire", canvas);
		Picture("gas", canvas);
		Picture("brake", canvas);
		game.tiltUIControls = Picture("tilt_controls", canvas).gameObject;
		game.arrowsUIControls = Ui("arrows_controls", canvas);
		Picture("left", game.arrowsUIControls.transform);
		Picture("right", game.arrowsUIControls.transform);
		Label("speedometer", canvas).gameObject.AddComponent<SpeedometerController>();

		// The cast holds because Ui always gives a RectTransform.
		game.menuPause = (RectTransform)Ui("menu_pause", canvas, false).transform;
		Btn("resume", game.menuPause, game.OnResumeClicked);
		Btn("restart", game.menuPause, game.OnRestartClicked);
		Btn("quit", game.menuPause, game.OnQuitClicked);
		game.arrowSettings = Ui("arrows_settings", game.menuPause).AddComponent<UIArrowsSettings>();
		// The range is 0 to 1, starting at 0.5; the listener is added after, so setting 0.5 here
		// does not call OnSliderChanged.
		game.arrowSettings.slider = Bar("sensitivity", game.arrowSettings.transform, 1, 0.5f);
		game.arrowSettings.slider.onValueChanged.AddListener(game.arrowSettings.OnSliderChanged);

		game.menuGameOver = (RectTransform)Ui("menu_game_over", canvas, false).transform;
		game.menuGameoverTitle = Label("game_over", game.menuGameOver, "GAME OVER").gameObject;
		game.menuGameoverButtons = Ui("game_over_details", game.menuGameOver);
		game.lblDestroyedEnemiesCount = Label("busted", game.menuGameoverButtons.transform);
		game.medalImage = Picture("medal", game.menuGameoverButtons.transform).gameObject;
		Btn("restart", game.menuGameoverButtons.transform, game.OnRestartClicked);
		Btn("quit", game.menuGameoverButtons.transform, game.OnQuitClicked);

		UILoading loading = Obj("loading").AddComponent<UILoading>();
		loading.panel = Ui("loading_panel", canvas, false);
		loading.label = Label("loading_text", loading.panel.transform);
		Obj("ui_message").AddComponent<UIMessage>().label = Label("message", canvas);
		// Find skips inactive objects, so this has to run while the label made just above is still
		// active.
		GameObject.Find("message").SetActive(false);
	}
}

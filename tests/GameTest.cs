using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, empty settings and the game's statics as at launch, with
/// the host's scenes and the web configuration stand-in.
/// </summary>
public abstract class GameTest {
	protected GameTest() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Input.acceleration = Vector3.zero;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "police-rider-test-" + Guid.NewGuid());
		WebConfiguration.isLoadedFromWeb = false;
		SetStatic(typeof(WebConfigurator), "config", null);
		SetStatic(typeof(RewardedAdController), "rewardedAdReady", false);
		GameController.CRASH_COUNT = GameController.DESTROYED_ENEMIES_COUNT = 0;
		ItemsSelectMenu.SELECTED_VEHICLE_INDEX = ItemsSelectMenu.SELECTED_WEAPON_INDEX = 0;
		ItemsSelectMenu.SELECTED_VEHICLE_ITEM = null;
		ItemsSelectMenu.SELECTED_NIGHT_MODE = UpdateController.NEW_VERSION_AVAILABLE = false;
		NativeHandler.currentBreak = NativeHandler.Break.MENU;
		IconAd.URL = InterstitialAd.URL = null;
		AppSettings.PACKAGE_ID = "com.ixmelix.police.rider";
		Host.Start();
	}

	static void SetStatic(Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	protected static void Run(params string[] commands) {
		foreach (string command in commands) Host.Run(command);
	}

	protected static string Screen { get { return Host.Screen(); } }

	protected static T Find<T>(string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static PlayerController Player { get { return UnityEngine.Object.FindObjectOfType<PlayerController>(); } }

	protected static GameController Game { get { return Find<GameController>("game"); } }

	/// <summary>
	/// The menu with its configuration and ad images loaded.
	/// </summary>
	protected static void Menu() {
		Engine.LoadScene(0);
		Run("wait 0.2");
	}

	/// <summary>
	/// The game scene, started.
	/// </summary>
	protected static void Ride() {
		Engine.LoadScene(1);
		Run("wait 0.1", "click start");
	}

	/// <summary>
	/// Takes a car of the traffic and puts it beside or ahead of the rider, going its way at its speed.
	/// </summary>
	protected static EnemyController Car(float dx, float dz, bool criminal = false) {
		EnemyController car = UnityEngine.Object.FindObjectsOfType<EnemyController>().First();
		if (criminal) {
			car.MarkAsCriminal();
			car.GetComponent<EnemyDamageController>().Reset();
		} else {
			car.MarkAsRegularCar();
		}
		car.InitializeNormalDirection();
		car.velocityZ = Player.currentSpeed;
		car.transform.position = Player.transform.position + new Vector3(dx, 0, dz);
		return car;
	}
}

/*
 * Drives the racing scene through scripted commands and checks its observable results: the start
 * and pause flow, riding, stored upgrades, traffic, shooting and damage, overtaking bonuses,
 * crashes, scoring and the ad breaks between scenes. Each test starts a ride or the menu with
 * shared base-class helpers, steps time or input through Run, and then asserts on the Screen text,
 * on static game state or on scene objects. Static fields such as the selected weapon, the crash
 * count and the destroyed-enemy count are set before Ride so the scene reads them when it loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest {
	[Fact]
	public void StartPanelHoldsTheGameUntilStart() {
		// Scene 1 is the game scene. The start panel keeps timeScale at 0, so the half-second wait
		// must leave the game frozen until start is clicked.
		Engine.LoadScene(1);
		Run("wait 0.5");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("start", Screen);
		Assert.DoesNotContain("pause", Screen);
		Run("click start");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("pause", Screen);
	}

	[Fact]
	public void RiderSpeedsUpBrakesSteersAndEarns() {
		Ride();
		Run("wait 2");
		float speed = Player.currentSpeed;
		Assert.True(speed > Player.minSpeed);
		// The expected reward is the distance rounded in tens. For example, a distance of 123
		// gives 12.3, which rounds to 12, so the screen should show $120.
		Assert.Contains("money: +$" + Mathf.RoundToInt(Player.currentDistance * 0.1f) * 10, Screen);
		Assert.Contains("speedometer: " + Mathf.RoundToInt(speed), Screen);
		// The camera trails 3.5 units behind the bike. The precision argument rounds both sides to
		// one decimal before comparing.
		Assert.Equal(Player.transform.position.z - 3.5f, GameObject.Find("Main Camera").transform.position.z, 1);
		Run("send game OnBrakePedalPressed", "wait 0.5");
		Assert.True(Player.currentSpeed < speed);
		// Releasing the brake and holding left for three seconds should settle the bike exactly on
		// lane 0's x position.
		Run("send game OnPedalReleased", "send game OnCtrlLeftDown", "wait 3");
		Assert.Equal(TrafficGenerator.lanePositions[0], Player.transform.position.x);
	}

	[Fact]
	public void UpgradeLevelsChangeTheBike() {
		PrefsHelper.SetInt("upgrade_bike_1_BRAKE", 2);
		PrefsHelper.SetInt("upgrade_bike_1_POWER", 5);
		PrefsHelper.SetInt("upgrade_bike_1_SPEED", 3);
		Ride();
		// Each expectation is a base value plus the change that the stored upgrade level for
		// bike_1 should bring, so a level change shows up as a change in the second term.
		Assert.Equal(-8 - 3, Player.brakeDeccelerationZ);
		Assert.Equal(2 + 6, Player.accelerationZ);
		Assert.Equal(15 + 3, Player.minSpeed);
		Assert.Equal(30 + 3, Player.maxSpeed);
	}

	[Fact]
	public void TrafficRunsBothWaysWithCriminals() {
		Ride();
		Run("wait 6");
		EnemyController[] cars = Object.FindObjectsOfType<EnemyController>();
		Assert.Contains(cars, c => c.tag == "criminal" && c.GetComponent<EnemyDamageController>().healthBar.gameObject.activeSelf);
		Assert.Contains(cars, c => c.tag == "enemy");
		foreach (EnemyController car in cars) {
			bool oncoming = car.transform.position.x < 0;
			// Cars left of x = 0 must face -z (oncoming) and the rest +z. Rounding the forward
			// vector's z absorbs small rotation noise.
			Assert.Equal(oncoming ? -1 : 1, Mathf.RoundToInt((car.transform.rotation * Vector3.forward).z));
			Assert.True(Player.transform.position.z - car.transform.position.z <= 20);
		}
		// Counting distinct (x, z) pairs against the array length proves that no two cars were
		// spawned on the same spot.
		Assert.Equal(cars.Length, cars.Select(c => (c.transform.position.x, c.transform.position.z)).Distinct().Count());
	}

	[Theory]
	[InlineData(2, 1)]
	[InlineData(3, 0)]
	public void AnOncomingCarOvertakesOnlyIntoAFreeLane(int count, int lane) {
		Ride();
		Run("wait 1");
		EnemyController[] cars = Object.FindObjectsOfType<EnemyController>();
		// Every car beyond the first count is handed back to the generator so only the staged cars
		// can affect the overtake.
		foreach (EnemyController other in cars.Skip(count)) Game.trafficGenerator.onVehicleRemoved(other);
		for (int i = 0; i < count; i++) {
			cars[i].InitializeOppositeDirection();
			cars[i].transform.position = new Vector3(0, 0, Player.transform.position.z + (i == 1 ? 54 : 60));
			cars[i].setLane(i / 2, TrafficGenerator.lanePositions[i / 2]);
			cars[i].velocityZ = 10;
			cars[i].OvertakingEnabled = i == 0;
		}
		Run("wait 1.5");
		Assert.Equal(EnemyController.State.NORMAL, cars[0].state);
		Assert.Equal(TrafficGenerator.lanePositions[lane], cars[0].transform.position.x, 0.1);
	}

	[Fact]
	public void RoadPiecesKeepComingAhead() {
		Ride();
		foreach (EnemyController car in Object.FindObjectsOfType<EnemyController>()) Game.trafficGenerator.onVehicleRemoved(car);
		// Removing all cars and switching the generator off isolates terrain recycling from
		// collisions during the twelve-second ride.
		Game.trafficGenerator.gameObject.SetActive(false);
		Run("wait 12");
		Transform[] pieces = Game.terrainController.pieces;
		// No piece may lag more than 50 units behind the bike, and at least one must reach more
		// than 50 units ahead of it.
		Assert.All(pieces, p => Assert.True(p.position.z + 50 >= Player.transform.position.z));
		Assert.True(pieces.Max(p => p.position.z) > Player.transform.position.z + 50);
	}

	[Fact]
	public void ShootingRegularCarsCostsHealthUntilTheBikeGoes() {
		Ride();
		EnemyController car = Car(0, 10);
		Run("send game OnFirePressed", "wait 0.1");
		Assert.True(Find<Slider>("health_slider").value < 100);
		// The hit effect must land between 1.5 and 2.5 units short of the car's z, meaning at its
		// near side.
		Assert.InRange(GameObject.Find("hit_emitter").transform.position.z, car.transform.position.z - 2.5f, car.transform.position.z - 1.5f);
		Run("wait 1");
		// Unity's overloaded bool conversion makes a destroyed player compare false.
		Assert.False(Player);
		Run("wait 1.1");
		Assert.Contains("busted: 0", Screen);
	}

	[Fact]
	public void TheGunAimsWhereTheBikeFaces() {
		Ride();
		Player.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		EnemyController car = Car(10, 0);
		Run("send game OnFirePressed", "wait 0.1");
		Assert.InRange(GameObject.Find("hit_emitter").transform.position.x, car.transform.position.x - 1, car.transform.position.x);
	}

	[Fact]
	public void ShootingACriminalBustsIt() {
		Ride();
		EnemyController car = Car(0, 10, true);
		Run("send game OnFirePressed", "wait 0.3");
		Assert.False(car.gameObject.activeSelf);
		Assert.Contains("busts: 1", Screen);
		Assert.Contains("message: +400", Screen);
		// Integer division by 10 equal to 1 accepts any particle count from 10 to 19.
		Assert.Equal(1, Find<ParticleSystem>("criminal_explosion").particleCount / 10);
	}

	[Fact]
	public void DamageFollowsTheGunAndTheBarTurnsRedBelowThirty() {
		Ride();
		EnemyController car = Car(0, 40, true);
		EnemyDamageController damage = car.GetComponent<EnemyDamageController>();
		// Five direct hits take this criminal from full health to exactly 0, so each hit removes
		// 20 here. At 0 it stays active and its bar is red, and the sixth hit disables it.
		for (int hit = 1; hit <= 5; hit++) car.gameObject.SendMessage("OnParticleCollision", car.gameObject);
		Assert.Equal(0, damage.health);
		Assert.Equal(EnemyDamageController.RED_COLOR, damage.healthBarColor.color);
		Assert.True(car.gameObject.activeSelf);
		car.gameObject.SendMessage("OnParticleCollision", car.gameObject);
		Assert.False(car.gameObject.activeSelf);

		// Once it is marked as a regular car, the same hit pushes health below zero (to -20)
		// instead of disabling the car.
		car.MarkAsRegularCar();
		car.gameObject.SendMessage("OnParticleCollision", car.gameObject);
		Assert.Equal(-20, damage.health);
	}

	[Fact]
	public void TheStrongestGunBustsInOneHit() {
		// Weapon index 3 is set before Ride so the bike is built with that gun, and one hit is
		// enough.
		ItemsSelectMenu.SELECTED_WEAPON_INDEX = 3;
		Ride();
		EnemyController car = Car(0, 40, true);
		car.gameObject.SendMessage("OnParticleCollision", car.gameObject);
		Assert.False(car.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(20, "")]
	[InlineData(26, "+200")]
	[InlineData(31, "+400")]
	public void CloseOvertakingPaysAboveTwentyFive(float speed, string bonus) {
		Ride();
		Game.BonusForOvertakingEnabled = true;
		// Pinning min, max and current speed to one value keeps the speed constant while the car
		// is passed. 20 earns nothing, 26 earns +200 and 31 earns +400.
		Player.minSpeed = Player.maxSpeed = Player.currentSpeed = speed;
		EnemyController car = Car(1.5f, 0);
		Run("wait 0.1");
		Assert.Equal(bonus != "", car.isCloseOvertaken);
		// The message check is tied to the flag, so with no bonus the screen must not show
		// "message: " followed by an empty bonus either.
		Assert.Equal(bonus != "", Screen.Contains("message: " + bonus));
	}

	[Fact]
	public void PauseMenuSensitivityCountsOnResume() {
		Ride();
		Run("key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("sensitivity: 0.5", Screen);
		Find<Slider>("sensitivity").value = 1;
		Run("click resume");
		Assert.Equal(1, Time.timeScale);
		// Moving the slider to 1 only counts once resume is clicked, and then the steering
		// sensitivity should equal the maximum constant.
		Assert.Equal(PlayerController.STEERING_SENS_MAX, Player.steeringSensitivty);
	}

	[Fact]
	public void CrashEndsTheGameAndBanksTheMoney() {
		Ride();
		Run("wait 1");
		// A stopped car 3 units ahead makes the crash certain within half a second.
		Car(0, 3).velocityZ = 0;
		Run("wait 0.5");
		Assert.False(Player);
		// The division accepts 30 to 59 explosion particles.
		Assert.Equal(1, Find<ParticleSystem>("explosion").particleCount / 30);
		Run("wait 1");
		Assert.Contains("busted: 0", Screen);
		Assert.DoesNotContain("medal", Screen);
		Assert.True(PrefsHelper.GetMoney() > 0);
		Assert.Contains("money: +$" + PrefsHelper.GetMoney(), Screen);
	}

	[Theory]
	[InlineData(2, 3, true, 3)]
	[InlineData(3, 3, false, 3)]
	public void TopScoreIsSavedOnlyWhenBeaten(int top, int busts, bool medal, int saved) {
		PrefsHelper.SetInt(GameController.PREFS_DESTROYED_ENEMIES, top);
		Ride();
		GameController.DESTROYED_ENEMIES_COUNT = busts;
		((PlayerBikeController)Player).DestroyAndStop();
		Run("wait 1.1");
		Assert.Equal(medal, Screen.Contains("medal"));
		Assert.Equal(saved, PrefsHelper.GetInt(GameController.PREFS_DESTROYED_ENEMIES, 0));
	}

	[Fact]
	public void EverySecondCrashRunsTheGameBreakAndQuitSkipsTheExitBreak() {
		// With one crash already counted, the next crash is the second one, which should trigger
		// the game break, while the menu break is still current before it.
		GameController.CRASH_COUNT = 1;
		Ride();
		Assert.Equal(NativeHandler.Break.MENU, NativeHandler.currentBreak);
		((PlayerBikeController)Player).DestroyAndStop();
		Run("wait 1.1");
		Assert.Equal(NativeHandler.Break.GAME, NativeHandler.currentBreak);
		Assert.Contains("busted: 0", Screen);
		Run("click quit");
		// Quitting after that game break should not switch to the exit break, yet it still lands
		// on scene 0.
		Assert.Equal(NativeHandler.Break.GAME, NativeHandler.currentBreak);
		Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void RestartReloadsAndQuitRunsTheExitBreakToTheMenu() {
		// The menu is opened first so that quitting later has a menu scene to return to.
		Menu();
		Engine.LoadScene(1);
		Run("wait 0.1", "click start", "click pause");
		GameController first = Game;
		Run("click restart", "wait 0.1");
		// Restart must rebuild the scene, so a new GameController instance replaces the first one.
		Assert.NotSame(first, Game);
		Assert.Contains("start", Screen);
		Run("click start");
		((PlayerBikeController)Player).DestroyAndStop();
		Run("wait 1.1", "click quit");
		Assert.Equal(NativeHandler.Break.GAME_EXIT, NativeHandler.currentBreak);
		Run("click Close");
		Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void InterstitialOpensItsStorePageAndGoesOn() {
		Menu();
		Run("click play");
		Assert.Contains("Image, Close", Screen);
		Run("click Image");
		Assert.Equal("https://play.google.com/store/apps/details?id=com.ixmelix.racer.moto3d&referrer=utm_source%3DinterstitialAd", Application.openedURL);
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}
}

/*
 * Runs one play session. Awake spawns the chosen vehicle, wires it to the terrain, traffic and
 * camera, applies upgrades and sets up the chosen steering UI. changeState then moves through
 * STARTED, READY, RESUMED, PAUSED and GAME_OVER, with the time scale frozen in every state but
 * RESUMED. Each frame the score is drawn from distance plus bonuses for kills and close overtakes.
 * At game over the money is saved and the score panel shows, sometimes after a NativeHandler call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameController : MonoBehaviour
{

	public enum State
	{
		STARTED,
		READY,
		RESUMED,
		PAUSED,
		GAME_OVER,
	}

	/// <summary>
	/// PrefsHelper key for the best count of destroyed criminals.
	/// </summary>
	public static string PREFS_DESTROYED_ENEMIES = "prefs_destroyed_enemies";

	public static bool IsNight;
	/// <summary>
	/// Static, so it survives scene reloads; Start sets it back to 0 for each run.
	/// </summary>
	public static int DESTROYED_ENEMIES_COUNT;
	int HIGHSCORE_DESTROYED_ENEMIES_COUNT;

	public bool isInTestMode;
	public int bikeIndex;
	public bool BonusForOvertakingEnabled = false;

	public Transform[] playerCars;

	public Light mainLight;

	public AudioSource GameMusic;

	public GameObject startPanel;

	public PlayerController playerController;
	public GunmanController gunmanController;
	public TerrainController terrainController;
	public TrafficGenerator trafficGenerator;
	public SoundManager soundManager;
	public CameraController1 cameraController;
	public ParticleSystem explosion;

	public RectTransform menuPause;
	public RectTransform menuGameOver;

	int distance;

	public Text lblMoney;
	public Slider healthSlider;
	public GameObject medalImage;
	public Text lblDestroyedEnemiesCount;
	public GameObject btnPause;
	public Text lblCrashes;
	public Text lblHighscore;
	public GameObject tiltUIControls;
	public GameObject arrowsUIControls;

	State state;

	int bonusScore;
	int moneyTotal;

	/// <summary>
	/// Static count of finished runs. It is never reset here, so it keeps counting across restarts,
	/// and its parity decides when NativeHandler is called.
	/// </summary>
	public static int CRASH_COUNT;

	SpeedometerController speedometer;
	UISteeringOption.Option steering;
	public UIArrowsSettings arrowSettings;

	public GameObject menuGameoverTitle;
	public GameObject menuGameoverButtons;

	public bool rightCrtlDown = false;
	public bool leftCtrlDown = false;
	public bool gasPressed = false;
	public bool brakePressed = false;

	public float closeOvertakeDistance = 1;

	
	/// <summary>
	/// Order matters here. The player must be spawned and assigned before the controllers are
	/// wired, ApplyUpgrades runs, and the camera target is looked up.
	/// </summary>
	void Awake(){
		HIGHSCORE_DESTROYED_ENEMIES_COUNT = PrefsHelper.GetInt (PREFS_DESTROYED_ENEMIES, 0);
		changeState (State.STARTED);
		btnPause.SetActive (false);

		if (ItemsSelectMenu.SELECTED_NIGHT_MODE) {
			mainLight.intensity = 0;
		}

		steering = UISteeringOption.Load ();
		// With ARROWS steering the arrow controls show and the tilt ones hide; the speedometer is
		// looked up only in this case.
		if (steering == UISteeringOption.Option.ARROWS) {
			arrowsUIControls.SetActive (true);
			tiltUIControls.SetActive (false);
			speedometer = FindObjectOfType<SpeedometerController> ();
		} else {
			arrowsUIControls.SetActive (false);
			tiltUIControls.SetActive (true);
		}

		Transform playerTransform = null;

		// Test mode picks the vehicle from bikeIndex instead of the menu selection.
		if (!isInTestMode) {
			playerTransform = Instantiate (playerCars [ItemsSelectMenu.SELECTED_VEHICLE_INDEX].transform);
		} else {
			playerTransform = Instantiate (playerCars [bikeIndex].transform);
		}

		playerController = playerTransform.GetComponent<PlayerController> ();
		gunmanController = playerTransform.GetComponent<GunmanController> ();

		terrainController.playerController = playerController;
		trafficGenerator.playerController = playerController;

		playerController.SetSoundManager (soundManager);
		playerController.SetGameController (this);
		playerController.isInTestMode = isInTestMode;
		playerController.autoThrottle = true;
		playerController.tiltSteering = steering == UISteeringOption.Option.TILTING;

		ApplyUpgrades ();

		// move camera to placed player
		cameraController.target = playerController.transform.Find ("camera_track");
	}

	// Use this for initialization
	void Start (){
		
		// On the first run the READY state is entered only through OnGameEnterCallback. On later
		// runs it is called at once.
		if (CRASH_COUNT == 0) {
			UILoading.Show("loading...");
			NativeHandler.OnGameEnter ();
		} else {
			OnGameEnterCallback ();
		}
		DESTROYED_ENEMIES_COUNT = 0;
	}

	void ApplyUpgrades(){
		// With no vehicle chosen in the menu, upgrade levels are read for "bike_1".
		string vehicleId = ItemsSelectMenu.SELECTED_VEHICLE_ITEM == null ? "bike_1" : ItemsSelectMenu.SELECTED_VEHICLE_ITEM.id;
		Log.i ("loading params for: " + vehicleId);
		int brakeLevel = UpgradeItem.GetLevel (UpgradeItem.Upgrade.BRAKE, vehicleId);
		int powerLevel = UpgradeItem.GetLevel (UpgradeItem.Upgrade.POWER, vehicleId);
		int speedLevel = UpgradeItem.GetLevel (UpgradeItem.Upgrade.SPEED, vehicleId);

		Log.i ("brake=" + brakeLevel + ", power=" + powerLevel + ", speed=" + speedLevel);

		// Each bonus scales with level over UpgradeItem.LEVEL_MAX. At full level, brake
		// deceleration drops by 8 and acceleration, min speed and max speed each rise by 6.
		playerController.brakeDeccelerationZ -= (8 * brakeLevel) / UpgradeItem.LEVEL_MAX;
		playerController.accelerationZ += (6 * powerLevel) / UpgradeItem.LEVEL_MAX;
		playerController.minSpeed += (6 * speedLevel) / UpgradeItem.LEVEL_MAX;
		playerController.maxSpeed += (6 * speedLevel) / UpgradeItem.LEVEL_MAX;

		if (steering == UISteeringOption.Option.ARROWS) {
			playerController.steeringSensitivty = UIArrowsSettings.GetCalculatedSensitivity (
				PlayerController.STEERING_SENS_MIN, 
				PlayerController.STEERING_SENS_MAX);
		}

		// Applies the changed values to the vehicle.
		playerController.ReloadVehicleParams ();
	}


	public void OnGameEnterCallback(){
		UILoading.Close ();
		changeState (State.READY);
	}

	public void OnStartClicked(){
		changeState(State.RESUMED);
	}

	// we should use Fixed update to avoid some possible issues
	void FixedUpdate(){
		// The speedometer is looked up only for ARROWS steering, so otherwise this stays null.
		if (speedometer != null) {
			speedometer.speed = playerController.currentSpeed;
		}

		// Close-overtake bonus: rays of closeOvertakeDistance go left, then right, from the
		// player's camera track. Only "enemy"-tagged cars count, and criminals do not.
		if (BonusForOvertakingEnabled) {
			RaycastHit hit;
			bool linehitDetected = false;

			if (Physics.Raycast (playerController.GetCameraTrack().position, Vector3.left, out hit, closeOvertakeDistance)) {
				linehitDetected = true;
			} else if (Physics.Raycast (playerController.GetCameraTrack().position, Vector3.right, out hit, closeOvertakeDistance)) {
				linehitDetected = true;
			}

			if (linehitDetected && hit.collider.tag == "enemy") {
				EnemyController enemyController = hit.collider.transform.GetComponent<EnemyController> ();

				// Each car pays out once until its EnemyController.Reset clears the flag; the
				// return also ends this FixedUpdate.
				if (enemyController.isCloseOvertaken) {
					return;
				}

				// Speed must exceed 25. Above 30 the bonus is 400, otherwise 200.
				if (playerController.currentSpeed > 25) {
					enemyController.isCloseOvertaken = true;
					int value = playerController.currentSpeed > 30 ? 400 : 200;
					bonusScore += value;
					UIMessage.Show("+" + value);
				}
			}
		}
	}

	void Update(){
		UpdateUI ();
		
		// Escape pauses the game, except before the start and after game over.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(state == State.READY || state == State.GAME_OVER){
				return;
			}
			changeState(State.PAUSED);
		}

		if (state != State.READY) {
			return;
		}
	}


	void UpdateUI(){
		// Example: currentDistance 1234 rounds to distance 123, so money is 1230 plus bonusScore.
		distance = Mathf.RoundToInt(playerController.currentDistance * 0.1f);
		moneyTotal = bonusScore + Mathf.RoundToInt (distance * 10);
		lblMoney.text = "+$" + moneyTotal;
		lblCrashes.text = DESTROYED_ENEMIES_COUNT.ToString ();
		lblHighscore.text = HIGHSCORE_DESTROYED_ENEMIES_COUNT.ToString ();
	}

	void Reset(){
		playerController.Reset ();
		terrainController.Reset ();
	}

	public void OnPlayerDestroyed(){
		StartCoroutine ("WaitForGameOver");
	}

	public void OnCriminalDestroyed(){
		DESTROYED_ENEMIES_COUNT++;
		bonusScore += 400;
		UIMessage.Show ("+400");
	}

	IEnumerator WaitForGameOver(){
		yield return new WaitForSeconds (1.0f);
		changeState (State.GAME_OVER);
	}

	/// <summary>
	/// STARTED, READY, PAUSED and GAME_OVER set the time scale to 0, which freezes time-scaled
	/// motion and the WaitForSeconds coroutines.
	/// </summary>
	void changeState(State state){
		this.state = state;

		switch (state) {
		case State.STARTED:
			Time.timeScale = 0;
			break;

		case State.READY:
			Time.timeScale = 0;
			startPanel.SetActive (true);
			playerController.Pause ();
			break;
		case State.RESUMED:
			Time.timeScale = 1;
			startPanel.SetActive (false);
			menuPause.gameObject.SetActive (false);
			menuGameOver.gameObject.SetActive (false);
			btnPause.SetActive (true);

			// Sensitivity is read again on each resume, so changes made in the pause menu's arrow
			// settings take effect.
			playerController.steeringSensitivty = UIArrowsSettings.GetCalculatedSensitivity (
				PlayerController.STEERING_SENS_MIN, 
				PlayerController.STEERING_SENS_MAX);
			
			playerController.Resume ();
			break;
		case State.PAUSED:
			Time.timeScale = 0;
			playerController.Pause ();

			if (steering == UISteeringOption.Option.ARROWS) {
				arrowSettings.Refresh ();
			} else {
				arrowSettings.gameObject.SetActive (false);
			}
			menuPause.gameObject.SetActive (true);
			btnPause.SetActive (false);
			break;
		case State.GAME_OVER:
			Time.timeScale = 0;

			// Money is stored and the run counted before the panels show.
			PrefsHelper.AddMoney (moneyTotal);
			CRASH_COUNT++;

			ShowGameOverPanels (true, false);
			UILoading.Show ("loading...");

			// Even counts go through NativeHandler.OnGameBreak, and odd ones call
			// OnGameBreakCallback at once. Example: the first game over shows the menu directly,
			// and the second goes through NativeHandler.
			if (CRASH_COUNT % 2 == 0) {
				NativeHandler.OnGameBreak ();
			} else {
				OnGameBreakCallback ();
			}
			break;
		}
	}

	/// <summary>
	/// Hides the title, shows the buttons and the kill count.
	/// </summary>
	public void ShowGameOverMenu(){
		ShowGameOverPanels (false, true);

		btnPause.SetActive (false);
		ShowScore();
	}

	void ShowGameOverPanels(bool gameOverLabel, bool gameOverDetails){
		menuGameOver.gameObject.SetActive (true);
		menuGameoverTitle.gameObject.SetActive (gameOverLabel);
		menuGameoverButtons.gameObject.SetActive (gameOverDetails);
	}

	/// <summary>
	/// Compares against the saved best rather than the value read in Awake. A new best shows the
	/// medal and is saved.
	/// </summary>
	void ShowScore(){
		int prevValue = PrefsHelper.GetInt (PREFS_DESTROYED_ENEMIES, 0);

		if (DESTROYED_ENEMIES_COUNT > prevValue) {
			medalImage.SetActive (true);
			PrefsHelper.SetInt (PREFS_DESTROYED_ENEMIES, DESTROYED_ENEMIES_COUNT);
		} else {
			medalImage.SetActive (false);
		}

		lblDestroyedEnemiesCount.text = DESTROYED_ENEMIES_COUNT.ToString ();
	}

	/// <summary>
	/// Works only when the spawned vehicle's controller is a PlayerBikeController.
	/// </summary>
	public void OnLightSwitchClicked(){
		((PlayerBikeController)playerController).ToogleLights ();
	}

	public void OnPauseClicked(){
		changeState (State.PAUSED);
	}

	public void OnResumeClicked(){
		changeState (State.RESUMED);
	}

	/// <summary>
	/// Reloading the scene keeps the statics, so CRASH_COUNT carries into the next run.
	/// </summary>
	public void OnRestartClicked(){
		Time.timeScale = 1;
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void OnQuitClicked(){
		Time.timeScale = 1;
		// Odd run counts leave through NativeHandler.OnGameExit, and even ones load scene 0 at
		// once.
		if (CRASH_COUNT % 2 == 1) {
			NativeHandler.OnGameExit ();
		} else {
			OnGameExitCallback ();
		}
	}

	public void OnCtrlRightDown(){
		rightCrtlDown = true;

	}

	public void OnCtrlRightUp(){
		rightCrtlDown = false;
	}

	public void OnCtrlLeftDown(){
		leftCtrlDown = true;
	}

	public void OnCtrlLeftUp(){
		leftCtrlDown = false;
	}

	public void OnGasPedalPressed(){
		gasPressed = true;
	}

	public void OnBrakePedalPressed(){
		brakePressed = true;
	}

	/// <summary>
	/// One release clears both pedals, whichever was pressed.
	/// </summary>
	public void OnPedalReleased(){
		gasPressed = false;
		brakePressed = false;
	}

	// On Fire buttons handlers
	public void OnFirePressed(){
		gunmanController.OnFirePressed ();
	}

	public void OnFireReleased(){
		gunmanController.OnFireReleased ();
	}

	// Ads calls
	public void OnGameBreakCallback(){
		UILoading.Close ();
		ShowGameOverMenu ();
	}

	public void OnGameExitCallback(){
		SceneManager.LoadScene (0);
	}
}

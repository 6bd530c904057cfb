using UnityEngine;

/// <summary>
/// The player's vehicle: speed between minSpeed and maxSpeed, forward motion along +z, and
/// steering between the outer lanes.
/// </summary>
public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Range for steeringSensitivty; its default of 5 lies within it.
	/// </summary>
	public static float STEERING_SENS_MIN = 2f;
	public static float STEERING_SENS_MAX = 8f;

	public float currentSpeed;
	public float currentDistance;
	public bool isInTestMode;
	public bool autoThrottle;
	public bool tiltSteering;

	public float accelerationZ = 2f;
	/// <summary>
	/// Negative; GameController subtracts brake upgrades from it.
	/// </summary>
	public float brakeDeccelerationZ = -8f;
	public float minSpeed = 15f;
	public float maxSpeed = 30f;
	public float steeringSensitivty = 5f;

	protected SoundManager soundManager;
	protected GameController gameController;

	private bool isPaused;
	private Vector3 startPosition;

	/// <summary>
	/// Reset returns to the position held when Awake ran.
	/// </summary>
	void Awake() {
		startPosition = transform.position;
	}

	public void SetSoundManager(SoundManager soundManager) {
		this.soundManager = soundManager;
	}

	public void SetGameController(GameController gameController) {
		this.gameController = gameController;
	}

	/// <summary>
	/// Puts the tuned values in force; the speed starts at minSpeed.
	/// </summary>
	public void ReloadVehicleParams() {
		currentSpeed = minSpeed;
	}

	public Transform GetCameraTrack() {
		return transform.Find("camera_track");
	}

	public void Pause() {
		isPaused = true;
	}

	public void Resume() {
		isPaused = false;
	}

	public void Reset() {
		transform.position = startPosition;
		currentDistance = 0;
		currentSpeed = minSpeed;
	}

	void Update() {
		// While paused nothing moves, and the skipped time is not made up later.
		if (isPaused) return;

		float dt = Time.deltaTime;
		// Gas and brake together both apply: with 2 and −8 the speed falls by 6 per second.
		if (autoThrottle || gameController.gasPressed) {
			currentSpeed += accelerationZ * dt;
		}
		if (gameController.brakePressed) {
			currentSpeed += brakeDeccelerationZ * dt;
		}
		// Braking stops at minSpeed (15 by default), never at zero.
		currentSpeed = Mathf.Clamp(currentSpeed, minSpeed, maxSpeed);

		float steering;
		if (tiltSteering) {
			steering = Input.acceleration.x;
		} else {
			// Both arrows held cancel to 0.
			steering = (gameController.rightCrtlDown ? 1 : 0) - (gameController.leftCtrlDown ? 1 : 0);
		}

		float[] lanes = TrafficGenerator.lanePositions;
		Vector3 position = transform.position;
		// x stays between the first and last lane; full right at sensitivity 5 moves 5 units per
		// second.
		position.x = Mathf.Clamp(position.x + steering * steeringSensitivty * dt, lanes[0], lanes[lanes.Length - 1]);
		position.z += currentSpeed * dt;
		transform.position = position;

		currentDistance += currentSpeed * dt;
	}
}

using UnityEngine;

/// <summary>
/// The police bike: lights switch, and the crash that ends the ride.
/// </summary>
public class PlayerBikeController : PlayerController {
	public GameObject lights;
	private bool isDestroyed;

	public void ToogleLights() {
		lights.SetActive(!lights.activeSelf);
	}

	/// <summary>
	/// Stops and hides the bike, shows the explosion and tells GameController; runs only once.
	/// </summary>
	public void DestroyAndStop() {
		if (isDestroyed) return;
		isDestroyed = true;

		currentSpeed = 0;
		Pause();
		gameController.explosion.transform.position = transform.position;
		gameController.explosion.Emit(30);
		soundManager.CrashPlayer();
		gameObject.SetActive(false);
		gameController.OnPlayerDestroyed();
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.tag == "enemy" || collision.gameObject.tag == "criminal") {
			DestroyAndStop();
		}
	}
}

using UnityEngine;

/// <summary>
/// Plays the gun's fire sound in a loop while firing.
/// </summary>
public class WeaponSoundManager : MonoBehaviour {
	public AudioSource audioSource;

	public bool IsLooping() {
		return audioSource.isPlaying && audioSource.loop;
	}

	public void LoopFireSound(AudioClip clip) {
		audioSource.clip = clip;
		audioSource.loop = true;
		audioSource.Play();
	}

	public void StopFireSound() {
		audioSource.Stop();
	}
}

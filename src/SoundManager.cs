using UnityEngine;

/// <summary>
/// Both crash sounds play as one-shots on one AudioSource, so they can overlap.
/// </summary>
public class SoundManager : MonoBehaviour {
	public AudioSource audioSource;
	public AudioClip crashCriminal;
	public AudioClip crashPlayer;

	public void CrashCriminal() {
		audioSource.PlayOneShot(crashCriminal);
	}

	public void CrashPlayer() {
		audioSource.PlayOneShot(crashPlayer);
	}
}

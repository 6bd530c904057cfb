using UnityEngine;

public class SoundEffects : MonoBehaviour {
	public AudioSource audioSource;
	public AudioClip cashIn;

	/// <summary>
	/// PlayOneShot lets several clips overlap on the one AudioSource.
	/// </summary>
	public void Play(AudioClip clip) {
		audioSource.PlayOneShot(clip);
	}
}

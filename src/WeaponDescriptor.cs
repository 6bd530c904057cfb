using UnityEngine;

public class WeaponDescriptor : MonoBehaviour {
	/// <summary>
	/// The gun's fire sound.
	/// </summary>
	public AudioClip audioClip;
}

using UnityEngine;

/// <summary>
/// Scenes.Rotator sets id to the same string as the object's name and label text.
/// </summary>
public class UnlockableItem : MonoBehaviour {
	public string id;
}

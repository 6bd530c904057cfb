using UnityEngine;

/// <summary>
/// Road pieces lie one after another along z; a piece the player has left behind moves to the
/// front.
/// </summary>
public class TerrainController : MonoBehaviour {
	public PlayerController playerController;
	public Transform[] pieces;
	public float pieceLength = 50f;

	void Start() {
		Reset();
	}

	void Update() {
		if (playerController == null) return;

		float playerZ = playerController.transform.position.z;
		for (int i = 0; i < pieces.Length; i++) {
			if (pieces[i].position.z + pieceLength < playerZ) {
				pieces[i].position = pieces[i].position + new Vector3(0, 0, pieceLength * pieces.Length);
			}
		}
	}

	public void Reset() {
		for (int i = 0; i < pieces.Length; i++) {
			pieces[i].position = transform.position + new Vector3(0, 0, i * pieceLength);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

public class SpeedometerController : MonoBehaviour {
	public float speed;
	private Text text;

	void Awake() {
		text = GetComponent<Text>();
	}

	void Update() {
		// Halves round to the even number, so 2.5 shows 2.
		text.text = string.Empty + Mathf.RoundToInt(speed);
	}
}

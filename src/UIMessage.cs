using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD message that hides itself after showSeconds.
/// </summary>
public class UIMessage : MonoBehaviour {
	public Text label;
	public float showSeconds = 1.5f;

	private static UIMessage instance;
	private float countdown;

	void Awake() {
		instance = this;
	}

	public static void Show(string text) {
		instance.label.text = text;
		instance.label.gameObject.SetActive(true);
		instance.countdown = instance.showSeconds;
	}

	/// <summary>
	/// Show during the countdown restarts it; the label hides on the frame it reaches zero or
	/// below.
	/// </summary>
	void Update() {
		if (countdown > 0) {
			countdown -= Time.deltaTime;
			if (countdown <= 0) {
				label.gameObject.SetActive(false);
			}
		}
	}
}

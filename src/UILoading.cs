using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour {
	public GameObject panel;
	public Text label;

	/// <summary>
	/// The UILoading that woke last; Show and Close need one to have woken.
	/// </summary>
	private static UILoading instance;

	void Awake() {
		instance = this;
	}

	public static void Show(string text) {
		instance.label.text = text;
		instance.panel.SetActive(true);
	}

	public static void Close() {
		instance.panel.SetActive(false);
	}
}

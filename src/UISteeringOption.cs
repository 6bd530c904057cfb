using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The saved steering choice and the menu's handlers that change it.
/// </summary>
public class UISteeringOption : MonoBehaviour {
	public enum Option { ARROWS, TILTING };

	public static string PREFS_STEERING = "prefs_steering";

	public Text label;

	/// <summary>
	/// ARROWS when nothing is saved.
	/// </summary>
	public static Option Load() {
		return (Option)PrefsHelper.GetInt(PREFS_STEERING, (int)Option.ARROWS);
	}

	void Start() {
		label.text = Load().ToString();
	}

	public void OnArrowsClicked() {
		PrefsHelper.SetInt(PREFS_STEERING, (int)Option.ARROWS);
		label.text = Option.ARROWS.ToString();
	}

	public void OnTiltingClicked() {
		PrefsHelper.SetInt(PREFS_STEERING, (int)Option.TILTING);
		label.text = Option.TILTING.ToString();
	}
}

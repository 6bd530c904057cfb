using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause menu's sensitivity slider for arrow steering; the saved value is a share from 0 to 1.
/// </summary>
public class UIArrowsSettings : MonoBehaviour {
	public static string PREFS_SENSITIVITY = "prefs_arrows_sensitivity";

	public Slider slider;

	public static float GetCalculatedSensitivity(float min, float max) {
		return min + (max - min) * PlayerPrefs.GetFloat(PREFS_SENSITIVITY, 0.5f);
	}

	public void Refresh() {
		slider.value = PlayerPrefs.GetFloat(PREFS_SENSITIVITY, 0.5f);
	}

	/// <summary>
	/// Wired to the slider's change event in the scene.
	/// </summary>
	public void OnSliderChanged(float value) {
		PlayerPrefs.SetFloat(PREFS_SENSITIVITY, value);
	}
}

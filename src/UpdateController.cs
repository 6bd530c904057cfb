using UnityEngine;

/// <summary>
/// Shows the update notice when the web configuration names a newer version; the notice opens
/// this game's store page.
/// </summary>
public class UpdateController : MonoBehaviour {
	public static bool NEW_VERSION_AVAILABLE = false;

	public GameObject notice;

	void Start() {
		if (NEW_VERSION_AVAILABLE) {
			OnUpdateAvailable();
		}
	}

	public void OnUpdateAvailable() {
		notice.SetActive(true);
	}

	public void OnUpdateClicked() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + AppSettings.PACKAGE_ID);
	}
}

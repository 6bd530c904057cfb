/*
 * Builds an interstitial from a prefab under the first Canvas found and fills it with the
 * downloaded ad sprite. Clicking the image opens the store link and then closes. Closing destroys
 * the panel and resumes the paused break through NativeHandler.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterstitialAdController : MonoBehaviour {
	
	public GameObject interstitialAdPrefab;
	private GameObject interstitialPanel;
	private Image adImage;
	private Button close;

	public bool IsReady() {
		return InterstitialAd.IsReady();
	}

	public void Show() {
		GameObject parent = UnityEngine.Object.FindObjectOfType<Canvas>().gameObject;

		interstitialPanel = Instantiate(interstitialAdPrefab);
		interstitialPanel.transform.SetParent(parent.transform, false);

		// The prefab needs a child named Image with a child named Close, and each showing adds new
		// Button components to them.
		adImage = interstitialPanel.transform.Find("Image").GetComponent<Image>();
		Button btn = adImage.gameObject.AddComponent<Button>();
		btn.onClick.AddListener(delegate(){OnAdClicked();});

		close = adImage.transform.Find("Close").gameObject.AddComponent<Button>();
		close.onClick.AddListener(delegate(){OnCloseClicked();});

		adImage.sprite = InterstitialAd.CreateSprite();

		interstitialPanel.SetActive(true);
	}

	void OnAdClicked() {
		Log.i("opening: " + AdsUtils.CreateStoreUrl(InterstitialAd.URL, "interstitialAd"));
		Application.OpenURL(AdsUtils.CreateStoreUrl(InterstitialAd.URL, "interstitialAd"));
		OnCloseClicked();
	}

	private void OnCloseClicked() {
		// Both buttons end here, so closing always resumes the paused break.
		// The ad's texture is made anew for each showing, so it goes with the panel.
		GameObject.Destroy(adImage.sprite.texture);
		GameObject.Destroy(interstitialPanel);
		NativeHandler.SendCallback();
	}
}

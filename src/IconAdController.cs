/*
 * Turns the icon image into a button that opens the ad's store link. The image is shown only once
 * IconAd reports ready, either at Start or on a later OnIconAdReady call.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconAdController : MonoBehaviour {
	public Image iconImage;

	// Use this for initialization
	void Awake () {
		Button btn = iconImage.gameObject.AddComponent<Button>();
		btn.onClick.AddListener (delegate(){OnBannerClicked();});
	}

	void Start() {
		iconImage.gameObject.SetActive(false);
		if (!IconAd.IsReady())
			return;

		OnIconAdReady();
	}
	
	public void OnIconAdReady() {
		// Unity's overloaded null check skips the work if this controller was destroyed.
		if (this == null)
			return;

		iconImage.gameObject.SetActive(false);

		if (IconAd.IsReady()) {
			SetImage();
		}
	}

	public void SetImage() {
		Sprite sprite = IconAd.CreateSprite();
		iconImage.sprite = sprite;
		iconImage.gameObject.SetActive(true);
	}

	public void OnBannerClicked() {
		Application.OpenURL(AdsUtils.CreateStoreUrl(IconAd.URL, "iconAd"));
	}
}

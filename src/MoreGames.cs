using UnityEngine;
using UnityEngine.UI;

public class MoreGames : MonoBehaviour
{
    public string campaignSource;
	// Use this for initialization
	void Start ()
	{
        // The button hides itself when no interstitial URL is configured.
        if (WebConfigurator.Configuration().InterstitialAdUrl() == null)
        {
            gameObject.SetActive(false);
            return;
        }
        GetComponent<Button>().onClick.AddListener(() => OnClick());
	}

    public void OnClick()
    {
		Application.OpenURL(AdsUtils.CreateStoreUrl(WebConfigurator.Configuration().InterstitialAdUrl(), campaignSource));
    }
}

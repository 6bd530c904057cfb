using UnityEngine;
using UnityEngine.UI;

public class MoreGames : MonoBehaviour
{
    public string campaignSource;
	// Use this for initialization
	void Start ()
	{
        // The button hides itself when no more-apps URL is configured.
        if (WebConfigurator.Configuration().MoreAppsUrl() == null)
        {
            gameObject.SetActive(false);
            return;
        }
        GetComponent<Button>().onClick.AddListener(() => OnClick());
	}

    public void OnClick()
    {
		Application.OpenURL(AdsUtils.CreateStoreUrl(WebConfigurator.Configuration().MoreAppsUrl(), campaignSource));
    }
}

/*
 * Shows a reward button for a rewarded ad and adds money to the player's balance when the ad
 * completes. Readiness is a static flag, so it carries over to new instances and sets the button's
 * visibility in Start. Clicking clears the flag and hides the button until the next ready signal.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MainMenuController))]
public class RewardedAdController : MonoBehaviour {
	public Button rewardedAdButton;
	public int money;

	private static bool rewardedAdReady = false;
	
	// Use this for initialization
	void Start () {
		if (rewardedAdButton == null) {
			Log.w("rewarded button not set!");
			return;
		}
		rewardedAdButton.transform.GetComponentInChildren<Text>().text = "+$" + money;
		rewardedAdButton.onClick.AddListener(delegate(){OnRewardedAdClicked();});

		rewardedAdButton.gameObject.SetActive(rewardedAdReady);
	}
	
	public void OnRewardedAdClicked() {
		rewardedAdReady = false;
		
		NativeHandler.ShowRewardedAd();
		rewardedAdButton.gameObject.SetActive(rewardedAdReady);
	}
	
	public void OnRewardedAdReady() {
		rewardedAdReady = true;
		rewardedAdButton.gameObject.SetActive(rewardedAdReady);
	}
	
	public void OnRewardedAdCompleted() {
		rewardedAdReady = false;
		PrefsHelper.AddMoney(money);
		GetComponent<MainMenuController>().UpdateMoney();
		rewardedAdButton.gameObject.SetActive(rewardedAdReady);
	}
}

/*
 * Drives the main menu. It shows the saved money and best bust count, and after play is pressed,
 * it loads scene 1 when OnMenuExitCallback is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
	public static string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	public Text lblHighscore;
	public Text lblMoney;

    /// <summary>
    /// Best destroyed-criminal count saved by GameController, 0 when none is stored.
    /// </summary>
    public int GetMaxIntScore(){
		return PrefsHelper.GetInt (GameController.PREFS_DESTROYED_ENEMIES, 0);
	}

	// Use this for initialization
	void Start ()
	{
        lblMoney.text = "$" + PrefsHelper.GetMoney ();
		lblHighscore.text = "TOP: " + GetMaxIntScore () + " BUSTS";

	}

	public void UpdateMoney(){
		lblMoney.text = "$" + PrefsHelper.GetMoney ();
		 SoundEffects se = FindObjectOfType<SoundEffects> ();
		 se.Play (se.cashIn);
	}

	/// <summary>
	/// The game scene loads only when OnMenuExitCallback runs.
	/// </summary>
	public void OnPlayClicked(){
		NativeHandler.OnMenuExit ();
	}

	public void OnMenuExitCallback(){
		SceneManager.LoadScene (1);
	}
}

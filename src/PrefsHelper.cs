using UnityEngine;

public static class PrefsHelper {
	public static string PREFS_MONEY = "prefs_money";

	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetMoney() {
		return GetInt(PREFS_MONEY, 0);
	}

	/// <summary>
	/// A negative amount subtracts; nothing keeps the total at zero or above.
	/// </summary>
	public static void AddMoney(int amount) {
		SetInt(PREFS_MONEY, GetMoney() + amount);
	}
}

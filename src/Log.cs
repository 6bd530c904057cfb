/*
 * Prefixes messages with TAG. Info goes to the Unity console only when isDebug is set, while
 * warnings and errors always do.
 */
using UnityEngine;

public class Log {
	public static bool isDebug = false;
	public static string TAG = string.Empty;

	public static void i(string message) {
		if (isDebug) {
			Debug.Log (TAG + message);
		}
	}

	public static void e(string message) {
		Debug.LogError (TAG + message);
	}

	public static void w(string message) {
		Debug.LogWarning (TAG + message);
	}
}

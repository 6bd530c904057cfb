/*
 * Wraps a JSON array in an object with a single array field so JsonUtility can read and write it
 * as an object.
 */
using System;
using UnityEngine;

public class JsonHelper {
	[Serializable]
	private class Wrapper<T> {
		public T[] array;
	}
	
	public static T[] getJsonArray<T> (string json) {
		string newJson = "{ \"array\": " + json + "}";
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>> (newJson);
		return wrapper.array;
	}
	
	public static string arrayToJson<T>(T[] array) {
		Wrapper<T> wrapper = new Wrapper<T> ();
		wrapper.array = array;
		return JsonUtility.ToJson (wrapper);
	}
}

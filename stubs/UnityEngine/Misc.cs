// Plain stand-in for the Unity engine: UI, camera, light, sound, images, JSON and the web. It draws
// and plays nothing; it keeps the state that the scripts read back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine {
	public class Camera : Component {
	}

	public class Canvas : Component {
	}

	public class Light : Component {
		public float intensity = 1;
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The clip played last, by Play or PlayOneShot.
		/// </summary>
		public AudioClip lastPlayed { get; private set; }

		public void Play() {
			isPlaying = true;
			lastPlayed = clip;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) {
			lastPlayed = clip;
		}
	}

	public class Texture2D : Object {
		public byte[] bytes;

		/// <summary>
		/// width and height are ignored; Unity keeps them as the texture's size.
		/// </summary>
		public Texture2D(int width, int height) {
		}

		public bool LoadImage(byte[] data) {
			bytes = data;
			// Always true, and the bytes are kept undecoded; Unity returns false for data that is
			// not a PNG or JPG image.
			return true;
		}
	}

	public class Sprite : Object {
		public Texture2D texture;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture };
		}
	}

	public static class JsonUtility {
		public static T FromJson<T>(string json) {
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			JsonConvert.PopulateObject(json, objectToOverwrite);
		}

		public static string ToJson(object obj) {
			// Newtonsoft also writes public properties; Unity's JsonUtility writes only
			// serializable fields, so the text can differ.
			return JsonConvert.SerializeObject(obj);
		}
	}

	/// <summary>
	/// A real HTTP GET, done by the time the constructor returns.
	/// </summary>
	public class WWW {
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text, error;
		public byte[] bytes;

		public WWW(string url) {
			try {
				HttpResponseMessage response = client.GetAsync(url).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = (e.InnerException ?? e).Message;
			}
		}
	}
}

namespace UnityEngine.Events {
	public class UnityEvent {
		List<Action> listeners = new List<Action>();

		public void AddListener(Action call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (Action call in listeners.ToList()) call();
		}
	}

	public class UnityEvent<T0> {
		List<Action<T0>> listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call) {
			listeners.Add(call);
		}

		public void Invoke(T0 arg) {
			foreach (Action<T0> call in listeners.ToList()) call(arg);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = string.Empty;
	}

	public class Image : Component {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Component {
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Slider : Component {
		float current;
		public float minValue, maxValue = 1;
		public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

		/// <summary>
		/// Kept within minValue..maxValue; a change is told to the listeners.
		/// </summary>
		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}

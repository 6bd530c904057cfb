using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: does the engine's and the phone's part. It reads one command a line and
/// prints the screen after each.
/// </summary>
public static class Host {
	static WebConfigServer server;

	/// <summary>
	/// Starts the web configuration stand-in once, points the game at it and registers the scenes.
	/// </summary>
	public static void Start() {
		if (server == null) server = WebConfigServer.Start();
		WebConfigurator.WEB_CONFIGURATION_URL = server.ConfigUrl;
		WebConfiguration.ADS_IMAGES_URL = server.ImagesUrl;
		Scenes.Register();
	}

	public static void Main() {
		Log.isDebug = true;
		Start();
		Engine.LoadScene(0);
		Engine.Frame(1f / 60);
		Console.WriteLine(Screen());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Run(line);
			Console.WriteLine(Screen());
		}
	}

	/// <summary>
	/// wait S, click NAME, send NAME METHOD [ARG], key NAME, tilt X. All but wait are handled in a frame, and one more frame runs.
	/// </summary>
	public static void Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		float number = 0;
		bool isNumber = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (words[0] == "wait" && isNumber) {
			Engine.Run(number);
			return;
		}
		Action input = null;
		if (words[0] == "click" && target != null && target.GetComponent<Button>() != null) {
			input = target.GetComponent<Button>().onClick.Invoke;
		} else if (words[0] == "send" && target != null && words.Length > 2) {
			input = () => target.SendMessage(words[2], words.Length < 4 ? null : isNumber ? (object)number : words[3]);
		} else if (words[0] == "key" && words.Length > 1 && Enum.IsDefined(typeof(KeyCode), words[1])) {
			input = () => Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
		} else if (words[0] == "tilt" && isNumber) {
			input = () => Input.acceleration = new Vector3(number, 0, 0);
		} else {
			Console.WriteLine("commands: wait S | click NAME | send NAME METHOD [ARG] | key Escape | tilt X | quit");
			return;
		}
		Engine.Frame(1f / 60, input);
		// One more frame, so that a scene loaded at the end of the first shows after its Start.
		Engine.Frame(1f / 60);
	}

	/// <summary>
	/// Each active text and slider with its value, where the rider is, then the active buttons and the
	/// images that show a sprite.
	/// </summary>
	public static string Screen() {
		List<string> lines = new List<string> { "--- screen (scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + ")" };
		lines.AddRange(UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.name + ": " + t.text));
		lines.AddRange(UnityEngine.Object.FindObjectsOfType<Slider>().Select(s => s.name + ": " + Mathf.RoundToInt(s.value * 100) / 100f));
		PlayerController rider = UnityEngine.Object.FindObjectOfType<PlayerController>();
		if (rider != null) lines.Add("rider: x " + rider.transform.position.x.ToString("F1") + ", speed " + rider.currentSpeed.ToString("F1"));
		lines.Add("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name)));
		lines.Add("images: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null && i.GetComponent<Button>() == null).Select(i => i.name)));
		return string.Join("\n", lines);
	}
}

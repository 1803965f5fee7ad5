// The start: does the host's part (Unity is not rebuilt). It registers the assets and scenes,
// loads the first scene and runs frames, taking the player's input as typed lines.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Printed once at start; the unknown-command reply lists the same commands.
	/// </summary>
	const string Help = "commands: press <button> | tap <object> | type <field> <text> | slide <slider> <value> | key <KeyCode> | move <object|car> <x> <y> <z> | wait <seconds> | show | quit";

	public static void Main () {
		Game.Start ();
		Console.WriteLine (Help);
		Console.WriteLine (Game.Screen ());
		string line;
		// The loop ends on QuitRequested or end of input; blank lines are skipped, which Do relies
		// on since it reads words[0].
		while (!Application.QuitRequested && (line = Console.ReadLine ()) != null) {
			if (line.Trim ().Length == 0) continue;
			Console.WriteLine ("> " + line);
			var reply = Game.Do (line);
			if (reply != null) Console.WriteLine (reply);
		}
		Console.WriteLine ("bye");
	}
}

/// <summary>The host: starts the game and carries out the player's typed input.</summary>
public static class Game {
	public static void Start () {
		// The host is reset, assets then scenes are registered, scene 0 is loaded and stepped
		// once, then 2 seconds run before the first screen.
		Host.Reset ();
		Assets.Register ();
		Scenes.Register ();
		UnityEngine.SceneManagement.SceneManager.LoadScene (0);
		Host.Step ();
		Host.Run (2);
	}

	static Transform PlayerCar () {
		var gc = UnityEngine.Object.FindObjectOfType<GameController3> ();
		// Null where no GameController3 exists, as in the garage scene.
		return gc ? gc.GetPlayerCar () : null;
	}
	static GameObject Find (string name) {
		// The word car stands for the player's car; any other name goes to GameObject.Find.
		if (name != "car") return GameObject.Find (name);
		var car = PlayerCar ();
		return car ? car.gameObject : null;
	}
	/// <summary>
	/// Invariant culture, so 1.5 parses the same whatever the machine's locale.
	/// </summary>
	static float Number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	/// <summary>Carries out one typed line; returns what to show, or null.</summary>
	public static string Do (string line) {
		var words = line.Trim ().Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string command = words [0], name = words.Length > 1 ? words [1] : "";
		// The target is looked up before the switch, even for commands such as wait that do not
		// use it.
		var target = name.Length > 0 ? Find (name) : null;
		try {
			switch (command) {
			case "press":
				var button = target ? target.GetComponent<Button> () : null;
				if (!button) return "no button '" + name + "' on screen";
				button.Press ();
				break;
			case "tap":
				if (!target) return "no object '" + name + "'";
				Host.Tap (target);
				break;
			case "type":
				var field = target ? target.GetComponent<InputField> () : null;
				if (!field) return "no field '" + name + "' on screen";
				field.Type (string.Join (" ", words.Skip (2)));
				break;
			case "slide":
				var slider = target ? target.GetComponent<Slider> () : null;
				if (!slider) return "no slider '" + name + "' on screen";
				slider.value = Number (words [2]);
				break;
			case "key":
				KeyCode key;
				// Key names match case-insensitively; the key is held for exactly one step, then
				// released.
				if (!Enum.TryParse (name, true, out key)) return "no key '" + name + "'";
				Input.SetKey (key, true);
				Host.Step ();
				Input.SetKey (key, false);
				break;
			case "move":
				if (!target) return "no object '" + name + "'";
				target.transform.position = new Vector3 (Number (words [2]), Number (words [3]), Number (words [4]));
				break;
			case "wait":
				// wait returns the screen right after running, without the extra 0.2 seconds other
				// commands get.
				Host.Run (Number (name));
				return Screen ();
			case "show":
				return Screen ();
			case "quit":
				Application.Quit ();
				return null;
			default:
				return "unknown command. " + "press, tap, type, slide, key, move, wait, show, quit";
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			return "bad input: " + line;
		}
		// After every successful command, 0.2 seconds run so the game reacts before the screen is
		// read.
		Host.Run (0.2f);
		return Screen ();
	}

	/// <summary>What the screen shows: the scene, active texts, buttons and world objects, the last URL.</summary>
	public static string Screen () {
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;
		// Only enabled texts with content are listed, newlines flattened to spaces; buttons count
		// only when interactable, and collider names appear once each.
		var texts = UnityEngine.Object.FindObjectsOfType<Text> ().Where (t => t.enabled && t.text.Length > 0).Select (t => t.name + ": " + t.text.Replace ("\n", " "));
		var buttons = UnityEngine.Object.FindObjectsOfType<Button> ().Where (b => b.IsInteractable ()).Select (b => b.name);
		var world = UnityEngine.Object.FindObjectsOfType<Collider> ().Where (c => c.enabled).Select (c => c.name).Distinct ();
		var s = "[" + scene + "]\n  texts: " + string.Join (" | ", texts) + "\n  buttons: " + string.Join (", ", buttons);
		var car = PlayerCar ();
		// The car line reads the car's Gasoline, shown to one decimal, and is added only while a
		// player car exists.
		if (car) s += "\n  car at " + car.position + ", fuel " + car.GetComponent<Gasoline> ().gasoline.ToString ("0.0") + "; objects: " + string.Join (", ", world);
		if (Application.LastOpenedUrl != null) s += "\n  last opened URL: " + Application.LastOpenedUrl;
		return s;
	}
}

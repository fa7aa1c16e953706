// The host's part, done here in Unity's place: starts the game on the placeholder scene, runs its
// frames and turns typed commands (see README.md) into button presses and touches, until the input
// ends or the game quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public const float frameTime = 1f / 30;

	static readonly Dictionary<string, string> toggleHandlers = new Dictionary<string, string> {
		{ "playMusic", "toggleMusic" }, { "playSounds", "toggleSound" }, { "cheatMode", "toggleCheats" }
	};

	static void Main() {
		GameManager game = Scene.build();
		Host.frame(frameTime);
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			try {
				run(game, line);
			} catch (Exception e) {
				Console.WriteLine("! " + e.Message);
			}
		}
	}

	public static void run(GameManager game, string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			case null:
				break;
			case "press":
				press(game, words[1], words.Skip(2).ToArray());
				break;
			case "toggle":
				Toggle toggle = GameObject.Find(words[1]).GetComponent<Toggle>();
				toggle.isOn = !toggle.isOn;
				press(game, toggleHandlers[words[1]], new string[0]);
				break;
			case "tap":
				Host.press(cell(game, words[1], words[2]), true);
				frames(1);
				break;
			case "drag":
				for (int k = 1; k + 1 < words.Length; k += 2) {
					Host.press(cell(game, words[k], words[k + 1]), false);
					frames(1);
				}
				break;
			case "key":
				Host.key(Enum.Parse<KeyCode>(words[1], true));
				frames(1);
				break;
			case "wait":
				frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / frameTime - 0.001));
				break;
			case "look":
				Console.Write(look(game));
				break;
			default:
				throw new ArgumentException("unknown command: " + words[0]);
		}
	}

	static void frames(int count) {
		for (int i = 0; i < count && !Host.quit; i++) {
			Host.frame(frameTime);
		}
	}

	/// <summary>
	/// What a UI button does: calls the public method of that name on the game's components, or on
	/// the game's component of the type before the dot, or on those of the scene object before it.
	/// </summary>
	static void press(GameManager game, string button, string[] args) {
		string[] parts = button.Split('.');
		IEnumerable<MonoBehaviour> components = game.gameObject.GetComponents<MonoBehaviour>();
		if (parts.Length > 1) {
			components = components.Where(c => c.GetType().Name == parts[0]).ToArray();
			if (!components.Any()) {
				components = GameObject.Find(parts[0]).GetComponents<MonoBehaviour>();
			}
		}
		foreach (MonoBehaviour component in components) {
			MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts.Last() && m.GetParameters().Length == args.Length);
			if (method != null) {
				object[] values = method.GetParameters().Select((p, i) => argument(p.ParameterType, args[i])).ToArray();
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, values, null);
				frames(1);
				return;
			}
		}
		throw new ArgumentException("no button " + button);
	}

	static object argument(Type type, string word) {
		if (type == typeof(GameObject)) {
			return GameObject.Find(word);
		}
		if (typeof(Component).IsAssignableFrom(type)) {
			return GameObject.Find(word).GetComponents<Component>().First(type.IsInstanceOfType);
		}
		return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The screen point over grid cell i, j: the camera looks down, so screen x and y are world x
	/// and z.
	/// </summary>
	static Vector3 cell(GameManager game, string i, string j) {
		return new Vector3(game.grid.startAtX + int.Parse(i) * game.grid.cell_width, game.grid.startAtY + int.Parse(j) * game.grid.cell_height, 0);
	}

	/// <summary>
	/// The game state, each active panel on the Canvas, an empty one too, with its texts, buttons and
	/// toggles, and the level's grid.
	/// </summary>
	public static string look(GameManager game) {
		StringBuilder screen = new StringBuilder("state: " + game.gameState + (game.eyeFound ? ", eye found" : "") + "\n");
		foreach (Transform top in GameObject.Find("Canvas").transform) {
			// The sound sources are no panels: nothing of them is on screen.
			if (top.gameObject.activeSelf && !top.GetComponent<AudioSource>()) {
				List<string> items = new List<string>();
				shown(top, "", items);
				screen.Append(top.name + ": " + string.Join(" | ", items) + "\n");
			}
		}
		GameObject[,] grid = game.grid.grid;
		if (grid == null || !grid[0, 0]) {
			return screen.ToString();
		}
		Transform smoke = game.transform.FindChild("goal");
		for (int j = grid.GetLength(1) - 1; j >= 0; j--) {
			screen.Append(j.ToString().PadLeft(3));
			for (int i = 0; i < grid.GetLength(0); i++) {
				Interactable thing = grid[i, j].GetComponent<Interactable>();
				string mark = game.clouds.grid[i, j].activeSelf ? "~~~~" : !thing ? "."
					: thing is Goal ? (smoke && smoke.GetComponent<ParticleSystem>().isPlaying ? "SMOKE" : "goal")
					: thing is Cave ? "C" + thing.health.ToString("0.#")
					: thing.alive ? "E" + thing.health.ToString("0.#") : "ruin";
				screen.Append(mark.PadLeft(7));
			}
			screen.Append("\n");
		}
		screen.Append("   ");
		for (int i = 0; i < grid.GetLength(0); i++) {
			screen.Append(i.ToString().PadLeft(7));
		}
		return screen.Append("\n").ToString();
	}

	static void shown(Transform parent, string path, List<string> items) {
		foreach (Transform child in parent) {
			if (!child.gameObject.activeSelf) {
				continue;
			}
			string name = path + child.name;
			Text text = child.GetComponent<Text>();
			Button button = child.GetComponent<Button>();
			Toggle toggle = child.GetComponent<Toggle>();
			if (text && !string.IsNullOrEmpty(text.text)) {
				items.Add(name + ": " + text.text.Replace("\n", " / "));
			}
			if (button) {
				items.Add("[" + name + "]" + (button.interactable ? "" : " (disabled)"));
			}
			if (toggle) {
				items.Add(name + ": " + (toggle.isOn ? "on" : "off"));
			}
			shown(child, name + "/", items);
		}
	}
}

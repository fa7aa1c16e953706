// Builds the placeholder scene that Unity would load from the game's scene file, which is not
// written here: the game's components on one root object, the UI on a Canvas, the prefabs under an
// inactive holder, and a blank object for every inspector reference. The tests use it too.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {

	public static GameManager build() {
		Host.layers[0] = "Default";
		Host.layers[8] = "cloud";
		Host.layers[9] = "ground";
		Host.layers[10] = "building";
		Host.layers[11] = "goal";
		Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);

		// Built inactive so that Awake runs in this order once it is activated.
		GameObject root = new GameObject("GameManager");
		root.SetActive(false);
		foreach (Type type in new[] { typeof(GameManager), typeof(TileManager), typeof(GridBuilder), typeof(CloudBuilder),
			typeof(ParticleManager), typeof(GuiManager), typeof(DragonManager), typeof(TouchManager), typeof(DragonAutomater),
			typeof(AudioManager), typeof(AnalyticsManager), typeof(TutorialManager), typeof(AchievementManager), typeof(MissionManager) }) {
			root.AddComponent(type);
		}

		GridBuilder grid = root.GetComponent<GridBuilder>();
		grid.gridRoot = new GameObject("gridRoot").transform;
		grid.cell_width = 50;
		grid.cell_height = 56;
		grid.cell_scale_w = 50;
		grid.cell_scale_h = 56;
		grid.prefabs.Add(prefab("tile", "ground", prefabs));

		TileManager tile = root.GetComponent<TileManager>();
		tile.buildings.Add(enemy<Attackable>("building", prefabs));
		tile.caves.Add(enemy<Cave>("cave", prefabs));
		tile.goal = prefab("goal", "goal", prefabs);
		tile.goal.AddComponent<Goal>();

		CloudBuilder clouds = root.GetComponent<CloudBuilder>();
		clouds.cloudRoot = new GameObject("cloudRoot").transform;
		clouds.height = 10;
		clouds.cloud = prefab("cloud", "cloud", prefabs);
		clouds.cloud.AddComponent<Cloud>();

		ParticleManager parts = root.GetComponent<ParticleManager>();
		fill(prefabs, parts, null);
		parts.burning = new[] { child("burning", prefabs).gameObject.AddComponent<ParticleSystem>() };

		GameObject toast = prefab("damageToast", "Default", prefabs);
		fill(toast.transform, toast.AddComponent<DamageToast>(), null);
		root.GetComponent<GuiManager>().damageToast = toast;

		// The layouts that the code reads: the tutorial's borders, its overlay (enableTouch hides
		// tutText's parent) and the lair's two tabs (lairSelectTab reads the other tab through them).
		TutorialManager tutorial = root.GetComponent<TutorialManager>();
		tutorial.borders = new GameObject[10];
		for (int i = 0; i < 10; i++) {
			tutorial.borders[i] = child("border" + i, canvas).gameObject;
		}
		tutorial.tutImg = child("tutImg", canvas).gameObject.AddComponent<Image>();
		tutorial.tutTextBg = child("tutTextBg", tutorial.tutImg.transform).gameObject.AddComponent<Image>();
		tutorial.tutText = child("tutText", tutorial.tutTextBg.transform).gameObject.AddComponent<Text>();

		foreach (MonoBehaviour component in root.GetComponents<MonoBehaviour>()) {
			fill(canvas, component, null);
		}
		// Objects sit in the panel that shows them, as in a scene.
		GuiManager gui = root.GetComponent<GuiManager>();
		MissionManager missions = root.GetComponent<MissionManager>();
		place(gui.mission.panel, missions.first, missions.second, missions.third);
		place(gui.gameplay.panel, gui.main, gui.first, gui.second);
		place(gui.lair.firstUpgrades, gui.lair.firstOne, gui.lair.firstTwo, gui.lair.firstThree, gui.lair.firstFour);
		place(gui.lair.firstUnlock, gui.lair.firstUnlockButton);
		Transform tabs = child("tabs", gui.lair.panel.transform);
		foreach (string tab in new[] { "mainTab", "firstTab" }) {
			Transform holder = child(tab + "Holder", tabs);
			child(tab + "Page", holder);
			child(tab, holder);
		}

		root.SetActive(true);
		return root.GetComponent<GameManager>();
	}

	static GameObject prefab(string name, string layer, Transform holder) {
		GameObject o = new GameObject(name);
		o.layer = LayerMask.NameToLayer(layer);
		o.transform.SetParent(holder, false);
		return o;
	}

	/// <summary>
	/// With the health bar that setHealthBar reads: canvas, healthborder and back, healthbar.
	/// </summary>
	static GameObject enemy<T>(string name, Transform holder) where T : Interactable {
		GameObject o = prefab(name, "building", holder);
		Transform bar = child("canvas", o.transform);
		child("healthborder", bar);
		o.AddComponent<T>().healthbar = child("healthbar", child("back", bar)).gameObject;
		return o;
	}

	static void place(GameObject panel, params Component[] objects) {
		foreach (Component o in objects) {
			o.transform.SetParent(panel.transform, false);
		}
	}

	static Transform child(string name, Transform parent) {
		Transform t = new GameObject(name, typeof(RectTransform)).transform;
		t.SetParent(parent, false);
		return t;
	}

	/// <summary>
	/// Gives every unset public reference of target a blank object named after its field, under
	/// parent. A group of fields is laid under its panel, which is named after the group and hidden
	/// until the game shows it.
	/// </summary>
	static void fill(Transform parent, object target, string group) {
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = f.FieldType;
			object value = f.GetValue(target);
			if (f.IsDefined(typeof(HideInInspector)) || type.IsArray) {
				continue;
			}
			if (value == null && typeof(AudioClip).IsAssignableFrom(type)) {
				f.SetValue(target, new AudioClip { name = f.Name });
			} else if (value == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) {
				Transform made = child(f.Name == "panel" ? group : f.Name, parent);
				object component = type == typeof(GameObject) ? made.gameObject
					: typeof(Transform).IsAssignableFrom(type) ? made : made.gameObject.AddComponent(type);
				f.SetValue(target, component);
				if (component is MonoBehaviour) {
					fill(made, component, f.Name);
				}
				if (f.Name == "panel") {
					parent = made;
					made.gameObject.SetActive(false);
				}
			} else if (value != null && type.IsNested && type.IsDefined(typeof(SerializableAttribute), false)) {
				fill(parent, value, f.Name);
			}
		}
	}
}

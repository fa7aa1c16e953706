// Stand-in for Unity's UI (namespace UnityEngine.UI): the components hold what the game sets on
// them; nothing is drawn.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Color color;
		public bool raycastTarget = true;
	}

	public class Button : Component {
		public bool interactable = true;
	}

	public class Toggle : Component {
		public bool isOn;
	}
}

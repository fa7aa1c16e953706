// Stand-in for Unity's engine (namespace UnityEngine), which is not on these machines: only the
// members that the game, the example and the tests call, behaving for them as Unity does. Nothing
// is drawn and no sound is played. The few host-facing members that Unity has no equivalent for
// (name the layers, set the next frame's input, run one frame, reset everything) are all in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// What the host program does in Unity's place.
	/// </summary>
	public static class Host {
		public static readonly string[] layers = new string[32];
		public static bool quit;

		internal static double now;
		internal static int frameCount;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> toDestroy = new List<Object>();

		/// <summary>
		/// Fire1 is held over the screen point at for the next frame, and pressed on it when down.
		/// </summary>
		public static void press(Vector3 at, bool down) {
			Input.mousePosition = at;
			Input.held = true;
			Input.down = down;
		}

		public static void key(KeyCode key) {
			Input.key = key;
		}

		public static void frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			now += deltaTime;
			frameCount++;
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && !b.started) {
					b.started = true;
					b.call("Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && b.started) {
					b.call("Update");
				}
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				// A coroutine is dropped here only when its owner is destroyed; Unity also stops
				// coroutines when the owner's GameObject is deactivated.
				if (c.owner.isDestroyed) {
					coroutines.Remove(c);
				} else if (frameCount > c.frame && now + 1e-5 >= c.resumeAt && !c.next()) {
					coroutines.Remove(c);
				}
			}
			foreach (Object o in toDestroy.ToArray()) {
				o.destroy();
			}
			toDestroy.Clear();
			Input.held = Input.down = false;
			Input.key = null;
		}

		public static void reset() {
			foreach (GameObject o in objects.ToArray()) {
				o.destroy();
			}
			coroutines.Clear();
			toDestroy.Clear();
			Array.Clear(layers);
			now = 0;
			quit = false;
			Input.held = Input.down = false;
			Input.key = null;
			PlayerPrefs.values = null;
		}
	}

	public class Object {
		string objectName;
		internal bool isDestroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.isDestroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return (!a && !b) || ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : base.Equals(other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Copies the whole hierarchy of original to the scene's root; the copy's references into
		/// the original point to its own parts.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = holder(original);
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = source.copy(copies);
			copy.name = source.name + "(Clone)";
			foreach (Object part in copies.Values) {
				if (part is Component c && !(c is Transform)) {
					foreach (FieldInfo f in Component.fields(c.GetType())) {
						if (f.GetValue(c) is Object target && copies.TryGetValue(target, out Object own)) {
							f.SetValue(c, own);
						}
					}
				}
			}
			copy.wake();
			return (T)copies[original];
		}

		/// <summary>
		/// The rotation is dropped, where Unity applies it to the copy; the position goes on the
		/// root copy as local position, which equals its world position since the copy has no
		/// parent.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			holder(copy).transform.localPosition = position;
			return copy;
		}

		static GameObject holder(Object obj) {
			return obj as GameObject ?? ((Component)obj).gameObject;
		}

		/// <summary>
		/// Done at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Host.toDestroy.Add(obj);
		}

		internal virtual void destroy() {
			isDestroyed = true;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public int layer;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			activeSelf = true;
			Host.objects.Add(this);
			transform = (Transform)attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) {
				AddComponent(type);
			}
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; private set; }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name) {
			return Host.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		/// <summary>
		/// Only Awake is sent when the object becomes active; Unity also sends OnEnable and
		/// OnDisable, which this stub never calls.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
			wake();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// The new component's fields are what Unity's serializer gives; it wakes at once when the
		/// object is active in the hierarchy.
		/// </summary>
		public Component AddComponent(Type type) {
			Component c = attach(type);
			serialize(c);
			wake();
			return c;
		}

		public T GetComponent<T>() {
			return GetComponents<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() {
			if (isDestroyed) {
				throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			}
			return components.OfType<T>().ToArray();
		}

		Component attach(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) {
				Host.behaviours.Add(b);
			}
			return c;
		}

		static void serialize(object target) {
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				Type t = f.FieldType;
				if (f.GetValue(target) != null) {
					continue;
				}
				if (t.IsSZArray) {
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				} else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					f.SetValue(target, Activator.CreateInstance(t));
				} else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) {
					object value = Activator.CreateInstance(t);
					serialize(value);
					f.SetValue(target, value);
				}
			}
		}

		internal void wake() {
			if (!activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				if (!b.awoken) {
					b.awoken = true;
					b.call("Awake");
				}
			}
			foreach (Transform child in transform) {
				child.gameObject.wake();
			}
		}

		internal GameObject copy(Dictionary<Object, Object> copies) {
			GameObject o = new GameObject(name, transform.GetType());
			o.layer = layer;
			o.activeSelf = activeSelf;
			o.transform.localPosition = transform.localPosition;
			o.transform.localScale = transform.localScale;
			if (transform is RectTransform rect) {
				((RectTransform)o.transform).sizeDelta = rect.sizeDelta;
			}
			copies[this] = o;
			copies[transform] = o.transform;
			foreach (Component c in components.Where(c => !(c is Transform))) {
				Component own = o.attach(c.GetType());
				foreach (FieldInfo f in Component.fields(c.GetType())) {
					f.SetValue(own, f.GetValue(c));
				}
				copies[c] = own;
			}
			foreach (Transform child in transform) {
				child.gameObject.copy(copies).transform.attach(o.transform);
			}
			return o;
		}

		internal override void destroy() {
			transform.parent?.children.Remove(transform);
			destroyTree();
		}

		void destroyTree() {
			isDestroyed = true;
			Host.objects.Remove(this);
			foreach (Component c in components) {
				c.isDestroyed = true;
				if (c is MonoBehaviour b) {
					Host.behaviours.Remove(b);
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.destroyTree();
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// The fields that a copy takes over: those of the component's own classes.
		/// </summary>
		internal static IEnumerable<FieldInfo> fields(Type type) {
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					yield return f;
				}
			}
		}

		internal override void destroy() {
			isDestroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class MonoBehaviour : Component {
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, started;

		internal bool live {
			get { return awoken && !isDestroyed && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// Runs to the first yield at once; null resumes next frame, WaitForSeconds once that much
		/// frame time has passed.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			// Nothing is returned, unlike Unity, which returns a Coroutine that StopCoroutine can
			// take; there is no StopCoroutine here.
			Coroutine c = new Coroutine { owner = this, routine = routine };
			if (c.next()) {
				Host.coroutines.Add(c);
			}
		}

		/// <summary>
		/// Calls the message by name, private ones included, on the class or its nearest base class
		/// that declares one. An exception is logged, as Unity does, and the game goes on.
		/// </summary>
		internal void call(string message) {
			Type type = GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				messages[(type, message)] = method;
			}
			try {
				method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			} catch (Exception e) {
				Debug.Log(e);
			}
		}
	}

	internal class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal double resumeAt;

		/// <summary>
		/// Runs to the next yield; false once the routine has ended.
		/// </summary>
		internal bool next() {
			try {
				if (!routine.MoveNext()) {
					return false;
				}
			} catch (Exception e) {
				Debug.Log(e);
				return false;
			}
			frame = Host.frameCount;
			resumeAt = Host.now + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
			return true;
		}
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Vector3 position {
			// The world position is the sum of local positions up the chain, ignoring parent scale
			// and rotation, which Unity applies; there is also no setter here.
			get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
		}

		public Vector3 lossyScale {
			get {
				Vector3 p = parentTransform is null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// With worldPositionStays only the position is kept; Unity also keeps the world rotation
		/// and scale.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 world = position;
			attach(parent);
			if (worldPositionStays) {
				localPosition = parent is null ? world : world - parent.position;
			}
			gameObject.wake();
		}

		internal void attach(Transform parent) {
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		/// <summary>
		/// Only direct children are searched, by exact name; Unity's Find also takes a
		/// slash-separated path.
		/// </summary>
		public Transform FindChild(string name) {
			return children.FirstOrDefault(c => c.name == name);
		}

		/// <summary>
		/// On a root transform parentTransform is null, so this throws NullReferenceException,
		/// where Unity reorders the scene's root objects.
		/// </summary>
		public void SetAsLastSibling() {
			parentTransform.children.Remove(this);
			parentTransform.children.Add(this);
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>
		/// The rect starts at 0, 0 and takes its size from sizeDelta; in Unity the origin is minus
		/// pivot times size, and sizeDelta equals the size only when the anchors meet.
		/// </summary>
		public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	/// <summary>
	/// No sound device here: Play and Stop only mark the source, and PlayOneShot plays nothing.
	/// </summary>
	public class AudioSource : Component {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) {
		}
	}

	public class AudioClip : Object {
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) {
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Time {
		public static float time { get { return (float)Host.now; } }
		public static float deltaTime { get; internal set; }
	}

	public static class Random {
		/// <summary>
		/// max is excluded; min when both are equal, and a value between them when min > max.
		/// </summary>
		public static int Range(int min, int max) {
			return random.Next(Math.Min(min, max), Math.Max(min, max));
		}

		static readonly System.Random random = new System.Random();
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static bool held, down;
		internal static KeyCode? key;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Any button name but Fire1 gives false, where Unity throws ArgumentException for a name
		/// not set up in its Input Manager.
		/// </summary>
		public static bool GetButtonDown(string buttonName) {
			return buttonName == "Fire1" && down;
		}

		public static bool GetButton(string buttonName) {
			return buttonName == "Fire1" && held;
		}

		public static bool GetKeyDown(KeyCode key) {
			return Input.key == key;
		}
	}

	public static class Application {
		public static void Quit() {
			Host.quit = true;
		}
	}

	/// <summary>
	/// The camera looks straight down: screen x and y are world x and z.
	/// </summary>
	public class Camera {
		public static Camera main { get; } = new Camera();

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(new Vector3(position.x, 500, position.y), new Vector3(0, -1, 0));
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public static class Physics {
		/// <summary>
		/// Hits the highest active object on a layer in layerMask whose footprint (position +-
		/// lossyScale / 2 in x and z) holds the downward ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			// Any active object on a layer in the mask can be hit, since no Collider is needed
			// here; Unity hits only colliders.
			foreach (GameObject o in Host.objects) {
				Vector3 p = o.transform.position, s = o.transform.lossyScale;
				if (o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0
					&& Math.Abs(p.x - ray.origin.x) <= s.x / 2 && Math.Abs(p.z - ray.origin.z) <= s.z / 2
					&& ray.origin.y - p.y <= maxDistance && (hitInfo.transform is null || p.y > hitInfo.transform.position.y)) {
					hitInfo.transform = o.transform;
				}
			}
			return !(hitInfo.transform is null);
		}
	}

	public struct LayerMask {
		/// <summary>
		/// The index of the layer that the host names so, or -1.
		/// </summary>
		public static int NameToLayer(string layerName) {
			return Array.IndexOf(Host.layers, layerName);
		}
	}

	/// <summary>
	/// Kept in a text file, PlayerPrefs.txt in the working directory unless the environment
	/// variable PLAYERPREFS names another: read at first use, written on Save.
	/// </summary>
	public static class PlayerPrefs {
		internal static Dictionary<string, string> values;

		static string path {
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
		}

		static Dictionary<string, string> all {
			get {
				if (values == null) {
					values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			// A stored value that is not an integer, such as one set by SetFloat, makes int.Parse
			// throw FormatException; Unity returns the default when the key holds another type.
			return all.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0) {
			return all.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") {
			return all.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			all[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) {
			all[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value) {
			all[key] = value;
		}

		public static void DeleteAll() {
			all.Clear();
		}

		/// <summary>
		/// The file is written only when this is called; Unity also saves on quit, but
		/// Application.Quit here only sets Host.quit.
		/// </summary>
		public static void Save() {
			File.WriteAllLines(path, all.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	/// <summary>
	/// Rotation is accepted and ignored.
	/// </summary>
	public struct Quaternion {
		public static Quaternion Euler(Vector3 euler) {
			return new Quaternion();
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}

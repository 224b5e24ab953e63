// A stand-in for the Unity engine, which isn't rebuilt here: nothing is drawn or heard. It holds the
// members the game's scripts call, and Scene, which runs frames for the start as the engine would.
// Rotation is kept as Euler angles; Translate moves along world axes.
// A Collider is a box of `size` around its object's position; nothing moves by physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		/// <summary>
		/// Any index other than 0 or 1 gives z in this stub; Unity throws for indexes outside 0 to
		/// 2.
		/// </summary>
		public float this [int i] => i == 0 ? x : i == 1 ? y : z;
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static float Distance (Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler (float x, float y, float z) => new Quaternion { eulerAngles = new Vector3 (x, y, z) };
	}

	public struct Rect {
		/// <summary>
		/// The arguments are dropped here, while Unity's Rect keeps them.
		/// </summary>
		public Rect (float x, float y, float width, float height) {}
	}

	public class Object {
		public string name;

		// Destroyed at the end of the frame in which t seconds have passed.
		public static void Destroy (Object obj, float t = 0) {
			// Only a GameObject is ever removed here; Unity also destroys a component passed on
			// its own.
			if (obj is GameObject go)
				go.destroyAt = Math.Min (go.destroyAt, Time.time + t);
		}

		public static void DontDestroyOnLoad (Object target) {}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var from = (GameObject)original;
			var copy = new GameObject (from.name) { tag = from.tag };
			copy.components.Clear ();
			foreach (var c in from.components) {
				// Components are shallow copies and children are not copied, unlike Unity, which
				// clones the whole hierarchy.
				var k = (Component)c.MemberwiseClone ();
				k.gameObject = copy;
				copy.components.Add (k);
			}
			copy.transform = copy.GetComponent<Transform> ();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal float destroyAt = float.MaxValue;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Scene.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component, new () {
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		public void SetActive (bool value) { activeSelf = value; }

		public void SendMessage (string methodName, object value = null) {
			// A message no behaviour takes is silently ignored here; Unity by default logs an
			// error.
			Scene.Call (components.OfType<MonoBehaviour> ().ToList (), methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public AudioSource audio => GetComponent<AudioSource> ();
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation;

		public Vector3 position {
			// Only the parent's position is added; Unity also applies the parent's rotation and
			// scale.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void Translate (float x, float y, float z) { position += new Vector3 (x, y, z); }
		public void Rotate (float x, float y, float z) { rotation.eulerAngles += new Vector3 (x, y, z); }
	}

	public class Collider : Component {
		public Vector3 size = new Vector3 (1, 1, 1);

		internal bool Overlaps (Collider o) {
			Vector3 d = transform.position - o.transform.position;
			for (int i = 0; i < 3; i++)
				if (Math.Abs (d [i]) * 2 >= size [i] + o.size [i])
					return false;
			return true;
		}
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 force;
		public void AddForce (Vector3 f) { force += f; }
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying { get; internal set; }
		internal float time;
		public void Play () { isPlaying = true; time = 0; }
	}

	public class TextMesh : Component {
		public string text;
	}

	public class GUISkin : Object {}
	public class Texture2D : Object {}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {
		// The nearest collider whose box the ray enters ahead of its origin.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (var c in Scene.Live<Collider> ()) {
				float near = 0, far = float.MaxValue;
				Vector3 p = c.transform.position;
				for (int i = 0; i < 3; i++) {
					float lo = p [i] - c.size [i] / 2 - origin [i], hi = lo + c.size [i];
					if (direction [i] == 0) {
						if (lo > 0 || hi < 0)
							far = -1;
						continue;
					}
					float a = lo / direction [i], b = hi / direction [i];
					near = Math.Max (near, Math.Min (a, b));
					far = Math.Min (far, Math.Max (a, b));
				}
				if (near > 0 && near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Time {
		/// <summary>
		/// A fixed step, unlike Unity, where it is measured each frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
	}

	public enum KeyCode { W }

	// Set by the start.
	public static class Input {
		public static Vector3 acceleration;
		public static float horizontal;
		public static bool w;
		/// <summary>
		/// The set value is returned at once, without the smoothing Unity gives the keyboard axis.
		/// </summary>
		public static float GetAxis (string axisName) => axisName == "Horizontal" ? horizontal : 0;
		/// <summary>
		/// The key is ignored here; Unity reports the given key.
		/// </summary>
		public static bool GetKey (KeyCode key) => w;
	}

	public static class GUI {
		public static GUISkin skin;
		// The texts drawn in the current frame.
		public static List<string> labels = new List<string> ();
		public static void Box (Rect position, string text) {}
		public static void Label (Rect position, string text) { labels.Add (text); }
		public static void DrawTexture (Rect position, Texture2D image) {}
	}

	public enum EventType { Repaint }

	// Each OnGUI call is a repaint.
	public class Event {
		public static Event current = new Event ();
		public EventType type;
	}

	public static class Screen {
		/// <summary>
		/// Fixed sizes, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width = 800, height = 480;
	}

	public enum SystemLanguage { English, Russian }

	public static class Application {
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
	}

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine (message); }
	}

	// The host's part: the objects in play and the frame step.
	public static class Scene {
		public static List<GameObject> objects = new List<GameObject> ();
		static List<(Collider, Collider)> touching = new List<(Collider, Collider)> ();

		public static List<T> Live<T> () where T : Component => objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<T> ()).ToList ();

		// Calls the method, public or not, on each behaviour that has it.
		internal static void Call (List<MonoBehaviour> behaviours, string method, object value = null) {
			foreach (var b in behaviours) {
				var m = b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				m?.Invoke (b, m.GetParameters ().Length == 0 ? null : new[] { value });
			}
		}

		public static void Step () {
			var fresh = Live<MonoBehaviour> ().Where (b => !b.started).ToList ();
			fresh.ForEach (b => b.started = true);
			Call (fresh, "Start");
			Call (Live<MonoBehaviour> (), "Update");
			var colliders = Live<Collider> ();
			var now = new List<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders [i], b = colliders [j];
					if (a.gameObject == b.gameObject || !a.Overlaps (b))
						continue;
					now.Add ((a, b));
					if (!touching.Contains ((a, b))) {
						a.gameObject.SendMessage ("OnTriggerEnter", b);
						b.gameObject.SendMessage ("OnTriggerEnter", a);
					}
				}
			touching = now;
			GUI.labels.Clear ();
			Call (Live<MonoBehaviour> (), "OnGUI");
			foreach (var s in Live<AudioSource> ())
				if (s.isPlaying && (s.time += Time.deltaTime) >= (s.clip?.length ?? 0))
					s.isPlaying = false;
			Time.time += Time.deltaTime;
			objects.RemoveAll (o => o.destroyAt <= Time.time);
		}

		// Empties the scene, its clock and the input, for a fresh one.
		public static void Clear () {
			objects.Clear ();
			touching.Clear ();
			GUI.labels.Clear ();
			Time.time = 0;
			Input.acceleration = new Vector3 ();
			Input.horizontal = 0;
			Input.w = false;
		}
	}
}

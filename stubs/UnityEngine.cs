// Stand-in for the Unity engine: only the members that src/, the start and the tests call. Engine.Step
// runs one frame of the scene; no renderer, physics or device is rebuilt.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Clones the original's whole GameObject; fields that point at the original or its components
		/// point at the clone's counterparts. Returns the counterpart of the original.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject from = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = (GameObject)from.MemberwiseClone();
			copy.name += "(Clone)";
			copy.components = new List<Component>();
			var map = new Dictionary<object, object> { [from] = copy };
			foreach (Component c in from.components) {
				// Components are shallow copies: an array or list field stays shared with the
				// original unless it points at the original's object or components, whereas Unity
				// gives the clone its own copies of serialized arrays and lists.
				Component k = (Component)c.MemberwiseClone();
				k.startDone = false;
				map[c] = k;
				copy.components.Add(k);
			}
			foreach (Component k in copy.components)
				for (System.Type t = k.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(k) is object v && map.TryGetValue(v, out object m)) f.SetValue(k, m);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.objects.Add(copy);
			foreach (Component k in copy.components) Engine.call(k, "Awake");
			return (Object)map[original];
		}

		/// <summary>
		/// Every caller passes a GameObject; it leaves the scene at the end of the frame in which the delay
		/// (scaled time) is over.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) {
			// Casts to GameObject, so a component passed here throws InvalidCastException, where
			// Unity would destroy just that component.
			Engine.destroys.Add(((GameObject)obj, Engine.clock + t));
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public string tag;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		/// <summary>
		/// Only flips the flag: no OnEnable or OnDisable runs, unlike Unity's SetActive.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			// Awake runs at once even on an inactive object; Unity waits until the object is
			// activated.
			Engine.call(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// How the host delivers OnCollisionEnter, OnTriggerEnter and OnTriggerExit.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			// A component without the method is skipped silently, where Unity's default reports an
			// error when no component receives the message.
			foreach (Component c in components.ToList()) Engine.call(c, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool startDone;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
	}

	/// <summary>
	/// The host's side: the scene, the frame step and an empty start for each test.
	/// </summary>
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(GameObject obj, float due)> destroys = new List<(GameObject, float)>();
		internal static float clock;

		public static void Clear() {
			objects.Clear();
			destroys.Clear();
			clock = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Handheld.vibrations = 0;
			Input.acceleration = Vector3.zero;
		}

		public static void Step(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.realtimeSinceStartup += seconds;
			clock += Time.deltaTime;
			foreach (MonoBehaviour b in live(false)) {
				b.startDone = true;
				call(b, "Start");
			}
			foreach (MonoBehaviour b in live(true)) call(b, "Update");
			foreach (MonoBehaviour b in live(true)) call(b, "LateUpdate");
			foreach (var d in destroys.Where(d => d.due <= clock).ToList()) {
				destroys.Remove(d);
				objects.Remove(d.obj);
			}
		}

		static List<MonoBehaviour> live(bool started) => objects.Where(o => o.activeSelf)
			.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.startDone == started).ToList();

		internal static void call(Component c, string name, params object[] args) {
			c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// Only an exact zero gives zero; Unity also returns zero for magnitudes below 1e-5.
		/// </summary>
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.x * s, a.y * s, a.z * s);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
	}

	/// <summary>
	/// Kept as its three axes: LookRotation and rotation times vector are all the math that is called.
	/// </summary>
	public struct Quaternion {
		Vector3 right, up, forward;
		public static Quaternion identity => new Quaternion { right = Vector3.right, up = Vector3.up, forward = Vector3.forward };

		public static Quaternion LookRotation(Vector3 forward) {
			Vector3 f = forward.normalized, r = Vector3.Cross(Vector3.up, f).normalized;
			return new Quaternion { right = r, up = Vector3.Cross(f, r), forward = f };
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) => q.right * v.x + q.up * v.y + q.forward * v.z;
	}

	public static class Mathf {
		public static float Max(float a, float b) => System.Math.Max(a, b);
		public static float Min(float a, float b) => System.Math.Min(a, b);
		public static int Min(int a, int b) => System.Math.Min(a, b);
		public static float Clamp(float v, float min, float max) => System.Math.Clamp(v, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static int FloorToInt(float f) => (int)System.Math.Floor(f);
		public static float Abs(float f) => System.Math.Abs(f);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float value => (float)random.NextDouble();
	}

	public static class Time {
		public static float deltaTime, timeScale = 1, realtimeSinceStartup;
	}

	public static class Input {
		/// <summary>
		/// The device's tilt, set by the host.
		/// </summary>
		public static Vector3 acceleration;
	}

	/// <summary>
	/// Values live in a small file, so they survive a restart.
	/// </summary>
	public static class PlayerPrefs {
		public static string path = "playerprefs.txt";

		static Dictionary<string, float> read() => !File.Exists(path) ? new Dictionary<string, float>() : File.ReadAllLines(path)
			.Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));

		public static float GetFloat(string key, float defaultValue) => read().TryGetValue(key, out float v) ? v : defaultValue;

		public static void SetFloat(string key, float value) {
			Dictionary<string, float> all = read();
			all[key] = value;
			// Every SetFloat rewrites the file at once, where Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
		}
	}

	public static class Debug {
		public static void Log(object message) { System.Console.WriteLine(message); }
	}

	public static class Application {
		/// <summary>
		/// No renderer here: the file lists the names of the objects active at this moment.
		/// </summary>
		public static void CaptureScreenshot(string filename) {
			File.WriteAllLines(filename, Engine.objects.Where(o => o.activeSelf).Select(o => o.name));
			Debug.Log("screenshot " + filename);
		}
	}

	public static class Handheld {
		public static int vibrations;
		public static void Vibrate() { vibrations++; }
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public void Play() { Debug.Log("sound " + clip.name + " at " + transform.position); }
	}

	public class ParticleSystem : Component {
		public float duration;
	}

	public class Camera : Component {
		public float fieldOfView = 60;
	}

	public class Material : Object { }
	public class Collider : Component { }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Collision {
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}
}

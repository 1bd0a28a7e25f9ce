// Stand-in for the Unity engine (UnityEngine, .UI, .EventSystems, .Audio): what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<IEnumerator> routines = new List<IEnumerator>();

		public static void Clear() {
			objects.Clear();
			routines.Clear();
		}

		public static void Frame() {
			Time.time += Time.deltaTime;
			var due = routines.ToList();
			// Awake waits for the next frame with the object active, whereas Unity sends it as
			// soon as an active component is added; Start and the first Update follow in that same
			// frame.
			Call("Awake", 0);
			Call("Start", 1);
			Physics.Step();
			Call("Update", 2);
			Resume(due.Where(r => !(r.Current is WaitForEndOfFrame)));
			Resume(routines.Where(r => r.Current is WaitForEndOfFrame));
			foreach(GameObject g in objects.Where(g => g.destroyAt <= Time.time).ToList()) {
				objects.Remove(g);
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
		}

		static void Call(string message, int stage) {
			foreach(MonoBehaviour b in All<MonoBehaviour>().Where(b => b.stage == stage)) {
				b.stage = Math.Min(stage + 1, 2);
				Send(b, message);
			}
		}

		static void Resume(IEnumerable<IEnumerator> list) {
			foreach(var r in list.ToList())
				if(!r.MoveNext())
					routines.Remove(r);
		}

		internal static List<T> All<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

		internal static void Send(MonoBehaviour b, string message, params object[] args) {
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
		/// <summary>
		/// Only a GameObject can be destroyed here, since anything else fails the cast; Unity can
		/// also destroy a single component.
		/// </summary>
		public static void Destroy(Object obj, float t) => ((GameObject)obj).destroyAt = Time.time + t;

		/// <summary>
		/// The rotation argument is ignored, unlike Unity.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component {
			GameObject copy = new GameObject(original.gameObject.name);
			copy.transform.position = position;
			copy.transform.localScale = original.transform.localScale;
			foreach(Component c in original.gameObject.components)
				copy.Add((Component)c.MemberwiseClone());
			return copy.components[original.gameObject.components.IndexOf(original)] as T;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal float destroyAt = float.MaxValue;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		internal int stage;

		public void StartCoroutine(IEnumerator routine) {
			if(routine.MoveNext())
				Engine.routines.Add(routine);
		}
	}

	public class Transform : Component {
		public Vector3 position, localScale = new Vector3(1, 1, 1);
	}

	public class Rigidbody : Component {
		Vector3 v;
		internal bool resting;
		public bool isKinematic;
		public Vector3 centerOfMass, angularVelocity;
		public Vector3 velocity { get => v; set { v = value; resting = false; } }
		/// <summary>
		/// Torque is added straight to angularVelocity, with none of the mass, inertia or time step
		/// that Unity applies.
		/// </summary>
		public void AddTorque(float x, float y, float z) => angularVelocity += new Vector3(x, y, z);
	}

	public class BoxCollider : Component { }
	public class Collision { public Vector3 relativeVelocity; }
	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public Transform transform; }

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>
		/// Only the origin's x and y are tested against BoxColliders, and the smallest z wins;
		/// unlike Unity, the ray has no direction and other colliders are never hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			Vector3 o = ray.origin;
			hit = new RaycastHit { transform = Engine.All<BoxCollider>().Select(c => c.transform).Where(t => Mathf.Abs(o.x - t.position.x) <= t.localScale.x / 2
				&& Mathf.Abs(o.y - t.position.y) <= t.localScale.y / 2).OrderBy(t => t.position.z).FirstOrDefault() };
			return hit.transform != null;
		}

		internal static void Step() {
			foreach(Rigidbody body in Engine.All<Rigidbody>().Where(b => !b.isKinematic && !b.resting)) {
				Transform t = body.transform;
				Vector3 from = t.position, v = body.velocity = body.velocity + gravity * Time.deltaTime;
				t.position = from + v * Time.deltaTime;
				Transform floor = Engine.All<BoxCollider>().Select(c => c.transform).FirstOrDefault(f => f != t && v.y < 0 && from.y >= Top(f)
					&& t.position.y < Top(f) && Mathf.Abs(t.position.x - f.position.x) <= f.localScale.x / 2);
				if(floor) {
					t.position.y = Top(floor);
					body.velocity = new Vector3(0, 0, 0);
					body.resting = true;
					foreach(MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>())
						Engine.Send(b, "OnCollisionEnter", new Collision { relativeVelocity = v });
				}
			}
		}

		static float Top(Transform f) => f.position.y + f.localScale.y / 2;
	}

	public class Camera : Component {
		public static Camera main => Engine.All<Camera>().FirstOrDefault();
		/// <summary>
		/// Screen coordinates are added to the camera position as world units rather than projected
		/// through the camera as in Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector2 p) => new Ray { origin = transform.position + new Vector3(p.x, p.y, 0) };
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero => new Vector2(0, 0);
		public Vector2 normalized => (float)Math.Sqrt(x * x + y * y) is float m && m > 1e-5f ? new Vector2(x / m, y / m) : zero;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a) => a * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion { public static Quaternion identity; }

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame lasts exactly 1/60 s here, unlike Unity's measured frame time.
		/// </summary>
		public static float deltaTime => 1 / 60f;
	}

	public class Animator : Component {
		public string trigger;
		public void SetTrigger(string name) => trigger = name;
	}

	public class AudioSource : Component {
		public float pitch;
		public int plays;
		public void Play() => plays++;
	}

	public class Sprite : Object { }
	public class WaitForEndOfFrame { }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	public static class Application {
		public static string persistentDataPath = ".";
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class JsonUtility {
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

		public static T FromJson<T>(string json) {
			try {
				return JsonSerializer.Deserialize<T>(json, options);
			} catch(JsonException e) {
				throw new ArgumentException(e.Message);
			}
		}
	}

	public class AndroidJavaObject {
		string className;
		public AndroidJavaObject(string className, params object[] args) => this.className = className;
		public override string ToString() => className;
		public void Call(string method, params object[] args) => Console.WriteLine(className + "." + method + "(" + string.Join(", ", args) + ")");
		public T CallStatic<T>(string method, params object[] args) => Call<T>(method, args);

		/// <summary>
		/// No Java runs here: the call is printed, and the result is a string or object named after
		/// the class and method.
		/// </summary>
		public T Call<T>(string method, params object[] args) {
			Call(method, args);
			return GetStatic<T>(method);
		}

		public T GetStatic<T>(string field) {
			string name = className + "." + field;
			return (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; }

	public class Image : Component {
		public Sprite sprite;
		public Color color;
		public bool raycastTarget;
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 position, delta;
		public bool dragging;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}

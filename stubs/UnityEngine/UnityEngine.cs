// A plain stand-in for the Unity engine, not Unity's code: what src/ calls, and host-only members for example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() => GameObject.scene.Where(go => go.activeSelf).SelectMany(go => go.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new();
		internal List<Component> components = new();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		/// <summary>
		/// Only sets the flag: unlike Unity, no OnEnable or OnDisable is sent.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Any tag string is accepted here, and an undefined one gives null, where Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => scene.Find(go => go.activeSelf && go.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		public Vector3 forward => Forward(rotation.x * Mathf.Deg2Rad, rotation.y * Mathf.Deg2Rad);

		static Vector3 Forward(float x, float y) => new Vector3(MathF.Sin(y) * MathF.Cos(x), -MathF.Sin(x), MathF.Cos(y) * MathF.Cos(x));
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Host.Run(new Host.Routine(this, routine));

		public void StopAllCoroutines() => Host.routines.RemoveAll(r => r.owner == this);
	}

	public class WaitForSeconds(float seconds)
	{
		internal float seconds = seconds;
	}

	public struct Vector3(float x, float y, float z)
	{
		public float x = x, y = y, z = z;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	// Holds Euler angles in degrees, not a quaternion's components.
	public struct Quaternion
	{
		public float x, y, z;

		public static Quaternion Euler(float x, float y, float z) => new Quaternion { x = x, y = y, z = z };
		public static Quaternion Euler(Vector3 angles) => Euler(angles.x, angles.y, angles.z);
		public static Quaternion LookRotation(Vector3 d) => Euler(-MathF.Asin(d.normalized.y) / Mathf.Deg2Rad, MathF.Atan2(d.x, d.z) / Mathf.Deg2Rad, 0);
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Euler(Turn(a.x, b.x, t), Turn(a.y, b.y, t), Turn(a.z, b.z, t));
		static float Turn(float from, float to, float t) => from + (((to - from) % 360 + 540) % 360 - 180) * Mathf.Clamp(t, 0, 1);
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180;

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random
	{
		static System.Random random = new();

		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime, time;
	}

	public enum KeyCode { None, Escape, R }

	public static class Input
	{
		// host-only: this frame's input
		public static KeyCode key;
		public static float mouseX, mouseY;
		public static bool click;

		public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && k == key;
		public static float GetAxis(string axis) => axis == "Mouse X" ? mouseX : axis == "Mouse Y" ? mouseY : 0;
		public static bool GetMouseButtonDown(int button) => button == 0 && click;
	}

	public static class Application
	{
		public static bool quit; // host-only: tells the runner to end

		public static void Quit() => quit = true;
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class SpaceAttribute : Attribute
	{
	}

	public class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute(int minLines, int maxLines)
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		/// <summary>
		/// Does nothing in this stub, while Unity plays the clip once through the source.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class Animator : Component
	{
		Dictionary<string, bool> values = new();

		public void SetBool(string name, bool value) => values[name] = value;
		/// <summary>
		/// The trigger stays set here, where Unity clears it once a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) => values[name] = true;
		public bool GetBool(string name) => values.TryGetValue(name, out var value) && value;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		internal HashSet<Collider> contacts = new();

		public void AddForce(Vector3 force) => velocity += force * (0.02f / mass);
	}

	// An axis-aligned box of the given size around its object's position.
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		internal bool Overlaps(Vector3 at, Vector3 size)
		{
			var d = at - transform.position;
			var s = (size + this.size) * 0.5f;
			return MathF.Abs(d.x) < s.x && MathF.Abs(d.y) < s.y && MathF.Abs(d.z) < s.z;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public struct LayerMask
	{
		int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public enum QueryTriggerInteraction { Ignore }

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			hit = default;
			var boxes = Object.FindObjectsOfType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore)).ToArray();
			for (float t = 0; t <= maxDistance && hit.collider == null; t += 0.01f)
				hit.collider = boxes.FirstOrDefault(c => c.Overlaps(origin + direction * t, default));
			return hit.collider != null;
		}

		// Bodies fall and move, stopping where they would enter a solid box; new contacts send messages.
		internal static void Step(float dt)
		{
			var boxes = Object.FindObjectsOfType<Collider>();
			foreach (var body in Object.FindObjectsOfType<Rigidbody>())
			{
				var own = body.GetComponent<Collider>();
				body.velocity.y -= 9.81f * dt;
				var to = body.transform.position + body.velocity * dt;
				var touching = boxes.Where(c => c != own && c.Overlaps(to, own.size)).ToHashSet();
				if (touching.Any(c => !c.isTrigger))
					body.velocity = default;
				else
					body.transform.position = to;
				foreach (var c in touching.Except(body.contacts))
					foreach (var (one, other) in new[] { (c, own), (own, c) })
						foreach (var b in one.gameObject.components.OfType<MonoBehaviour>().ToArray())
							Host.Send(b, c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", c.isTrigger ? other : new Collision { collider = other });
				body.contacts = touching;
			}
		}
	}

	// Host-only: the player loop. A frame of 0.02 s: Start where due, physics, Update, due coroutines; input is cleared.
	public static class Host
	{
		internal record Routine(MonoBehaviour owner, IEnumerator steps)
		{
			public float wake;
		}

		internal static List<Routine> routines = new();

		internal static void Run(Routine r)
		{
			routines.Remove(r);
			if (r.steps.MoveNext())
			{
				// A yield of anything but WaitForSeconds wakes at the current time, so a routine
				// started during Update resumes in that same frame's coroutine pass, where Unity
				// waits for the next frame.
				r.wake = Time.time + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
				routines.Add(r);
			}
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			var method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(c, args);
		}

		public static void Frame()
		{
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
				if (!b.started)
				{
					b.started = true;
					// Only Start is sent; Awake and OnEnable, which Unity also calls, never are.
					Send(b, "Start");
				}
			if (Time.deltaTime > 0)
				Physics.Step(Time.deltaTime);
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
				if (b.started)
					Send(b, "Update");
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && Time.time >= r.wake - 0.001f)
					Run(r);
			(Input.key, Input.mouseX, Input.mouseY, Input.click) = (KeyCode.None, 0, 0, false);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public float fillAmount;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Component
	{
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();

		public bool IsPointerOverGameObject() => false; // the runner has no pointer over the UI
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static Dictionary<string, Action> scenes = new(); // host-only: the runner's layouts

		public static void LoadScene(string name)
		{
			// Unlike Unity, which finishes loading on a later frame and logs an error for an
			// unknown name, this clears the old objects and builds the new scene at once, and an
			// unregistered name throws.
			GameObject.scene.Clear();
			Host.routines.Clear();
			scenes[name]();
		}
	}
}

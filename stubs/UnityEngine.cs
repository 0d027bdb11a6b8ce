// Stand-in for the Unity engine: the members that the game's scripts and the host example use,
// behaving as the scripts expect of Unity. Scenes, frames, scaled time, coroutines, messages, tags
// and PlayerPrefs are real; there is no physics and nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		public string name, tag;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject FindGameObjectWithTag(string tag) =>
			Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

		public void SendMessage(string methodName) => Engine.Call(this, methodName);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
	}

	/// <summary>A child's position is kept relative to its parent's, so it moves with it.</summary>
	public class Transform : Component
	{
		public Transform parent;
		public Quaternion rotation;
		Vector3 local;

		public Vector3 position
		{
			get => parent == null ? local : parent.position + local;
			set => local = parent == null ? value : value - parent.position;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(string methodName) => Engine.Call(this, methodName);
	}

	public class Collider : Component { }

	/// <summary>With no physics, the wheel's pose is its own transform's.</summary>
	public class WheelCollider : Collider
	{
		public float steerAngle, motorTorque;

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation;
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
	}

	/// <summary>Only copied from one transform to another.</summary>
	public struct Quaternion { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		public static int loadedLevel => Engine.loaded;
		public static void LoadLevel(int index) => Engine.pending = index;
		public static void LoadLevel(string name) => LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
		public static void Quit() => Engine.quit = true;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float timeSinceLevelLoad => (float)(Engine.clock - Engine.levelStart);
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static float Floor(float f) => (float)Math.Floor(f);
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
	}

	/// <summary>Kept in a file beside the program, read at each start and written by Save.</summary>
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		static Dictionary<string, int> values;

		internal static void Load() => values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => values[key] = value;
		public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
	}

	/// <summary>
	/// Runs the frames. A load takes effect at the start of the next frame; then each script on an
	/// active object gets Start once, FixedUpdate (not while paused), Update, and the coroutines
	/// that are due resume. WaitForSeconds counts scaled time.
	/// </summary>
	static class Engine
	{
		class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; public double due; }

		internal static List<(string name, Action build)> scenes;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		internal static int loaded;
		static int frameCount;
		internal static int? pending;
		internal static double clock, levelStart;
		internal static bool quit;

		internal static void Reset(params (string, Action)[] buildOrder)
		{
			scenes = buildOrder.ToList();
			objects.Clear();
			routines.Clear();
			Input.axes.Clear();
			PlayerPrefs.Load();
			Time.timeScale = 1;
			quit = false;
			pending = 0;
		}

		internal static void Frame(double seconds)
		{
			if (pending is int next)
			{
				pending = null;
				objects.RemoveAll(o => !o.kept);
				routines.RemoveAll(r => !r.owner.gameObject.kept);
				loaded = next;
				levelStart = clock;
				Console.WriteLine($"scene {next} {scenes[next].name}");
				scenes[next].build();
			}
			frameCount++;
			foreach (var script in Scripts().Where(s => !s.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			if (Time.timeScale > 0)
				foreach (var script in Scripts()) Call(script, "FixedUpdate");
			foreach (var script in Scripts()) Call(script, "Update");
			foreach (var r in routines.ToArray())
				if (frameCount >= r.frame && clock >= r.due - 1e-6 && routines.Remove(r)) Step(r.owner, r.steps);
			clock += seconds * Time.timeScale;
		}

		static MonoBehaviour[] Scripts() =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

		internal static void Call(GameObject target, string method, params object[] args)
		{
			foreach (var script in target.components.OfType<MonoBehaviour>().ToArray()) Call(script, method, args);
		}

		internal static void Call(MonoBehaviour script, string method, params object[] args) =>
			Invoke(script, script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), args);

		/// <summary>A method that returns an IEnumerator runs as a coroutine, at once up to its first yield.</summary>
		internal static void Invoke(MonoBehaviour script, MethodInfo method, object[] args)
		{
			if (method?.Invoke(script, args) is IEnumerator steps) Step(script, steps);
		}

		static void Step(MonoBehaviour owner, IEnumerator steps)
		{
			if (steps.MoveNext())
				routines.Add(new Routine { owner = owner, steps = steps, frame = frameCount + 1, due = clock + ((steps.Current as WaitForSeconds)?.seconds ?? 0) });
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

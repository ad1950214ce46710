// Stand-in for Unity's player loop, written for HamsterX: the scene, prefabs, the frame, input, time and logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroying = new List<Object>();
		internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		internal static bool inFrame;

		// One frame of Time.fixedDeltaTime: Start, FixedUpdate and physics, Update, coroutines, destroys, scene load.
		public static void Frame() {
			inFrame = true;
			DestroyPending();
			Input.NextFrame();
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0) {
				foreach (MonoBehaviour b in fresh) {
					b.started = true;
					b.Send("Start");
				}
			}
			if (Time.timeScale > 0f) {
				Send("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Send("Update");
			RunCoroutines();
			Time.time += Time.deltaTime;
			Time.frameCount++;
			DestroyPending();
			inFrame = false;
			SceneManagement.SceneManager.LoadPending();
		}

		// The enabled behaviours of active objects, in the order they were added.
		internal static IEnumerable<MonoBehaviour> Behaviours() {
			return scene.ToList().Where(go => !go.destroyed && go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>().ToList())
				.Where(b => b.enabled && !b.destroyed);
		}

		static void Send(string message) {
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList())
				if (b.gameObject.activeInHierarchy && !b.destroyed) b.Send(message);
		}

		internal static void SendAll(GameObject go, string message, object arg) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (b.enabled) b.Send(message, arg);
		}

		static void RunCoroutines() {
			foreach (var routine in coroutines.ToList()) {
				if (routine.Key.destroyed || !routine.Key.gameObject.activeInHierarchy || !routine.Value.MoveNext())
					coroutines.Remove(routine);
			}
		}

		static void DestroyPending() {
			foreach (Object o in destroying.ToList()) {
				GameObject go = o as GameObject;
				if (go != null) {
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
					Clear(go);
				} else if (o is Component c) {
					c.gameObject.components.Remove(c);
				}
				o.destroyed = true;
			}
			destroying.Clear();
		}

		static void Clear(GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) Clear(child.gameObject);
			scene.Remove(go);
		}

		internal static void ClearScene() {
			foreach (GameObject go in scene.ToList()) Clear(go);
			destroying.Clear();
			coroutines.Clear();
			Physics2D.Reset();
		}

		// Copies a whole hierarchy into the scene, pointing inner references at the copy.
		internal static GameObject Copy(GameObject original) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (Object o in map.Values.Where(o => o is Component).ToList()) {
				for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Object value = f.GetValue(o) as Object;
						if ((object)value != null && map.ContainsKey(value)) f.SetValue(o, map[value]);
					}
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(original.name) { tag = original.tag };
			copy.SetActive(original.activeSelf);
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components) {
				Component clone = c.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in original.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float time;
		public static int frameCount;
		public const float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
	}

	public static class Input {
		static HashSet<string> held = new HashSet<string>(), next = new HashSet<string>(), before = new HashSet<string>();

		// The host sets which buttons are held from the next frame on: "Button 1", "Button 2", "Reset".
		public static void Hold(params string[] buttons) { next = new HashSet<string>(buttons); }

		internal static void NextFrame() {
			before = held;
			held = next;
		}

		/// <summary>
		/// An unknown button name gives false here, unlike Unity, which throws an ArgumentException
		/// for a button not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return held.Contains(name) && !before.Contains(name); }
	}

	public static class Resources {
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		// Keeps a template out of the scene, under the path that Resources.Load names.
		public static void Add(string path, GameObject template) {
			Remove(template);
			prefabs[path] = template;
		}

		static void Remove(GameObject go) {
			Engine.scene.Remove(go);
			foreach (Transform child in go.transform.children) Remove(child.gameObject);
		}

		public static Object Load(string path) {
			GameObject template;
			return prefabs.TryGetValue(path, out template) ? template : null;
		}
	}

	public static class Debug {
		/// <summary>
		/// Always false here, while Unity gives true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class Header : Attribute {
		public Header(string header) { }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The builders of the scenes, by build index; the host registers scene 0.
		public static readonly List<Action> scenes = new List<Action>();
		static int pending = -1;

		public static void LoadScene(int index) {
			pending = index;
			// Outside a frame the scene loads at once, and inside one at the end of that frame;
			// Unity loads it in the next frame.
			if (!Engine.inFrame) LoadPending();
		}

		internal static void LoadPending() {
			if (pending < 0) return;
			int index = pending;
			pending = -1;
			Engine.ClearScene();
			scenes[index]();
		}
	}
}

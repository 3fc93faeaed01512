// A plain stand-in for the game engine, not the engine: the host's frame, time, input and the
// application, with just the members that src/, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	// The host's side: it runs frames, empties the scene and registers the scene loader.
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static List<(MonoBehaviour owner, IEnumerator body, int frame, double wake)> routines = new List<(MonoBehaviour, IEnumerator, int, double)>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static int frame;
		internal static double time;
		internal static bool loadRequested;
		public static Action sceneLoader;

		public static void Step(float deltaTime) {
			Time.deltaTime = deltaTime;
			time += deltaTime;
			frame++;
			Input.NextFrame();
			CheckTriggers();
			foreach (MonoBehaviour s in Live<MonoBehaviour>())
				if (started.Add(s)) Call(s, "Start");
			foreach (MonoBehaviour s in Live<MonoBehaviour>())
				if (started.Contains(s)) Call(s, "Update");
			var due = routines.Where(r => r.frame < frame && r.wake <= time + 1e-9).ToList();
			routines.RemoveAll(due.Contains);
			foreach (var r in due)
				if (!r.owner.destroyed) Resume(r.owner, r.body);
			foreach (Object o in doomed) Remove(o);
			doomed.Clear();
			routines.RemoveAll(r => r.owner.destroyed);
			if (loadRequested) {
				loadRequested = false;
				Clear();
				sceneLoader?.Invoke();
			}
		}

		public static void Clear() {
			objects.Clear();
			doomed.Clear();
			started.Clear();
			routines.Clear();
			touching.Clear();
		}

		internal static List<T> Live<T>() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator body) {
			if (body.MoveNext())
				routines.Add((owner, body, frame, body.Current is WaitForSeconds w ? time + w.seconds : 0));
		}

		static void Call(MonoBehaviour s, string method, params object[] args) {
			MethodInfo m = s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(s, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// A pair of boxes on two objects, one of them a trigger, calls OnTriggerEnter on both the frame they begin to overlap.
		static void CheckTriggers() {
			List<BoxCollider> boxes = Live<BoxCollider>();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider a = boxes[i], b = boxes[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (MonoBehaviour s in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, "OnTriggerEnter", b);
					foreach (MonoBehaviour s in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, "OnTriggerEnter", a);
				}
			touching = now;
		}

		static void Remove(Object o) {
			o.destroyed = true;
			if (o is Component c) {
				c.gameObject.components.Remove(c);
				return;
			}
			var g = (GameObject)o;
			foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
			foreach (Component part in g.components) part.destroyed = true;
			g.transform.Attach(null);
			objects.Remove(g);
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time => (float)Engine.time;
	}

	// Each name (axis, button or KeyCode) holds a value that the host sets; held means non-zero.
	// A frame reads what was held when it began.
	public static class Input {
		public static Dictionary<string, float> held = new Dictionary<string, float>();
		static Dictionary<string, float> now = new Dictionary<string, float>(), before = now;

		internal static void NextFrame() {
			before = now;
			now = new Dictionary<string, float>(held);
		}

		public static float GetAxis(string axisName) {
			return now.TryGetValue(axisName, out float v) ? v : 0;
		}

		public static bool GetButton(string buttonName) {
			return GetAxis(buttonName) != 0;
		}

		public static bool GetButtonDown(string buttonName) {
			return GetButton(buttonName) && !(before.TryGetValue(buttonName, out float v) && v != 0);
		}

		public static bool GetKey(KeyCode key) {
			return GetButton(key.ToString());
		}

		public static bool GetKeyDown(KeyCode key) {
			return GetButtonDown(key.ToString());
		}
	}

	public enum KeyCode {
		None,
		Return,
		Escape,
		Space,
		R
	}

	public static class Application {
		public static bool quitRequested;

		public static void Quit() {
			quitRequested = true;
		}

		// At the end of the frame the scene is emptied and the host's loader builds it again.
		public static void LoadLevel(int index) {
			Engine.loadRequested = true;
		}
	}
}

// A plain stand-in for the game engine, not the engine: objects, components and transforms,
// with just the members that src/, the start and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// There is no == override here, so a destroyed object does not compare equal to null as it
	/// does in Unity.
	/// </summary>
	public class Object {
		public virtual string name { get; set; } = "";
		internal bool destroyed;

		// Copies the original's whole GameObject; references into the copied hierarchy point to the copy.
		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			foreach (Object o in map.Values.Where(v => v is Component && !(v is Transform)).ToList())
				for (System.Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(o, mapped);
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			return (T)map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
			var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				var clone = (Component)c.MemberwiseClone();
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children) {
				Transform t = Copy(child.gameObject, map).transform;
				t.Attach(copy.transform);
				t.localPosition = child.localPosition;
				t.localRotation = child.localRotation;
			}
			return copy;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			Engine.doomed.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return Engine.Live<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.Live<T>().ToArray();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		/// <summary>
		/// With no name the object is named "", while Unity names it "New Game Object".
		/// </summary>
		public GameObject(string name = "") {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only sets the flag; Unity would also call OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			// Awake is never called here, unlike Unity, which calls it as the component is added;
			// the engine calls Start on the next frame.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public int childCount => children.Count;

		public Transform GetChild(int index) {
			return children[index];
		}

		// Keeps the world position and rotation.
		public Transform parent {
			get => up;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
			}
		}

		internal void Attach(Transform value) {
			up?.children.Remove(this);
			up = value;
			value?.children.Add(this);
		}

		public Vector3 position {
			get => up?.TransformPoint(localPosition) ?? localPosition;
			set => localPosition = up?.InverseTransformPoint(value) ?? value;
		}

		public Quaternion rotation {
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return up?.TransformPoint(v) ?? v;
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(localRotation) * ((up?.InverseTransformPoint(p) ?? p) - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
	}

	public class MonoBehaviour : Component {
		// Runs at once up to the first yield.
		public void StartCoroutine(IEnumerator routine) {
			// Returns nothing, where Unity returns a Coroutine that StopCoroutine can take.
			Engine.Resume(this, routine);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}

// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Unlike Unity, whose RangeAttribute keeps min and max in public fields, the constructor here
	/// discards both arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	public class Object {
		static int nextId;
		internal bool destroyed;
		int id = ++nextId;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		internal Object Copy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !this; }
		public override int GetHashCode() { return id; }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = !a, bn = !b; return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float t) { if (o) EngineLoop.pendingDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		public static void DestroyImmediate(Object o) { EngineLoop.DestroyNow(o); }
		/// <summary>
		/// Unlike Unity, which keeps the object alive when a new scene loads, this has an empty
		/// body and no effect.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }
		public static Object Instantiate(Object original) { return EngineLoop.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Unlike Unity, the clone is placed at the given position and rotation only after
			// Clone has already run Awake and OnEnable. Those messages therefore see the source's
			// transform, whereas Unity applies the position before Awake.
			Object o = EngineLoop.Clone(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.objects)
				if (go.activeInHierarchy) {
					if (type.IsInstanceOfType(go)) found.Add(go);
					foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			Object[] a = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(a);
			return a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool self = true;
		string tagName = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineLoop.objects.Add(this);
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(bool bare) { transform = new Transform(); transform.gameObject = this; components.Add(transform); }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Unlike Unity, which rejects a tag that is not defined in the project, this setter
		/// accepts any string.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		/// <summary>
		/// Unlike Unity, which logs an error when asked to compare against an undefined tag, this
		/// returns a plain string comparison.
		/// </summary>
		public bool CompareTag(string t) { return tagName == t; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (value == self) return;
			bool was = activeInHierarchy;
			self = value;
			EngineLoop.Changed(this, was);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			EngineLoop.SetEmpty(c, 0);
			components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { T[] a = GetComponentsInChildren<T>(); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform) child.gameObject.Collect(found, includeInactive);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null && t.gameObject.activeInHierarchy) return c;
			}
			return default(T);
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			if (activeInHierarchy) foreach (Component c in components.ToArray()) if (!c.destroyed && EngineLoop.Find(c.GetType(), methodName) != null) { received = true; c.Call(methodName, value); }
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				foreach (GameObject go in EngineLoop.objects) if (go.activeInHierarchy && go.transform.parent == null) { Transform t = go.transform.Find(name.TrimStart('/')); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				return null;
			}
			return EngineLoop.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.objects.Where(go => go.activeInHierarchy && go.tagName == tag).ToArray(); }
		public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.objects.FirstOrDefault(go => go.activeInHierarchy && go.tagName == tag); }
	}

	public class Component : Object {
		internal bool awoken, live, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		internal virtual bool on { get { return true; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.camera; } }
		internal object Call(string method, object arg = null) { return EngineLoop.Call(this, method, arg); }
		internal void Wake() {
			if (destroyed) return;
			if (!awoken) { awoken = true; Call("Awake"); }
			if (on && !live && !destroyed && gameObject.activeInHierarchy) { live = true; Call("OnEnable"); }
		}
		internal void Sleep() {
			if (live) { live = false; Call("OnDisable"); }
			EngineLoop.routines.ForEach(r => { if (r.owner == this) r.done = true; });
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		internal override bool on { get { return isEnabled; } }
		public bool enabled {
			get { return isEnabled; }
			set {
				if (value == isEnabled) return;
				isEnabled = value;
				if (!awoken || !gameObject.activeInHierarchy) return;
				if (value) Wake();
				else if (live) { live = false; Call("OnDisable"); }
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) { return EngineLoop.Start(this, (IEnumerator)Call(methodName, value), methodName); }
		public void StopCoroutine(string methodName) { EngineLoop.routines.ForEach(r => { if (r.owner == this && r.name == methodName) r.done = true; }); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.routines.ForEach(r => { if (r.owner == this && r.root == routine) r.done = true; }); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { EngineLoop.routines.ForEach(r => { if (r.owner == this) r.done = true; }); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string name;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}
}

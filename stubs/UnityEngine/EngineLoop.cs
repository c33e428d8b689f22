// Stand-in for the Unity engine: the frame loop a host calls, lifecycle messages, coroutines, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class EngineLoop {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float fixedAccumulator;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Frame(float deltaTime, bool mouseDown, Vector3 mousePosition) {
			Input.SetMouse(mouseDown, mousePosition);
			Time.Advance(deltaTime);
			float frameDelta = Time.deltaTime;
			Starts();
			fixedAccumulator += Mathf.Min(frameDelta, Time.maximumDeltaTime);
			while (fixedAccumulator >= Time.fixedDeltaTime) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Starts();
			Broadcast("Update");
			RunRoutines();
			Starts();
			Broadcast("LateUpdate");
			foreach (var d in pendingDestroys.ToArray())
				if (d.Value <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
		}

		public static void Pause(bool paused) {
			Broadcast("OnApplicationPause", paused);
		}

		public static void Quit() {
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		static List<Component> Live() {
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects) if (go.activeInHierarchy) foreach (Component c in go.components) if (c.live) list.Add(c);
			return list;
		}

		static void Starts() {
			foreach (Component c in Live()) if (!c.started) {
				c.started = true;
				IEnumerator e = c.Call("Start") as IEnumerator;
				if (e != null) Start((MonoBehaviour)c, e, null);
			}
		}

		static void Broadcast(string message, object arg = null) {
			foreach (Component c in Live()) if (c.live && c.started && !c.destroyed) c.Call(message, arg);
		}

		internal static MethodInfo Find(Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m) && typeof(MonoBehaviour).IsAssignableFrom(type)) {
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			return m;
		}

		internal static object Call(Component c, string name, object arg) {
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return null;
			try {
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && arg == null && p[0].ParameterType.IsValueType) arg = Activator.CreateInstance(p[0].ParameterType);
				return m.Invoke(c, p.Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Changed(GameObject go, bool was) {
			bool now = go.activeInHierarchy;
			if (now == was) return;
			foreach (Component c in go.components.ToArray()) if (now) c.Wake(); else c.Sleep();
			foreach (Transform child in go.transform) if (!now || child.gameObject.activeSelf) Changed(child.gameObject, was);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, root = routine, name = name };
			co.stack.Push(routine);
			routines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co) {
			while (!co.done) {
				if (co.stack.Count == 0) { co.done = true; break; }
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
				if (!more) { co.stack.Pop(); continue; }
				if (e.Current is IEnumerator) { co.stack.Push((IEnumerator)e.Current); continue; }
				co.wait = e.Current;
				co.frame = Time.frameCount + 1;
				if (co.wait is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
				break;
			}
			if (!co.done) return;
			routines.Remove(co);
			foreach (Coroutine waiting in routines.ToArray()) if (waiting.wait == co && !waiting.done) Step(waiting);
		}

		static void RunRoutines() {
			foreach (Coroutine co in routines.ToArray()) {
				if (co.done || Time.frameCount < co.frame) continue;
				if (co.wait is WaitForSeconds && Time.time < co.until) continue;
				if (co.wait is Coroutine && !((Coroutine)co.wait).done) continue;
				Step(co);
			}
			routines.RemoveAll(co => co.done);
		}

		internal static void DestroyNow(Object o) {
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) c.Sleep();
				foreach (Component c in go.components.ToArray()) if (c.awoken) c.Call("OnDestroy");
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.Link(null);
				objects.Remove(go);
			}
			else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			else if (o is Component) {
				Component c = (Component)o;
				c.Sleep();
				if (c.awoken) c.Call("OnDestroy");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		internal static void SetEmpty(object target, int depth) {
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
					if (Serialized(f) && f.GetValue(target) == null) {
						Type ft = f.FieldType;
						if (ft == typeof(string)) f.SetValue(target, "");
						else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
						else if (depth < 7 && Custom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) {
							object v = Activator.CreateInstance(ft);
							SetEmpty(v, depth + 1);
							f.SetValue(target, v);
						}
					}
		}

		static bool Custom(Type t) { return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsGenericType; }

		static bool Serialized(FieldInfo f) {
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		internal static Object Clone(Object original) {
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			// Unlike Unity, an original that is neither a GameObject nor a Component is copied
			// memberwise here: the copy keeps the original's name and shares every object the
			// original references. Unity's Instantiate appends (Clone) to the name and copies the
			// serialized fields.
			if (source == null) return original.Copy();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Shell(source, map);
			root.name = source.name + "(Clone)";
			List<GameObject> made = new List<GameObject>();
			foreach (KeyValuePair<object, object> p in map.ToArray()) {
				Component from = p.Key as Component, to = p.Value as Component;
				if (from != null && !(from is Transform)) CopyFields(from, to, map);
				if (to != null && to.GetType() == typeof(Transform)) made.Add(to.gameObject);
			}
			foreach (GameObject go in made) objects.Add(go);
			if (root.activeInHierarchy) Changed(root, false);
			return (Object)map[original];
		}

		static GameObject Shell(GameObject source, Dictionary<object, object> map) {
			GameObject go = new GameObject(true) { name = source.name, tag = source.tag, layer = source.layer, self = source.self };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) {
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in source.transform) if (!child.gameObject.destroyed) Shell(child.gameObject, map).transform.Link(go.transform);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
					if (!f.IsStatic && (engine ? t != typeof(MonoBehaviour) : Serialized(f)))
						f.SetValue(to, Copy(f.GetValue(from), map, engine));
			}
		}

		static object Copy(object v, Dictionary<object, object> map, bool shallow) {
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map, shallow), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(Copy(item, map, shallow));
				return list;
			}
			if (shallow || !Custom(t)) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			object n = Activator.CreateInstance(t, true);
			map[v] = n;
			CopyFields(v, n, map);
			return n;
		}
	}
}

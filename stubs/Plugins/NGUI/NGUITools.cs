// Stands in for NGUI (Tasharen Entertainment): NGUITools, EventDelegate, UIGrid, UIRoot.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools {
	public static float soundVolume {
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	public static GameObject AddChild(GameObject parent) {
		return attach(parent, new GameObject());
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		return attach(parent, GameObject.Instantiate(prefab) as GameObject);
	}

	static GameObject attach(GameObject parent, GameObject go) {
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state) {
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; i++) {
			SetActive(t.GetChild(i).gameObject, true);
		}
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component {
		T c = go.GetComponent<T>();
		if (c == null) c = go.AddComponent<T>();
		return c;
	}
}

[System.Serializable]
public class EventDelegate {
	public delegate void Callback();

	[SerializeField] Callback mCallback;
	[SerializeField] MonoBehaviour mTarget;

	EventDelegate() {}

	public EventDelegate(Callback call) {
		mCallback = call;
		mTarget = call.Target as MonoBehaviour;
	}

	Callback callback {
		get {
			if (mTarget != null && (object)mTarget != mCallback.Target) mCallback = (Callback)mCallback.Method.CreateDelegate(typeof(Callback), mTarget);
			return mCallback;
		}
	}

	public void Execute() {
		if (callback != null) callback();
	}

	public static void Execute(List<EventDelegate> list) {
		for (int i = 0; i < list.Count; i++) {
			EventDelegate del = list[i];
			del.Execute();
			if (i < list.Count && list[i] != del) i--;
		}
	}

	public override bool Equals(object obj) {
		EventDelegate del = obj as EventDelegate;
		return del != null && Equals(del.callback, callback);
	}

	public override int GetHashCode() {
		return mCallback == null ? 0 : mCallback.Method.GetHashCode();
	}
}

public class UIGrid : MonoBehaviour {
	/// <summary>
	/// In this stub every child is listed in hierarchy order, while NGUI's UIGrid sorts children by
	/// its sorting setting and can skip inactive ones.
	/// </summary>
	public List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			list.Add(transform.GetChild(i));
		}
		return list;
	}

	public Transform GetChild(int index) {
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}
}

public class UIRoot : MonoBehaviour {
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 960;

	/// <summary>
	/// In this stub this always gives manualHeight, while NGUI's UIRoot derives it from its scaling
	/// style and the screen height.
	/// </summary>
	public int activeHeight {
		get { return manualHeight; }
	}

	void OnEnable() {
		list.Add(this);
		Update();
	}

	void OnDisable() {
		list.Remove(this);
	}

	void Update() {
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

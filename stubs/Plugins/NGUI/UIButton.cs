// Stands in for NGUI (Tasharen Entertainment): UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UICamera.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover;
	public Color pressed;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public State state { get; protected set; }

	Color mDefaultColor;
	bool mInitDone;

	public Color defaultColor {
		get { init(); return mDefaultColor; }
		set { init(); mDefaultColor = value; }
	}

	protected virtual void Awake() {
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	void init() {
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	/// <summary>
	/// instant is ignored here and the colour is set at once, whereas NGUI tweens to the new colour
	/// unless instant is true.
	/// </summary>
	public void UpdateColor(bool instant) {
		init();
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) w.color = state == State.Disabled ? disabledColor : state == State.Pressed ? pressed : state == State.Hover ? hover : mDefaultColor;
	}
}

public class UIButton : UIButtonColor {
	public static UIButton current;

	public string normalSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled {
		get {
			Collider c = GetComponent<Collider>();
			return enabled && (c == null || c.enabled);
		}
		set {
			if (isEnabled == value) return;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
			state = value ? State.Normal : State.Disabled;
			UpdateColor(false);
		}
	}

	void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : MonoBehaviour {
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;
	bool mStarted;

	public bool value {
		get { return mValue; }
		set {
			if (mValue == value) return;
			mValue = value;
			if (!mStarted) return;
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void Start() {
		mStarted = true;
	}

	void OnClick() {
		if (enabled) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour {
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (current != null) return;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UISlider : UIProgressBar {}

public class UICamera : MonoBehaviour {
	static GameObject mPressed;

	public static bool IsPressed(GameObject go) {
		return go != null && go == mPressed;
	}

	public static bool Tap(GameObject go) {
		UIButton b = go.GetComponent<UIButton>();
		Collider c = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || (b != null && !b.isEnabled) || (c != null && !c.enabled)) return false;
		mPressed = go;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		mPressed = null;
		return true;
	}
}

/*
 * Shows modal NGUI alert dialogs one at a time, each built in code or from a resource prefab, with
 * a title, a message and up to two buttons. Every request goes through a static queue of pending
 * opens. A request opens at once only when no dialog is current; otherwise it waits until tapped
 * closes the current dialog. A dialog can freeze the game by setting Time.timeScale to zero until
 * a button is tapped, and it passes the tapped button's index to its callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AlertBoxDialog : MonoBehaviour {
	public static string customResourceFile;
	public static float preferredZDepth;
	public static Action PlayTapSound;

	private static AlertBoxDialog current;
	private static Queue<Action> waiting = new Queue<Action>();

	private Action<int> callback;
	private bool pauseGame;
	private float savedTimeScale;

	public static bool AlertOnScreen { get { return current != null; } }

	public static void ShowAlertBox(string title, string message) {
		ShowAlertBox(null, title, message, "OK", string.Empty, false, null, 0f);
	}

	public static void ShowAlertBox(GameObject context, string title, string message) {
		ShowAlertBox(context, title, message, "OK", string.Empty, false, null, 0f);
	}

	public static void ShowAlertBox(string title, string message, string caption0, string caption1, Action<int> callback = null) {
		ShowAlertBox(null, title, message, caption0, caption1, false, callback, 0f);
	}

	public static void ShowAlertBox(GameObject context, string title, string message, string caption0, string caption1, bool pauseGame, Action<int> callback, float delay = 0f) {
		Action show = () => {
			waiting.Enqueue(() => open(context, title, message, new string[]{caption0, caption1}, pauseGame, callback));
			// Every request is queued before anything is dequeued, so the oldest waiting request
			// is the one that opens and requests keep their arrival order.
			if (current == null) waiting.Dequeue()();
		};
		if (delay > 0f) {
			PBInfo.CallAfterDelay(delay, show);
		} else {
			show();
		}
	}

	static void open(GameObject context, string title, string message, string[] captions, bool pauseGame, Action<int> callback) {
		// Without a context the dialog goes under the first registered UIRoot, so at least one
		// UIRoot must be enabled.
		GameObject parent = context != null ? context : UIRoot.list[0].gameObject;
		GameObject prefab = string.IsNullOrEmpty(customResourceFile) ? null : Resources.Load(customResourceFile) as GameObject;
		GameObject go = prefab != null ? NGUITools.AddChild(parent, prefab) : addChild(parent, "AlertBoxDialog");
		go.transform.localPosition = new Vector3(0f, 0f, preferredZDepth);
		NGUITools.AddMissingComponent<UIPanel>(go).depth = 1000;
		AlertBoxDialog dialog = go.AddComponent<AlertBoxDialog>();
		dialog.callback = callback;
		dialog.pauseGame = pauseGame;
		dialog.savedTimeScale = Time.timeScale;
		current = dialog;
		if (pauseGame) Time.timeScale = 0f;
		addLabel(go, "Title", title, 120f);
		addLabel(go, "Message", message, 0f);
		for (int i = 0; i < captions.Length; i++) {
			if (string.IsNullOrEmpty(captions[i])) continue;
			GameObject button = addChild(go, captions[i]);
			// Button i sits at x = i * 200 - 100, so caption 0 is at -100 and caption 1 at +100.
			// An empty caption is skipped rather than packed, so a lone caption0 stays at -100.
			button.transform.localPosition = new Vector3(i * 200f - 100f, -150f, 0f);
			button.AddComponent<BoxCollider>().size = new Vector3(180f, 60f, 1f);
			// The copy gives each click handler its own index instead of the shared loop variable.
			int index = i;
			button.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => dialog.tapped(index)));
			addLabel(button, "Label", captions[i], 0f);
		}
	}

	static GameObject addChild(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	static void addLabel(GameObject parent, string name, string text, float y) {
		GameObject go = addChild(parent, name);
		go.transform.localPosition = new Vector3(0f, y, 0f);
		go.AddComponent<UILabel>().text = text;
	}

	void tapped(int index) {
		// Ignores taps on a dialog that is no longer current, such as a second tap before Destroy
		// takes effect.
		if (current != this) return;
		if (PlayTapSound != null) PlayTapSound();
		if (pauseGame) Time.timeScale = savedTimeScale;
		// current is cleared before the callback runs, so a callback that shows another alert
		// opens it at once. The queue is read only if the callback opened none.
		current = null;
		Destroy(gameObject);
		if (callback != null) callback(index);
		if (current == null && waiting.Count > 0) waiting.Dequeue()();
	}
}

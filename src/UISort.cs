/*
 * Each LateUpdate sets the child renderers' sorting order to the widget's depth plus one.
 */
using UnityEngine;

public class UISort : MonoBehaviour {
	public UIWidget widgetInFrontOfMe;

	void LateUpdate() {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.sortingOrder = widgetInFrontOfMe.depth + 1;
		}
	}
}

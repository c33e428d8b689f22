/*
 * Scrolls its children upward in a loop at speed units per second. Start stacks them spacing apart
 * from y 0 downward, and a child passing spacing wraps to the bottom and is handed to
 * onSetNextObject with a running index.
 */
using UnityEngine;
using System;

public class PBAutoScroller : MonoBehaviour {
	public float speed = 30f;
	public float spacing = 40f;

	public Action<GameObject, int> onSetNextObject;

	private int nextIndex;

	void Start() {
		for (int i = 0; i < transform.childCount; i++) {
			setNextObject(transform.GetChild(i), -i * spacing);
		}
	}

	void Update() {
		float span = transform.childCount * spacing;
		foreach (Transform child in transform) {
			Vector3 p = child.localPosition;
			p.y += speed * Time.deltaTime;
			if (p.y > spacing) {
				// With 4 children 40 apart the span is 160, so a child reaching y 41 wraps to
				// -119.
				setNextObject(child, p.y - span);
			} else {
				child.localPosition = p;
			}
		}
	}

	void setNextObject(Transform child, float y) {
		Vector3 p = child.localPosition;
		p.y = y;
		child.localPosition = p;
		if (onSetNextObject != null) onSetNextObject(child.gameObject, nextIndex);
		nextIndex++;
	}
}

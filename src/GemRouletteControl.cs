/*
 * Steps a highlight round the prize labels, clicking and slowing, whenever startScroll is set,
 * then passes the label it stopped on to onScrollCompleted.
 */
using UnityEngine;
using System;
using System.Collections;

public class GemRouletteControl : MonoBehaviour {
	public static Action<Transform> onScrollCompleted;

	public bool startScroll;
	public int clickCount;
	public UILabel[] prizeLabels;
	public Transform highlight;

	private int index;

	void Update() {
		if (startScroll) {
			startScroll = false;
			StopAllCoroutines();
			StartCoroutine(scroll());
		}
	}

	IEnumerator scroll() {
		for (int i = 0; i < clickCount; i++) {
			index = (index + 1) % prizeLabels.Length;
			highlight.position = prizeLabels[index].transform.position;
			AudioManager.PlaySFX(SFX.CLICK, 1f);
			float t = (float)i / clickCount;
			// The delay grows with progress squared: with clickCount 20, step 0 waits 0.03 s and
			// step 19 about 0.30 s.
			yield return new WaitForSeconds(0.03f + 0.3f * t * t);
		}
		if (onScrollCompleted != null) onScrollCompleted(prizeLabels[index].transform);
	}
}

/*
 * Blinks the UIWidget on this object by toggling its enabled flag, onTime seconds on and offTime
 * seconds off. The blinking runs in a coroutine that Update starts whenever flashing is on and no
 * loop is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashWidget : MonoBehaviour {
    public float onTime;
    public float offTime;
    public bool flashEnabled;

    private bool flashRunning;
    private UIWidget widget;

    // Use this for initialization
    void Start () {
        if (onTime <= 0 && offTime <= 0)
            flashEnabled = false;
        widget = GetComponent<UIWidget>();
        if (widget == null) {
            gameObject.SetActive(false);
        }
        flashRunning = false;
	}

    void OnEnable() {
        // Disabling stops the coroutine before it can clear flashRunning, so enabling resets that
        // flag and turns flashing back on.
        flashEnabled = true;
        flashRunning = false;
        StopAllCoroutines();
    }

    void OnDisable() {
        StopAllCoroutines();
    }
	
	// Update is called once per frame
	void Update () {
	    if (flashEnabled && !flashRunning) {
            StartCoroutine(flashObject());
        }
        else if (!flashEnabled && !widget.enabled) {
            widget.enabled = true;
        }
	}

    private IEnumerator flashObject() {
        flashRunning = true;
        while (flashEnabled && gameObject.activeInHierarchy) {
            widget.enabled = true;
            yield return new WaitForSeconds(onTime);
            widget.enabled = false;
            yield return new WaitForSeconds(offTime);
        }
        flashRunning = false;
    }
}

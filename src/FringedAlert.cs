/*
 * Colours and places a three-part alert frame and records in static fields whether an alert is
 * showing and which one. The close button is enabled only while the static onCloseTapped handler
 * is set. Tapping it calls the handler only when exactly one delegate is subscribed.
 */
using System;
using UnityEngine;

// doesn't fire sounds or animations on close. no BI event captured.
[ExecuteInEditMode]
public class FringedAlert : MonoBehaviour {
    public UI2DSprite top;
    public UI2DSprite middle;
    public UI2DSprite bottom;
    public UIButton closeButton;
    public bool hideCloseButton;
    public Color dialogColor;
    public int dialogHeight;

    public static bool onScreen = false;

    public static Action onCloseTapped;

    public static GameObject activeAlert = null;

	// Use this for initialization
	void Start () {
        if (top != null && middle != null && bottom != null) {
            top.color = dialogColor;
            middle.color = dialogColor;
            bottom.color = dialogColor;

            Vector3 pos = top.transform.localPosition;
            // dialogHeight is an int, so the division truncates: a height of 301 puts the top cap
            // at y = 150 and the bottom cap at -150.
            pos.y = dialogHeight / 2;
            top.transform.localPosition = pos;

            pos = bottom.transform.localPosition;
            pos.y = -dialogHeight / 2;
            bottom.transform.localPosition = pos;
        }

        if (closeButton != null) {
            closeButton.gameObject.SetActive(!hideCloseButton);
            if (onCloseTapped == null) {
                closeButton.isEnabled = false;
            }
        }
	}

    public void closeTapped() {
        if (onCloseTapped != null && onCloseTapped.GetInvocationList().Length == 1) {
            onCloseTapped();
        }
    }

    private void OnEnable() {
        // This is re-checked on each enable because the static handler may have been set or
        // cleared while the alert was hidden.
        if (closeButton != null) closeButton.isEnabled = !(onCloseTapped == null);
        onScreen = true;
        activeAlert = gameObject;
    }

    private void OnDisable() {
        onScreen = false;
        activeAlert = null;
    }
}

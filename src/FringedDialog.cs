/*
 * Builds the same three-part frame as the alert, but keeps the close button in a static field so
 * that assigning onCloseTapped enables or disables it at once, even while the dialog is showing.
 * Start colours and positions the parts, stores the button and removes objects tagged "Debug".
 * updateParams reapplies colour and height on demand. The static fields onScreen and activeDialog
 * track the dialog that is showing.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class FringedDialog : MonoBehaviour {
    public UI2DSprite top;
    public UI2DSprite middle;
    public UI2DSprite bottom;
    
    public UIButton closeButton;
    public bool hideCloseButton;
    public Color dialogColor;
    public int dialogHeight;

    public static bool onScreen = false;
    
    /// <summary>
    /// This field is shared by every instance, so the latest Start that ran with a close button
    /// decides which button the setter updates.
    /// </summary>
    static UIButton _closeButton;
    static Action _onCloseTapped;
    public static Action onCloseTapped
    {
        get
        {
            return _onCloseTapped;
        }
        set
        {
            _onCloseTapped = value;
            if (_closeButton != null)
            {
                _closeButton.isEnabled = !(value == null);
            }
        }
    }

    public static GameObject activeDialog = null;

	// Use this for initialization
	void Start () {
        
        if (top != null && middle != null && bottom != null) {
            top.color = dialogColor;
            middle.color = dialogColor;
            bottom.color = dialogColor;

            Vector3 pos = top.transform.localPosition;
            pos.y = dialogHeight / 2;
            top.transform.localPosition = pos;

            pos = bottom.transform.localPosition;
            pos.y = -dialogHeight / 2;
            bottom.transform.localPosition = pos;
        }

        if (closeButton != null) {
            _closeButton = closeButton;
            closeButton.gameObject.SetActive(!hideCloseButton);
            if (onCloseTapped == null) {
                closeButton.isEnabled = false;
            }
        }
        // remove the debug object if its still active
        PBInfo.DestroyObjectsWithTag("Debug");
	}

    public void closeTapped()
    {
        // When two or more handlers are combined on the delegate, none of them is called.
        if (onCloseTapped != null && onCloseTapped.GetInvocationList().Length == 1)
        {
            onCloseTapped();
        }
    }

    private void OnEnable()
    {
        if (closeButton != null) closeButton.isEnabled = !(onCloseTapped == null);
        onScreen = true;
        activeDialog = this.gameObject;
    }

    private void OnDisable()
    {
        // The statics are cleared unconditionally, so disabling any instance reports that no
        // dialog is on screen.
        onScreen = false;
        activeDialog = null;
    }

    /// <summary>
    /// Unlike Start, this expects top, middle and bottom all to be assigned.
    /// </summary>
    public void updateParams() {
        top.color = dialogColor;
        middle.color = dialogColor;
        bottom.color = dialogColor;

        Vector3 pos = top.transform.localPosition;
        pos.y = dialogHeight / 2;
        top.transform.localPosition = pos;

        pos = bottom.transform.localPosition;
        pos.y = -dialogHeight / 2;
        bottom.transform.localPosition = pos;

    }
}

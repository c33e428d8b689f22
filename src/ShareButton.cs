/*
 * Drives a share button that hides chosen UI, captures and shares the screen through
 * SocialManager, and restores the UI afterwards. ShareScreenShot sets the static isSharing flag,
 * disables the button and sprite, and starts two coroutines on PBInfo.Instance. One requests the
 * share a frame later, and the other is a 5-second timeout. shareComplete undoes the hiding, and
 * the timeout calls it with false only if the share hasn't finished by then.
 */
using UnityEngine;
using System.Collections;

public class ShareButton : MonoBehaviour {
    /* Boolean variable that toggles screenshot capturing */
    public static bool isSharing = false;
    public UILabel shareGameName;
    public bool hideButtonOnShare;
    public UIWidget widgetToHide;
    public UIPanel panelToHide;

    UIButton shareButton;
    UISprite shareSprite;
    IEnumerator shareTimeout;
    
	// Use this for initialization
	void Start () {
        // When sharing is unavailable, the whole button object is deactivated.
        if (!SocialManager.available) {
            gameObject.SetActive(false);
        }
        else {
            shareButton = gameObject.GetComponent<UIButton>();
            shareSprite = gameObject.GetComponentInChildren<UISprite>();

            if ( shareButton == null) {
                Debug.LogWarning("No UIButton attached to " + name);
            }
            if ( shareSprite == null ) {
                Debug.LogWarning("No UISprite attached to " + name);
            }
        }
        isSharing = false;
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void ShareScreenShot() {
    
        if (SocialManager.available ) {
        
            if ( !isSharing ) {
            
                isSharing = true;
                if (shareSprite != null) {
                    shareSprite.enabled = false;
                }
                if (shareButton != null) shareButton.enabled = false;
                
                /* Capture a screenshot with the default settings */
                PBInfo.Instance.StartCoroutine(delayShareScreenShot());

                // The timeout's IEnumerator is stored so shareComplete can stop that same
                // instance.
                PBInfo.Instance.StartCoroutine(shareTimeout = timeout(5));

                if (hideButtonOnShare) {
                    gameObject.SetActive(false);
                }

                if ( widgetToHide != null ) {
                    widgetToHide.alpha = 0;
                }
                if ( panelToHide != null ) {
                    panelToHide.alpha = 0;
                }
                if ( shareGameName != null ) {
                    shareGameName.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame before requesting the share, so the widgets hidden in ShareScreenShot have
    /// rendered hidden by then.
    /// </summary>
    IEnumerator delayShareScreenShot() {
        yield return null;
        SocialManager.ShareScreenShot(shareComplete);
    }

    /// <summary>
    /// Calls shareComplete with false once the given number of seconds pass, unless sharing has
    /// already ended.
    /// </summary>
    IEnumerator timeout( int seconds ) {
        yield return new WaitForSeconds(seconds);
        if ( isSharing ) {
            shareComplete(false);
        }
    }


    /// <summary>
    /// SocialManager calls this when the share finishes, or the timeout calls it with false. It
    /// restores everything ShareScreenShot hid or disabled and clears isSharing, and only a true
    /// result logs ShareComplete.
    /// </summary>
    public void shareComplete(bool result) {

        if (isSharing) {
            PBInfo.Instance.StopCoroutine(shareTimeout);
        }

        Debug.Log("Share complete: " + result );
        
        isSharing = false;
        if ( hideButtonOnShare ) {
            gameObject.SetActive(true);
        }

        if ( shareGameName != null ) {
            shareGameName.gameObject.SetActive(false);
        }
        if ( widgetToHide != null ) {
            widgetToHide.alpha = 1;
        }
        if ( panelToHide != null ) {
            panelToHide.alpha = 1;
        }

        if (shareButton != null) shareButton.enabled = true;
        if (shareSprite != null) {
            shareSprite.enabled = true;
        }
        
        if ( result ) {
            GameGlobal.LogEvent("ShareComplete", string.Empty);
        }
    
    }
}

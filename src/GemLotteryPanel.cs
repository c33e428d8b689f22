/*
 * Runs a gem roulette overlay. Enabling the panel shows the overlay camera, starts the roulette
 * scrolling with a random click count and registers a completion callback. When scrolling ends,
 * the winning item pulses, the number on its label is added to the gem count, and the panel can
 * close itself after a delay. Disabling the panel hides the camera and resets the winner's scale.
 */
#define UNITY_ANDROID
using UnityEngine;

public class GemLotteryPanel : MonoBehaviour
{
    public Camera overlayCamera;
    public GemRouletteControl rouletteController;
    public float delayBeforeAutoClose = 0f;
    private TweenScale ts;

    
    // Use this for initialization
    void Start () {
	}

    private void OnEnable()
    {
        overlayCamera.gameObject.SetActive(true);
        rouletteController.startScroll = true;
        // The callback is held in a static field, so completion notices go to whichever panel was
        // enabled most recently.
        GemRouletteControl.onScrollCompleted = onScrollCompleted;
        // The integer overload of Random.Range excludes its upper bound, so the count is 25 to 39.
        rouletteController.clickCount = Random.Range(25, 40);
    }

    private void OnDisable()
    {
        overlayCamera.gameObject.SetActive(false);
        if (ts != null && ts.gameObject != null)
        {
            // Unity's Destroy takes effect at the end of the frame, so the tween's transform can
            // still be used on the next line to reset the scale.
            GameObject.Destroy(ts);
            ts.transform.localScale = Vector3.one;
        }
    }

    private void onScrollCompleted(Transform winner)
    {
        ts = NGUITools.AddMissingComponent<TweenScale>(winner.gameObject);
        ts.from = Vector3.one;
        ts.to = Vector3.one * 1.2f;
        ts.duration = .3f;
        ts.style = UITweener.Style.PingPong;
        ts.PlayForward();

        UILabel winnerLabel = winner.GetComponent<UILabel>();
        if(winnerLabel != null)
        {
            // Drops the label's first character and parses the rest as the gem amount. A remainder
            // that is not a whole number makes int.Parse throw before any gems are added.
            int winAmount = int.Parse(winnerLabel.text.Substring(1));
            CBDManager.AddGemCount(winAmount);
        }

        // With the default of zero, the panel stays open until something else disables it.
        if(delayBeforeAutoClose > 0f)
        {
            PBInfo.CallAfterDelay(delayBeforeAutoClose, disableRoulettePanel);
        }
    }

    private void disableRoulettePanel()
    {
        gameObject.SetActive(false);
        CBDManager.RestoreFringedDialog();
    }

	// Update is called once per frame
	void Update () {
	}
}

/*
 * Plays a springy scale animation that lerps the object's scale through each value in scaleFactor
 * in turn. Each step is shorter than the last by durationDecay, and the animation uses unscaled
 * time so it runs while the game is paused. Transforms in dontBounceList get the inverse scale
 * each frame so they keep their size on screen. Reset restarts the sequence from 1 toward the
 * first factor, and it also runs on enable when enableWhenEnabled is set.
 */
using UnityEngine;

public class JellyBounce : MonoBehaviour {

    // for end of level score summary.
    public bool disableWhenDone = true;

	private Vector3 originalSize = Vector3.one;
    public float[] scaleFactor;

    private float currentScaleFactor = 1.0f;
    private float targetScaleFactor = 1.0f;

    public int repeatCount;
    public float initialDuration;
    public float durationDecay;
    public bool isEnabled;
    public bool jellySquash;
    public bool forceReset;
    public bool enableWhenEnabled;

    public Transform[] dontBounceList;

    private int index;
    private float elapsedTime;
    private float duration;
    private Transform trans;

    void Awake() {
		originalSize = transform.localScale;
        trans = transform;
    }

    // Use this for initialization
	public void Reset () {
        index = 0;
        elapsedTime = 0;
        duration = initialDuration;
        // Each run starts from factor 1, which is the size captured in Awake.
        targetScaleFactor = currentScaleFactor = 1.0f;
        trans.localScale = originalSize;
        foreach (Transform t in dontBounceList) {
            t.localScale = Vector3.one;
        }
        isEnabled = true;
        enabled = true;
        if (scaleFactor != null && scaleFactor.Length > 0) {
            targetScaleFactor = scaleFactor[0];
        }
	}

    void OnEnable() {
        if (enableWhenEnabled) {
            Reset();
        }
    }

	// Update is called once per frame
	void Update () {
        if (isEnabled && scaleFactor != null) {
            elapsedTime += Time.unscaledDeltaTime;
            float factor = Mathf.Lerp(currentScaleFactor, targetScaleFactor, elapsedTime/duration);
            if (jellySquash) {
				// Squash mode stretches y by the factor and shrinks x by it; for example, a factor
				// of 1.2 gives x at 0.83 and y at 1.2 of their original sizes.
				trans.localScale = new Vector3(originalSize.x / factor, originalSize.y * factor, originalSize.z);
            }
            else {
                trans.localScale = originalSize * factor;
            }

            invertDontBounceList();

            // After the last step the object keeps the final factor's scale rather than returning
            // to its original size.
            if (elapsedTime > duration) {
                elapsedTime = 0;
                index += 1;
                if (index >= scaleFactor.Length) {
                    isEnabled = false;
                    if (disableWhenDone) {
                        enabled = false;
                    }
                    // make sure children are properly backed down
                    foreach (Transform t in dontBounceList) {
                        t.localScale = Vector3.one;
                    }
                    return;
                }
                currentScaleFactor = targetScaleFactor;
                targetScaleFactor = scaleFactor[index];
                // For example, initialDuration 0.3 with durationDecay 0.8 gives steps of 0.3, 0.24
                // and 0.192 seconds.
                duration *= durationDecay;
            }
        }
	}

    private void invertDontBounceList() {
		// For example, an object scaled to 1.25 times its original size gives its listed children
		// a scale of 0.8.
		Vector3 scale = new Vector3(originalSize.x / trans.localScale.x, originalSize.y / trans.localScale.y, originalSize.z / trans.localScale.z);
        foreach (Transform t in dontBounceList) {
            t.localScale = scale;
        }
    }
}

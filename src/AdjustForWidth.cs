/*
 * Swaps this object's local position and scale between a preset layout and the layout it started
 * with. The choice depends on whether the NGUI screen width is below triggerWidth, and it is
 * re-checked at start and on every main-camera resize event.
 */
using UnityEngine;

public class AdjustForWidth : MonoBehaviour {
    public int triggerWidth;
    public Vector3 updatedLocalPosition = Vector3.zero;
    public Vector3 updatedLocalScale = Vector3.one;

    private Vector3 originalLocalPosition;
    private Vector3 originalLocalScale;
    private Transform trans;

    private void Start() {
        trans = transform;
        originalLocalPosition = trans.localPosition;
        originalLocalScale = trans.localScale;

        PBInfo.onMainCameraResize += onMainCameraResize;
        onMainCameraResize();
    }

    private void OnDestroy() {
        PBInfo.onMainCameraResize -= onMainCameraResize;
    }

    private void onMainCameraResize() {
        // The test is strictly below, so a width equal to triggerWidth keeps the original layout.
        if (PBInfo.NGUIScreenSize.x < triggerWidth) {
            trans.localPosition = updatedLocalPosition;
            trans.localScale = updatedLocalScale;
        }
        else {
            trans.localPosition = originalLocalPosition;
            trans.localScale = originalLocalScale;
        }
    }
}

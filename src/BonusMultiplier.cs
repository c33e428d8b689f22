/*
 * Shows the current bonus multiplier as an animated "xN" label and keeps a single static instance
 * so other code can reset it through ResetMultiplier. UpdateMultiplier reads the shared multiplier
 * value, plays scale, fade and spin tweens, and can spawn a wobbling piece model under
 * multiplierPiece. resetMultiplier sets the shared value back to 1 and then either plays a reverse
 * burst that ends in didFinish or hides the label at once. lastMultiplier remembers the value last
 * shown, and -1 means nothing is shown.
 */
using UnityEngine;

public class BonusMultiplier : MonoBehaviour {
    private UILabel label;
    public static BonusMultiplier instance { get; private set; }
    private int lastMultiplier;
    private TweenScale ts;
    private TweenAlpha ta;
    private TweenRotation tr;

    public GameObject multiplierPiece;

    public static void ResetMultiplier(bool force = false) {
        if (instance != null)
            instance.resetMultiplier(force);
    }

    public void resetMultiplier(bool force = false) {
        // The exit burst plays only when an unforced reset finds a multiplier above 1 that is
        // still the one on screen; otherwise the label is simply hidden.
        if (CBDManager.BonusMultiplierValue > 1  && lastMultiplier == CBDManager.BonusMultiplierValue && !force) {
            ts.ResetToBeginning();
            ta.ResetToBeginning();
            tr.ResetToBeginning();
            ts.to = new Vector3(25, 25, 25);
            ts.from = Vector3.one;
            ts.PlayForward();
            ta.from = 1;
            ta.to = 0;
            // When the fade ends, didFinish hides the object, resets its rotation and clears any
            // piece model.
            ta.onFinished.Add(new EventDelegate(didFinish));
            ta.PlayForward();
            tr.from = new Vector3(0, 0, 360);
            tr.to = Vector3.zero;
            tr.PlayForward();
        }
        else {
            NGUITools.SetActive(gameObject, false);
        }
        CBDManager.BonusMultiplierValue = 1;
        // No real value ever equals -1, so the next UpdateMultiplier call with a value of 1 or
        // more always redraws.
        lastMultiplier = -1;
        if (force) {
            gameObject.SetActive(false);
            TouchManager.ClearLastPiece();
            ta.RemoveOnFinished(new EventDelegate(didFinish));
        }
    }

    private void didFinish() {
        UITweener ut = UITweener.current;
        ut.RemoveOnFinished(new EventDelegate(didFinish));
        NGUITools.SetActive(gameObject, false);
        transform.localEulerAngles = Vector3.zero;
        if (multiplierPiece != null)
            PBInfo.DestroyAllChildren(multiplierPiece.transform);
    }

    public void UpdateMultiplier(PieceType bonusPiece = PieceType.Empty) {
        // Repeated calls with the same value, and values below 1, are ignored, so the tweens
        // restart only when the multiplier changes.
        if (CBDManager.BonusMultiplierValue == lastMultiplier)
            return;
        if (CBDManager.BonusMultiplierValue < 1)
            return;
        lastMultiplier = CBDManager.BonusMultiplierValue;
        // The N0 format adds group separators, so 1500 shows as "x1,500" in cultures that use a
        // comma.
        label.text = "x" + CBDManager.BonusMultiplierValue.ToString("N0");
        ts.from = new Vector3(25, 25, 25);
        ts.to = new Vector3(1, 1, 1);
        ts.ResetToBeginning();
        ts.PlayForward();

        ta.from = 1;
        ta.to = 0;
        ta.ResetToBeginning();
        ta.PlayForward();

        tr.ResetToBeginning();
        tr.from = Vector3.zero;
        tr.to = new Vector3(0, 0, 360);
        tr.PlayForward();

        if (bonusPiece != PieceType.Empty) {
            if (multiplierPiece != null) {
                if (multiplierPiece.transform.childCount == 0) {
                    // Piece prefabs are indexed by PieceType minus one, and a model is added only
                    // while multiplierPiece has no children.
                    GameObject pp = NGUITools.AddChild(multiplierPiece, PrefabManager.PrefabLevelPieces[(int)bonusPiece-1]);
                    YAxisSpinWithZWobble ywz = pp.GetComponent<YAxisSpinWithZWobble>();
                    if (ywz != null) {
                        ywz.spinSpeed = 0;
                        ywz.zWobble = 10;
                        ywz.zWobbleSpeed = 10;
                    }
                }
            }
        }
        NGUITools.SetActive(gameObject, true);
    }

    // Use this for initialization
    void Awake() {
        // Any later copy destroys itself, so instance keeps the first one that woke.
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
            return;
        }
        label = GetComponent<UILabel>();
        ts = GetComponent<TweenScale>();
        ta = GetComponent<TweenAlpha>();
        tr = GetComponent<TweenRotation>();
        if (multiplierPiece != null)
            PBInfo.DestroyAllChildren(multiplierPiece.transform);
        label.text = "OFF";
        NGUITools.SetActive(gameObject, false);
        lastMultiplier = -1;
    }

    void Start() {
        PBInfo.onMainCameraResize += onMainCameraResize;
    }

    void OnDestroy() {
        PBInfo.onMainCameraResize -= onMainCameraResize;
    }

    private void onMainCameraResize() {
        Debug.Log("BonusMult - On Resize");
    }
}

using UnityEngine;

public class GemCount : MonoBehaviour {
    private UILabel gemCountLabel;
    private int lastGemCount;

	// Use this for initialization
	void Start () {
        // Starting at -1 makes the first Update write the label for any count that isn't -1.
        lastGemCount = -1;
        gemCountLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
	    if (CBDManager.GetGemCount() != lastGemCount) {
            lastGemCount = CBDManager.GetGemCount();
            gemCountLabel.text = "" + lastGemCount;
        }
	}
}

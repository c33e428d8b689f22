/*
 * A test component that draws a line from initialPosition to the pointer while the left mouse
 * button is held, using a CB_PBLineRenderer it adds to firstObject. It also labels entries
 * supplied by an optional PBAutoScroller.
 */
using UnityEngine;

public class lineTest : MonoBehaviour {

    public GameObject circlePrefab;

    public GameObject firstObject;

    public Material lineMat;

    public Vector3 initialPosition;

    public float lineWidth;

    CB_PBLineRenderer line;

    public PBAutoScroller autoScroller;

	// Use this for initialization
	void Start () {

        line = firstObject.AddComponent<CB_PBLineRenderer>();

        line.useNGUIScale = true;
        line.lineStart = initialPosition;
        line.lineEnd = initialPosition;
        line.lineWidth = lineWidth;
        line.material = lineMat;
        line.verticalOffsetAdjust = -0.25f;

        if ( autoScroller != null ) {
            autoScroller.onSetNextObject += onSetNextObject;
        }
	}

    /// <summary>
    /// Expects every scrolled object to have a UILabel and writes its realIndex into it, for
    /// example "This is entry 3".
    /// </summary>
    void onSetNextObject( GameObject go, int realIndex ) {
        UILabel label = go.GetComponent<UILabel>();
        label.text = "This is entry " + realIndex;
    }

    // Update is called once per frame
    void Update() {

        if (Input.GetMouseButton(0)) {
        
            // The width is reapplied each time the line is re-enabled after a mouse release
            // disabled it.
            if ( line.enabled == false ) {
                line.enabled = true;
                line.lineWidth = lineWidth;
            }
            line.lineEnd = Camera.main.ScreenToWorldPoint( Input.mousePosition );
        } else {
            line.enabled = false;
        }
	}
}

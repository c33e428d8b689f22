/*
 * Runs in the editor and at runtime, and each frame marks a UILabel as dirty and changed. When the
 * label's material shader has an _Offset property, it also copies offset into it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DirtyLabel : MonoBehaviour {

	public UILabel label;
    public float offset;


	// Use this for initialization
	void Start () {
		if ( label == null ) {
			label = GetComponent<UILabel>();
		}
		// If no label is assigned or found on the object, the component disables itself so Update
		// no longer runs.
		if ( label == null ) {
			enabled = false;
		}
		else {
			enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
        if ((label != null)) {
            label.SetDirty();
            label.MarkAsChanged();
            Material mat = label.material;

            if (mat.HasProperty("_Offset")) {
                mat.SetFloat("_Offset", offset);
            }
		}
	}
}

/*
 * Shows or hides its own GameObject to match PBInfo.isLandscaped, checking once at Start and again
 * on each orientation event.
 */
using UnityEngine;

public class HideIfPortrait : MonoBehaviour {
	public bool hideIfPortrait = true;
	// Use this for initialization
	void Start () {
		PBInfo.onOrientationChanged += onOrientationChanged;
		onOrientationChanged();
	
	}
	
	void OnDestroy(){
		PBInfo.onOrientationChanged -= onOrientationChanged;
	}
	
	void onOrientationChanged(){
		// True keeps the object active only in landscape; false keeps it active only in portrait.
		if ( hideIfPortrait ){
			gameObject.SetActive(PBInfo.isLandscaped);
		} else {
			gameObject.SetActive(!PBInfo.isLandscaped);
		}
	}
}

using UnityEngine;

public class HideButtonOnMetro : MonoBehaviour {
	public UIGrid parentGrid;
	
	// Use this for initialization
	void Start () {
	}
}

using UnityEngine;

public class ZAxisSpin : MonoBehaviour {
	public float spinSpeed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( this.spinSpeed != 0 )
			this.transform.Rotate( 0f, 0f, Time.deltaTime * this.spinSpeed );
	}
}

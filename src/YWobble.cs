using UnityEngine;

public class YWobble : MonoBehaviour {
	public float yWobble;
	public float yWobbleSpeed;
	private float	yWobbleTime;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Unity also calls Reset from the inspector, zeroing these settings.
	/// </summary>
	public void Reset () {
		yWobble = 0f;
		yWobbleSpeed = 0f;
		yWobbleTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With zero amplitude the rotation is left untouched; otherwise y swings within ±yWobble
		// degrees.
		if( yWobble != 0 )
		{
			yWobbleTime += yWobbleSpeed * Time.deltaTime;
			
			transform.eulerAngles = new Vector3( transform.eulerAngles.x, yWobble * Mathf.Sin(yWobbleTime), transform.eulerAngles.z ) ;
		}
	}
}

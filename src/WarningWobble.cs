/*
 * While the shared static LevelWarningEnabled is set, rocks the object about z by a sine of
 * wobbleAmount degrees, with its phase advancing wobbleSpeed radians per second. Zero settings
 * default to 25 and 5.
 */
using UnityEngine;

public class WarningWobble : MonoBehaviour {
	
	public static bool LevelWarningEnabled;
	public float wobbleSpeed;
	public float wobbleAmount;
	private float zWobbleTime;

	void Start () {
		if( wobbleSpeed == 0 )
			wobbleSpeed = 25f;
		if( wobbleAmount == 0 )
			wobbleAmount = 5f;
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if( LevelWarningEnabled )
		{
			zWobbleTime += wobbleSpeed * Time.deltaTime;
			
			this.transform.eulerAngles = new Vector3( this.transform.eulerAngles.x, this.transform.eulerAngles.y, wobbleAmount * Mathf.Sin(zWobbleTime) );
		}
	}
}

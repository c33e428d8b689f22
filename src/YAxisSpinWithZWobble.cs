/*
 * Spins the object about local y at spinSpeed degrees per second and rocks it about z by a sine of
 * zWobble degrees. Unless useTimeScale is set, time is read from the real clock, so the motion
 * continues while Time.timeScale is 0.
 */
using UnityEngine;

public class YAxisSpinWithZWobble : MonoBehaviour {
	public float spinSpeed;
	public bool randomizeStartAngle;
	public float zWobble;
	public float zWobbleSpeed;
	public bool useTimeScale;
	private float zWobbleTime;
	private float yAngle;
	private float lastTime;
	// Use this for initialization
	void Start () {
		this.lastTime = Time.realtimeSinceStartup;
		if( this.randomizeStartAngle  )
			this.yAngle = Random.Range( 0, 360 );
	}
	
	public void Reset()
	{
		this.spinSpeed = 0;
		this.zWobble = 0;
		this.zWobbleSpeed = 0;
		this.zWobbleTime = 0;
		this.yAngle = 0;
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		float timeToUse = Time.deltaTime;
		if( !this.useTimeScale )
		{
			// lastTime is first set in Start, so the first frame's step covers only the time since
			// Start.
			timeToUse = Time.realtimeSinceStartup - lastTime;
			this.lastTime = Time.realtimeSinceStartup;
		}
		
		zWobbleTime += zWobbleSpeed * timeToUse;
		this.yAngle += (timeToUse * this.spinSpeed);

		this.transform.localEulerAngles = new Vector3( this.transform.localEulerAngles.x, this.yAngle, this.zWobble * Mathf.Sin(zWobbleTime) ) ;
	}
}

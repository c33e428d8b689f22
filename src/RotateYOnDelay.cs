/*
 * Waits for a delay, then spins the object one full turn about y over rotationTime seconds, and
 * repeats. Each delay is delayTimes[0], or a random value between the first two entries. An empty
 * array disables the component.
 */
using UnityEngine;

public class RotateYOnDelay : MonoBehaviour {
	public float [] delayTimes;
	private float delayTimer;
	private Vector3 originalAngle;
	public float rotationTime;
	private float delta;
	private float rate;

	// Use this for initialization
	void Start () {
		this.delta = 0;
		this.SetDelayTimer();
		if( this.rotationTime == 0f)
			this.rotationTime = 0.25f;
		this.originalAngle = this.transform.eulerAngles;
		this.rate = 1.0f / this.rotationTime;
	}
	
	private void SetDelayTimer()
	{
		if( this.delayTimes.Length == 0 )
		{
			this.enabled = false;
			return;
		}
		else if( this.delayTimes.Length == 1 )
		{
			this.delayTimer = this.delayTimes[0];
		}
		else
		{
			this.delayTimer = Random.Range( this.delayTimes[0], this.delayTimes[1] );
		}
	}
	
	private void SetLightAngle()
	{
		float yAngle = Mathf.Lerp(0, 360, this.delta);
		Vector3 newAngle = this.originalAngle + new Vector3( 0f, yAngle, 45f );
		this.transform.eulerAngles = newAngle;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( this.delta > 0 )
		{
			this.delta += this.rate * Time.deltaTime;
			this.SetLightAngle();
			// Once delta passes 1 the turn is done; resetting it to 0 sends Update back to
			// counting down the delay that SetDelayTimer chose when this turn began.
			if( this.delta > 1 )
				this.delta = 0;
		}
		else
		{
			this.delayTimer -= Time.deltaTime;
			if( this.delayTimer <= 0 )
			{
				this.SetDelayTimer();
				this.delta = this.rate * Time.deltaTime;
				this.SetLightAngle();
			}
		}
	}
}

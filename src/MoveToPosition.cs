/*
 * Interpolates position, scale and rotation from their values at Start to the targets over
 * timeForMove seconds, after an optional delay. It then disables itself and can destroy the
 * object. When useChildRotation is set and a child exists, the rotation goes to the first child
 * instead. The static FreezeMovement pauses every instance, including its delay countdown.
 */
using UnityEngine;

public class MoveToPosition : MonoBehaviour {
	public static bool FreezeMovement;
	public Vector3 targetPosition;
	public Vector3 targetScale;
	public Vector3 targetRotation;
	public float timeForMove;
	public bool destroyAfterMove;
	public bool useChildRotation;
	public float delayMoveTime;
	public bool useLocalPosition;
	private float timeElapsed;
	private Vector3 startPosition;
	private Vector3 startScale;
	private Vector3 startRotation;
	private float rate;
	
	// Use this for initialization
	void Start () {
		if( this.timeForMove == 0)
			this.timeForMove = 1f;
		this.timeElapsed = 0;
		// Converts seconds to progress: timeForMove 2 gives rate 0.5, so timeElapsed reaches 1
		// after 2 seconds.
		this.rate = 1.0f / this.timeForMove;
		
		if( useLocalPosition )
			this.startPosition = this.transform.localPosition;
		else
			this.startPosition = this.transform.position;
		this.startScale = this.transform.localScale;

		if( transform.childCount == 0 )
			useChildRotation = false;
		if( useChildRotation )
			startRotation = this.transform.GetChild(0).eulerAngles;
		else
			startRotation = this.transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( FreezeMovement )
			return;
		
		if (this.delayMoveTime > 0f)
		{
			this.delayMoveTime -= Time.deltaTime;
			return;
		}
			
        // The last step may push timeElapsed past 1, but Vector3.Lerp clamps it, so the object
        // ends exactly on the targets.
        if (this.timeElapsed < 1.0)
        {
            this.timeElapsed += Time.deltaTime * rate;
			if( useLocalPosition )
				this.transform.localPosition = Vector3.Lerp(startPosition, targetPosition, timeElapsed);
			else
				this.transform.position = Vector3.Lerp(startPosition, targetPosition, timeElapsed);
			this.transform.localScale = Vector3.Lerp( startScale, targetScale, timeElapsed );
			if( useChildRotation )
				this.transform.GetChild(0).eulerAngles = Vector3.Lerp(startRotation, targetRotation, timeElapsed);
           	else
				this.transform.eulerAngles = Vector3.Lerp(startRotation, targetRotation, timeElapsed);
        }
        else
		{
			if( destroyAfterMove )
				Destroy(this.gameObject);
			this.enabled = false;
		}
	}
}

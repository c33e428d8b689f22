/*
 * Moves the object by a constant velocity each frame once delay seconds have passed, and pauses
 * while the shared static FreezeMovement is set. It can destroy the object when it leaves a margin
 * around the main camera's view, passes the local x limits, or passes ±360 in local y.
 */
using UnityEngine;

public class MoveGameObject : MonoBehaviour {
	public static bool FreezeMovement;
	public Vector3 velocity;
	public bool destroyIfOffScreen;
	public bool useLocalPosition;
	public float delay;
	public int leftEdgeLimit;
	public int rightEdgeLimit;
	public bool useEdgeLimits;
	private float elapsedTime;

	// Use this for initialization
	void Start () {
		this.elapsedTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( FreezeMovement )
			return;
		
		elapsedTime += Time.deltaTime;
		if( delay > elapsedTime )
			return;

		if( this.useLocalPosition )
			this.transform.localPosition += velocity * Time.deltaTime;
		else
			this.transform.position += velocity * Time.deltaTime;

		if( destroyIfOffScreen )
		{
			Vector3 newPos = Camera.main.WorldToViewportPoint(this.transform.position);
			// Viewport coordinates run from 0 to 1 across the screen, so the object may go a full
			// screen width or height beyond each edge before it is destroyed.
			if( newPos.x < -1f || newPos.y < -1f || newPos.x > 2f || newPos.y > 2f )
				Destroy(this.gameObject);
		}

		if( useEdgeLimits )
		{
			float xPos = this.transform.localPosition.x;
			float yPos = this.transform.localPosition.y;
			if( xPos < leftEdgeLimit || xPos > rightEdgeLimit )
				Destroy( this.gameObject );
			else if( yPos < -360f || yPos > 360f )
				Destroy( this.gameObject );
		}
	}
}

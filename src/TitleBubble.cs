/*
 * Recycles a falling body: once its local y is below the shared bottomYPos, it moves to a random x
 * in minXPos..maxXPos, 0 to 31 above topYPos, and falls slowly again. Spin is cancelled every
 * frame.
 */
using UnityEngine;

public class TitleBubble : MonoBehaviour {
	public static int minXPos;
	public static int maxXPos;
	public static int topYPos;
	public static int bottomYPos;

	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 pos = this.transform.localPosition;
		this.rigidbody2D.angularVelocity = 0;
		if( pos.y < bottomYPos )
		{
			pos.y = (topYPos + Random.Range( 0, 32 ));
			pos.x = Random.Range( minXPos, maxXPos ) ;
			this.transform.localPosition = pos;
			this.rigidbody2D.velocity = new Vector2( 0, -0.1f );
			this.rigidbody2D.angularVelocity = 0;
		}
	}
}

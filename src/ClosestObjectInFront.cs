/*
 * When enabled, casts a zero-length 2D ray at the assigned camera's position and logs the collider
 * found there, plus any UIPanel above it in the hierarchy.
 */
using UnityEngine;

public class ClosestObjectInFront : MonoBehaviour {
	public Transform sourceCamera;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		if( sourceCamera != null )	
		{
			// A zero direction makes this a point query, so only a collider under the camera's x,y
			// position is hit.
			RaycastHit2D hit = Physics2D.Raycast(sourceCamera.position, Vector2.zero );
			if( hit.collider != null )
			{
				Debug.Log ("Hit " + hit.collider.name );
				UIPanel panel = hit.collider.gameObject.GetComponentInParent<UIPanel>();
				if( panel != null )
					Debug.Log ("Parent Panel: " + panel.name );
			}
			else
				Debug.Log ("Nothing...");
		}
	}
}

/*
 * Runs in the editor too. Whenever the UIWidget's width changes, it sets the circle collider's
 * radius to half of it and can scale each child without its own UIWidget to that width. It
 * disables itself if either component is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteSizeFromLocalScale : MonoBehaviour {
	private Transform trans;
	private float lastSize;
	private UIWidget widget;
	private CircleCollider2D circleCollider;
	public bool setChildLocalScale;

	void Awake()
	{
		trans = this.transform;
		widget = this.GetComponent<UIWidget>();
		if( widget == null )
			this.enabled = false;

		circleCollider = this.GetComponent<CircleCollider2D>();
		if( circleCollider == null )
			this.enabled = false;
	}

	// Use this for initialization
	void Start () {
		// Starting at -1 makes the first LateUpdate apply the size even when the width is 0.
		lastSize = -1;
	}

	void LateUpdate()
	{
		float size		= widget.localSize.x;
		
		if( size != lastSize )
		{
			if( circleCollider != null )
				circleCollider.radius = size / 2;

			if( setChildLocalScale )
			{
				foreach (Transform child in trans)
				{
					if( child.GetComponent<UIWidget>() )
						continue;
					child.localScale = new Vector3( size, size, size );
				}
			}
			lastSize = size;
		}
	}
}

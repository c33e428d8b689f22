/*
 * Runs in the editor too and keeps this UIWidget's size at relativeScale times the parent widget's
 * size. It recomputes only when either of those changes. With no parent transform, it disables
 * itself and deactivates its GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
public class matchParentSize : MonoBehaviour {
	public Transform parentTransform;
	public float relativeScale;
	private UIWidget widget;
	private UIWidget parentWidget;
	private Vector3 parentScale;
	private Vector2 parentSize;
	private float lastRelativeScale;
	
	// Use this for initialization
	void Start ()
	{
		if( this.parentTransform == null )
			this.parentTransform = this.transform.parent;
		if( this.parentTransform != null )
		{
			this.widget = this.GetComponent<UIWidget>();
			this.parentWidget = this.parentTransform.GetComponent<UIWidget>();
		}
		else
		{
			this.enabled = false;
			this.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( this.parentWidget != null && this.widget != null )
		{
			if( this.parentWidget.localSize != this.parentSize || this.lastRelativeScale != this.relativeScale )
			{
				this.parentSize = this.parentWidget.localSize;
				Vector2 size = this.parentSize * this.relativeScale;
				// The cast truncates, so a 101-wide parent at scale 0.5 gives 50.5, which is set
				// as 50.
				this.widget.SetDimensions((int) size.x, (int) size.y);
			}
		}
		this.lastRelativeScale = this.relativeScale;
	}
}

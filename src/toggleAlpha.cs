/*
 * Fades a widget between onAlpha and offAlpha as its UIToggle changes; the toggle is looked for on
 * this object, then in a parent. Awake sets up a 0.2-second TweenAlpha from on to off. OnToggle
 * plays it forward to off or in reverse to on, and OnEnable snaps alpha to the toggle's current
 * value.
 */
using UnityEngine;

public class toggleAlpha : MonoBehaviour {
	
	private TweenAlpha ta;
	private UIWidget widget;
	private UIToggle parentToggle;
	
	public float onAlpha;
	public float offAlpha;
	
	void Awake ()
	{
		this.ta = this.GetComponent<TweenAlpha>();
		if( this.ta == null )
			this.ta = this.gameObject.AddComponent<TweenAlpha>();

		this.widget = this.gameObject.GetComponent<UIWidget>();
		this.parentToggle = this.gameObject.GetComponent<UIToggle>();
		if( this.parentToggle == null )
			this.parentToggle = this.gameObject.GetComponentInParent<UIToggle>();
		this.ta.from = this.onAlpha;
		this.ta.to = this.offAlpha;
		this.ta.duration = 0.2f;
		this.ta.style = UITweener.Style.Once;
		this.ta.enabled = false;
	}
	
	void OnEnable()
	{
		if( this.parentToggle != null && this.widget != null )
		{
			if( this.parentToggle.value == true )
				this.widget.alpha = this.onAlpha;
			else
				this.widget.alpha = this.offAlpha;
		}
	}
	
	public void OnToggle()
	{	
		if( UIToggle.current.value )
			this.ta.PlayReverse();
		else
			this.ta.PlayForward();
	}
	
}

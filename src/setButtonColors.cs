/*
 * Derives a UIButton's hover, pressed and disabled colors from the current color of its tween
 * target widget, so re-tinting that widget re-tints the button's states. The check runs every
 * frame but recomputes only while the button is in its Normal state and the widget color differs
 * from the last one used. It also waits while an enabled TweenColor on this object runs.
 */
using UnityEngine;

public class setButtonColors : MonoBehaviour {
	
	private UIButton button;
	private UIWidget targetWidget;
	private TweenColor tweenColor;
	private Color lastColor;
	private Color grayColor;


	public float hoverColorScale = 0.85f;
	public float pressedColorScale = 0.75f;
	public float disabledColorScale = 0.75f;
	public float disabledAlpha = 0.7f;
	public bool disabledForceGray = true;
	
	void Start () {
		hoverColorScale    = Mathf.Clamp01(hoverColorScale);
		pressedColorScale  = Mathf.Clamp01(pressedColorScale);
		this.button = this.GetComponentInChildren<UIButton>();
		if( this.button == null )
			this.enabled = false;
		else
		{
			this.targetWidget = this.button.tweenTarget.GetComponent<UIWidget>();
			if( this.targetWidget != null )
			{
				updateButtonColors(true);
			}
			else
				this.enabled = false;
		}
	}


	void Update ()
	{
		updateButtonColors(false);
	}

	void updateButtonColors( bool initialSetup = false )
	{
		if( this.button.state == UIButtonColor.State.Normal && this.lastColor != this.targetWidget.color  )
		{
			if( this.tweenColor == null )
				this.tweenColor = this.GetComponent<TweenColor>();
			if( this.tweenColor != null && this.tweenColor.enabled )
				return;

			this.button.defaultColor = this.targetWidget.color;
			// Scaling a color scales its alpha too, so alpha is set back to 1.
			this.button.hover = this.targetWidget.color * this.hoverColorScale;
			this.button.hover.a = 1;
			this.button.pressed = this.targetWidget.color * this.pressedColorScale;
			this.button.pressed.a = 1;
			this.lastColor = this.targetWidget.color;
			if( this.disabledForceGray )
			{
				// The plain average of red, green and blue: (1, 0.5, 0) gives 0.5 gray, with
				// disabledAlpha as alpha.
				float grayLevel = (this.lastColor.r + this.lastColor.g + this.lastColor.b) / 3f;
				this.grayColor = new Color( grayLevel, grayLevel, grayLevel, this.disabledAlpha );
				this.button.disabledColor = grayColor;
			}
			else
			{
				this.button.disabledColor = this.targetWidget.color * this.disabledColorScale;
				this.button.disabledColor.a = this.disabledAlpha;
			}
			this.button.UpdateColor(true);
		}
	}
}

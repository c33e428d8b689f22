// Stands in for NGUI (Tasharen Entertainment): UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UIPanel, NGUIText.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	[System.Serializable]
	public class AnchorPoint {
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	public float finalAlpha {
		get {
			for (Transform t = transform.parent; t != null; t = t.parent) {
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return alpha * r.finalAlpha;
			}
			return alpha;
		}
	}
}

public class UIWidget : UIRect {
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Material material;

	public override float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize {
		get { return new Vector2(width, height); }
	}

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}

	/// <summary>
	/// SetDirty and MarkAsChanged do nothing in this stub; in NGUI they flag the widget so its
	/// panel rebuilds it.
	/// </summary>
	public void SetDirty() {}

	public void MarkAsChanged() {}

	protected virtual void Update() {
		// Only the left and right anchors are applied here, setting width and x; NGUI also anchors
		// bottom and top.
		if (leftAnchor.target == null || rightAnchor.target == null) return;
		float l = anchorX(leftAnchor);
		float r = anchorX(rightAnchor);
		width = Mathf.RoundToInt(r - l);
		Vector3 p = transform.localPosition;
		p.x = (l + r) / 2;
		transform.localPosition = p;
	}

	float anchorX(AnchorPoint a) {
		UIWidget w = a.target.GetComponent<UIWidget>();
		float x = transform.parent == null ? a.target.position.x : transform.parent.InverseTransformPoint(a.target.position).x;
		return x + (w == null ? 0 : (a.relative - 0.5f) * w.width) + a.absolute;
	}
}

public static class NGUIText {
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget {
	public string text = "";
	public NGUIText.Alignment alignment;
}

public class UISprite : UIWidget {
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget {}

public class UIPanel : UIRect {
	public int depth;

	[SerializeField] float mAlpha = 1f;

	public override float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

// Stands in for NGUI's UIRect and UIWidget: colour, alpha, depth, size and pivot kept as state, nothing drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// Alpha as seen on screen: the own alpha times that of the nearest UIRect above (widget or panel).
	public float finalAlpha
	{
		get
		{
			float a = alpha;
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return a * r.finalAlpha;
			}
			return a;
		}
	}

	public virtual void MarkAsChanged () { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; MarkAsChanged(); }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; MarkAsChanged(); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; MarkAsChanged(); }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; MarkAsChanged(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; MarkAsChanged(); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; MarkAsChanged(); }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Texture mainTexture { get { return null; } set { } }

	public virtual Material material { get { return null; } set { } }

	public virtual void MakePixelPerfect () { }

	// Lets a BoxCollider on the widget follow its size.
	public void ResizeCollider ()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) box.size = new Vector3(mWidth, mHeight, 0f);
	}
}

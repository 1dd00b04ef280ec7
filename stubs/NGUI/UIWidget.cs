// Stands in for NGUI's UIRect and UIWidget: colour, alpha, depth, size and pivot kept as state, nothing drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public virtual void MarkAsChanged () { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, Center, Bottom }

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

	public virtual Texture mainTexture { get { return null; } set { } }

	public virtual Material material { get { return null; } set { } }

	public virtual void MakePixelPerfect () { }
}

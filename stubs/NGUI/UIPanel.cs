// Stands in for NGUI's UIPanel, UIDrawCall (its Clipping enum), UIRoot and UIAnchor: state only.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	// (x, y) centre and (z, w) size of the clipped area, in the panel's space.
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public void Refresh () { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight { get { return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight); } }
}

public class UIAnchor : MonoBehaviour
{
}

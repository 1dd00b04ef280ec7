// Stands in for NGUI's UIScrollView, UIScrollBar, UICenterOnChild and SpringPanel: drags move the content at once, no momentum.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Custom }
	public delegate void OnDragFinished ();

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragFinished onDragFinished;

	bool mPressed;
	bool mInit;
	Vector3 mStartPos;
	Vector2 mStartOffset;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Init ()
	{
		if (mInit) return;
		mInit = true;
		mStartPos = transform.localPosition;
		mStartOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	void Awake () { Init(); }

	public void Press (bool pressed)
	{
		Init();
		if (pressed) { mPressed = true; return; }
		if (!mPressed) return;
		mPressed = false;
		if (onDragFinished != null) onDragFinished();
	}

	// Moves the content by the current touch's delta along the allowed axes.
	public void Drag ()
	{
		if (!mPressed || UICamera.currentTouch == null) return;
		Vector2 d = UICamera.currentTouch.delta;
		MoveRelative(new Vector3(d.x, d.y, 0f));
	}

	public void Scroll (float delta)
	{
		float d = delta * scrollWheelFactor * 100f;
		MoveRelative(movement == Movement.Horizontal ? new Vector3(d, 0f, 0f) : new Vector3(0f, d, 0f));
	}

	// The content moves, the panel's clip area stays where it is on screen.
	public void MoveRelative (Vector3 relative)
	{
		Init();
		if (movement == Movement.Horizontal) relative.y = 0f;
		else if (movement == Movement.Vertical) relative.x = 0f;
		else if (movement == Movement.Custom) { relative.x *= customMovement.x; relative.y *= customMovement.y; }
		relative.z = 0f;
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
	}

	// Back to the start of the content (where the view was when it woke).
	public void ResetPosition ()
	{
		Init();
		transform.localPosition = mStartPos;
		if (panel != null) panel.clipOffset = mStartOffset;
	}

	public void UpdateScrollbars () { }
}

public class UIScrollBar : MonoBehaviour
{
	public static UIScrollBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 0f;

	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			UIScrollBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();
}

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable () { Recenter(); }

	void OnDragFinished () { if (enabled) Recenter(); }

	// Centres the active child nearest to the middle of the scroll view's panel.
	public void Recenter ()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null) return;
			mScrollView.onDragFinished = OnDragFinished;
		}
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = OffsetFromCentre(t).sqrMagnitude;
			if (d < min) { min = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	// Where the child sits relative to the centre of the visible area, in the scroll view's space.
	Vector3 OffsetFromCentre (Transform t)
	{
		Vector3 p = Vector3.zero;
		for (; t != null && t != mScrollView.transform; t = t.parent) p += t.localPosition;
		UIPanel panel = mScrollView.panel;
		if (panel == null) return p;
		Vector4 clip = panel.clipRange;
		Vector2 off = panel.clipOffset;
		return p - new Vector3(clip.x + off.x, clip.y + off.y, p.z);
	}

	public void CenterOn (Transform target)
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null || target == null) return;
		mScrollView.MoveRelative(-OffsetFromCentre(target));
		mCenteredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}

// Stands in for NGUI's UIButtonColor, UIButton, UIButtonMessage, UIButtonScale and UIEventListener: they answer UICamera's messages.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	Color mDefault;
	bool mInit;
	State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value); } }

	public Color defaultColor { get { Init(); return mDefault; } set { Init(); mDefault = value; } }

	void Init ()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefault = w != null ? w.color : Color.white;
	}

	// Tints the target's widget at once (no colour tween: state only).
	public void SetState (State s)
	{
		Init();
		mState = s;
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w == null) return;
		switch (s)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = mDefault; break;
		}
	}

	protected virtual void OnPress (bool isPressed)
	{
		if (!enabled || !isEnabledState) return;
		SetState(isPressed ? State.Pressed : State.Normal);
	}

	protected virtual bool isEnabledState { get { return true; } }
}

public class UIButton : UIButtonColor
{
	// The button whose onClick is running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mDisabled;

	// A disabled button turns its collider off, so touches no longer reach it.
	public bool isEnabled
	{
		get
		{
			if (!enabled || mDisabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			mDisabled = !value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	protected override bool isEnabledState { get { return isEnabled; } }

	protected virtual void OnClick ()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease) Send();
	}

	void OnHover (bool isOver)
	{
		if (!enabled) return;
		if (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut) Send();
	}

	// Sends functionName (with this object as argument) to the target, or to this object.
	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mInit;

	void Init ()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		Init();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);
	public delegate void FloatDelegate (GameObject go, float delta);
	public delegate void VectorDelegate (GameObject go, Vector2 delta);
	public delegate void ObjectDelegate (GameObject go, GameObject obj);

	public object parameter;
	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	void OnSubmit () { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick () { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick () { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover (bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress (bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect (bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll (float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDrag (Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDrop (GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	public static UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

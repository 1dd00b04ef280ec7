// Stands in for NGUI's UIButtonColor, UIButton, UIButtonMessage and UIButtonScale: they answer UICamera's messages.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	Color mDefault;
	bool mInit;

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

	/// <summary>
	/// Only presses change the tint, since this stub has no OnHover handler; NGUI's UIButtonColor
	/// also applies the hover colour on hover.
	/// </summary>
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
			// A button without a collider counts as enabled here, whereas NGUI's UIButton reports
			// false without an enabled collider.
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
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease) Send();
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

	/// <summary>
	/// Release always returns to the resting scale; NGUI's UIButtonScale also has a hover scale.
	/// </summary>
	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		Init();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
	}
}

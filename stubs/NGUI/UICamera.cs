// Stands in for NGUI's UICamera: no raycasts; Tap/Flick/Type turn a touch on a named object into NGUI's messages to it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// One finger on the screen, as NGUI reports it to the handlers.
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch;
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;
	public static GameObject genericEventHandler;
	public static float touchClickThreshold = 40f;

	static GameObject mSelected;

	public bool useMouse = true;
	public bool useTouch = true;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	// Touches highlight what they press; between press and release the object counts as highlighted.
	public static bool IsHighlighted (GameObject go) { return go != null && hoveredObject == go; }

	// Sends a message to an active object, and to the generic handler, as NGUI does.
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go && genericEventHandler.activeInHierarchy)
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// An object takes touches while it is active and neither its collider nor its UIButton is turned off.
	public static bool IsTouchable (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return false;
		return true;
	}

	static void Press (GameObject go, Vector2 pos)
	{
		currentTouch = new MouseOrTouch();
		currentTouch.pos = pos;
		lastHit = HitOn(go);
		hoveredObject = go;
		Notify(go, "OnPress", true);
		if (go.activeInHierarchy) selectedObject = go;
	}

	static void Release (GameObject go, bool click)
	{
		hoveredObject = null; // a finger has no hover: released, nothing is highlighted
		Notify(go, "OnPress", false);
		if (click) Notify(go, "OnClick", null);
		currentTouch = null;
	}

	static RaycastHit HitOn (GameObject go)
	{
		RaycastHit hit = new RaycastHit();
		hit.collider = go.GetComponent<Collider>();
		return hit;
	}

	static Vector2 ScreenCentre { get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); } }

	// A finger presses on the object and lifts at once: OnPress(true), OnPress(false), OnClick.
	public static void Tap (GameObject go)
	{
		if (!IsTouchable(go)) return;
		Press(go, ScreenCentre);
		Release(go, true);
	}

	// A finger presses on the object, moves by (dx, dy) pixels in a few OnDrag steps and lifts; a tiny move still clicks.
	public static void Flick (GameObject go, float dx, float dy)
	{
		if (!IsTouchable(go)) return;
		Press(go, ScreenCentre);
		const int steps = 5;
		Vector2 step = new Vector2(dx / steps, dy / steps);
		for (int i = 0; i < steps && currentTouch != null; ++i)
		{
			currentTouch.pos += step;
			currentTouch.delta = step;
			currentTouch.totalDelta += step;
			Notify(go, "OnDrag", step);
		}
		if (currentTouch == null) return;
		currentTouch.delta = Vector2.zero;
		bool click = currentTouch.totalDelta.magnitude < touchClickThreshold;
		Release(go, click);
	}

	// Types text into the UIInput on the object (or under it) and submits it, as the on-screen keyboard's Done does.
	public static void Type (GameObject go, string text)
	{
		if (go == null) return;
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) input = go.GetComponentInChildren<UIInput>();
		if (input == null || !NGUITools.GetActive(input) || !IsTouchable(input.gameObject))
		{
			Debug.LogError("UICamera.Type: no active UIInput at " + NGUITools.GetHierarchy(go));
			return;
		}
		try
		{
			input.isSelected = true;
			input.value = text;
			input.Submit();
		}
		catch (System.Exception e) { Debug.LogException(e); } // as the player logs a handler's exception and goes on
		input.isSelected = false;
	}
}

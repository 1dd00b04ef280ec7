// Stands in for NGUI's EventDelegate: a callback, or a target MonoBehaviour + method name bound by reflection.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot = false;

	Callback mCallback;
	[SerializeField] GameObject mTargetObject; // from a scene file: the component with the method is looked up on first use (kept by Instantiate)

	public EventDelegate () { }
	public EventDelegate (Callback call) { Set(call); }
	public EventDelegate (MonoBehaviour target, string methodName) { Set(target, methodName); }

	// For scene/prefab files: the target is the object; the component is found when the delegate first runs.
	internal EventDelegate (GameObject targetObject, string methodName) { mTargetObject = targetObject; mMethodName = methodName; }

	// A callback whose object was destroyed, or a missing target, is not run.
	public bool isValid
	{
		get
		{
			if (mCallback != null) return !(mCallback.Target is Object) || (mCallback.Target as Object) != null;
			Resolve();
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}

	public void Set (Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
		mTargetObject = null;
	}

	public void Set (MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
		mTargetObject = null;
	}

	/// <summary>
	/// Only parameterless methods are found in this stub. NGUI's EventDelegate, by contrast, can
	/// also bind methods that take parameters and pass them serialized values.
	/// </summary>
	static MethodInfo FindMethod (System.Type t, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (; t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(flags))
				if (m.Name == name && m.GetParameters().Length == 0) return m;
		return null;
	}

	void Resolve ()
	{
		if (mTargetObject == null || mTarget != null) return;
		foreach (MonoBehaviour mb in mTargetObject.GetComponents<MonoBehaviour>())
		{
			if (mb != null && FindMethod(mb.GetType(), mMethodName) != null) { mTarget = mb; break; }
		}
		if (mTarget != null) return;
		Debug.LogError("EventDelegate: no component on " + mTargetObject.name + " has " + mMethodName);
		mTargetObject = null;
	}

	public bool Execute ()
	{
		if (!isValid) return false;
		if (mCallback != null) { mCallback(); return true; }
		MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
		if (m == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
			return false;
		}
		object r = null;
		try { r = m.Invoke(mTarget, null); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
		if (r is IEnumerator) mTarget.StartCoroutine((IEnumerator)r);
		return true;
	}

	public override bool Equals (object obj)
	{
		if (obj == null) return false;
		if (obj is Callback)
		{
			Callback cb = (Callback)obj;
			if (cb.Equals(mCallback)) return true;
			return mCallback == null && mTarget == (cb.Target as MonoBehaviour) && mMethodName == cb.Method.Name;
		}
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (d.mCallback != null || mCallback != null) return d.mCallback != null && d.mCallback.Equals(mCallback);
		return d.mTarget == mTarget && d.mTargetObject == mTargetObject && d.mMethodName == mMethodName;
	}

	public override int GetHashCode () { return 0; }

	public override string ToString ()
	{
		if (mTarget != null) return mTarget.GetType() + "/" + mMethodName;
		if (mTargetObject != null) return mTargetObject.name + "/" + mMethodName;
		return mCallback != null ? "[delegate]" : null;
	}

	// Runs every delegate of the list once; one-shot delegates are removed after they ran.
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del)) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add (List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add (List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate();
		copy.mCallback = ev.mCallback;
		copy.mTarget = ev.mTarget;
		copy.mTargetObject = ev.mTargetObject;
		copy.mMethodName = ev.mMethodName;
		copy.oneShot = oneShot;
		list.Add(copy);
	}
}

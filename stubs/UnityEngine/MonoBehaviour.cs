// Stand-in for Unity's engine part: MonoBehaviour, coroutines, yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;            // what the routine yielded last
		internal int waitFrame;          // frame of that yield
		internal float waitUntil;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= waitUntil - 1e-4f && Time.frameCount > waitFrame;
			if (wait is Coroutine c) return c.done && Time.frameCount > waitFrame;
			if (wait is WWW w) return w.isDone;
			return Time.frameCount > waitFrame;
		}

		internal void Step()
		{
			if (done) return;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Finish(); return; }
			object y = routine.Current;
			if (y is IEnumerator nested) y = owner.StartCoroutine(nested);
			wait = y; waitFrame = Time.frameCount;
			if (y is WaitForSeconds s) waitUntil = Time.time + s.seconds;
			if (y is Coroutine c && !c.done) c.waiters.Add(this);
		}

		internal void Finish()
		{
			if (done) return;
			done = true;
			World.coroutines.Remove(this);
			foreach (Coroutine w in waiters.ToArray()) if (!w.done && w.wait == this) w.Step();
			waiters.Clear();
		}
		internal void Stop() { done = true; World.coroutines.Remove(this); waiters.Clear(); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
			if (routine == null) { co.done = true; return co; }
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			World.coroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = World.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return new Coroutine { done = true }; }
			object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutine(r as IEnumerator, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Mine()) if (c.routine == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in Mine()) if (c.methodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in Mine()) c.Stop(); }
		Coroutine[] Mine() { return World.coroutines.Where(c => c.owner == this).ToArray(); }

		public void Invoke(string methodName, float time) { World.invokes.Add(new World.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { World.invokes.Add(new World.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { World.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { World.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public bool IsInvoking() { return World.invokes.Any(i => i.owner == this); }
		public bool IsInvoking(string methodName) { return World.invokes.Any(i => i.owner == this && i.method == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			World.FillDefaults(so, null, 0);
			World.Call(so, "Awake");
			World.Call(so, "OnEnable");
			return so;
		}
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(World.FindType(className)); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}

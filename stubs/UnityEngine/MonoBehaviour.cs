// Stand-in for Unity's engine part: MonoBehaviour, coroutines, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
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

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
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
		public void StopAllCoroutines() { foreach (Coroutine c in Mine()) c.Stop(); }
		Coroutine[] Mine() { return World.coroutines.Where(c => c.owner == this).ToArray(); }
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
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}

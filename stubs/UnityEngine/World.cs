// Stand-in for Unity's engine part: the object registry and lifecycle (Awake/OnEnable/OnDisable/OnDestroy, messages, cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the lists of live objects, behaviours, coroutines and timed destroys, and runs their
	/// lifecycle. It finds message methods by reflection and caches them. It calls Awake and
	/// OnEnable when objects become active, and OnDisable and OnDestroy when they are deactivated
	/// or destroyed. It fills empty serialized fields, and it clones object trees for Instantiate
	/// by copying serialized fields, with references pointed at the new copies.
	/// </summary>
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static bool silent;   // while resetting: no game code runs

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- types and methods ----
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (typeCache.TryGetValue(name, out t)) return t;
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var a in asms) if ((t = a.GetType(name)) != null) break;
			if (t == null)
				foreach (var a in asms)
				{
					Type[] ts;
					try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
					if ((t = ts.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Object).IsAssignableFrom(x))) != null) break;
				}
			if (t != null) typeCache[name] = t;
			return t;
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			found = withArg ? (one ?? none) : (none ?? one);
			methodCache[key] = found;
			return found;
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			try
			{
				if (arg != null && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = FindMethod(target.GetType(), m.Name, false);	// the overload that takes no argument, as Unity picks
				object r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && target is MonoBehaviour mb) return mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// Calls a parameterless message (Awake, Update...) if the object declares it.
		internal static void Call(object target, string name)
		{
			if (silent) return;
			MethodInfo m = FindMethod(target.GetType(), name, false);
			if (m != null && m.GetParameters().Length == 0) Invoke(target, m, null);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = FindMethod(c.GetType(), name, value != null);
				if (m == null) continue;
				any = true;
				Invoke(c, m, value);
			}
			return any;
		}

		// ---- components and lifecycle ----
		internal static Component Add(GameObject go, Type type, bool fill)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add '" + type + "'"); return null; }
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) Add(go, rc.m_Type0, fill);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (fill) FillDefaults(c, null, 0);
			return c;
		}

		internal static void Activate(GameObject root) { Activate(root.Tree(false).SelectMany(g => g.components).ToArray()); }
		internal static void Activate(Component[] comps)
		{
			foreach (Component c in comps)
			{
				GameObject g = c.go;
				if (c is AudioSource a && a.playOnAwake && a.enabled && a.clip != null && !c.destroyed) a.Play();
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !g.activeInHierarchy) continue;
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				if (mb.enabled && !mb.onEnabled && !mb.destroyed && g.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			}
		}

		static void Deactivate(GameObject root)
		{
			foreach (GameObject g in root.Tree(true).ToArray())
			{
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
				foreach (Coroutine co in coroutines.ToArray()) if (co.owner != null && co.owner.go == g && !g.activeInHierarchy) co.Stop();
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was) Activate(go);
			else if (!now && was) Deactivate(go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			// Unity calls neither Awake nor OnEnable for a component whose GameObject is inactive,
			// but this stub runs them on enabling without checking activeInHierarchy.
			if (mb.enabled && !mb.onEnabled) { if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); } mb.onEnabled = true; Call(mb, "OnEnable"); }
			else if (!mb.enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				GameObject[] tree = go.Tree(true).ToArray();
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) Forget(c);
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (o is Component c)
			{
				// Unity refuses to destroy a Transform and logs an error, but this stub destroys
				// the whole GameObject instead.
				if (c is Transform) { DestroyNow(c.go); return; }
				if (c is MonoBehaviour mb)
				{
					if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				Forget(c);
				if (c.go != null) c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				foreach (Coroutine co in coroutines.Where(x => x.owner == mb).ToArray()) co.Stop();
			}
		}

		internal static void FlushDestroys()
		{
			while (true)
			{
				var due = pendingDestroy.Where(p => p.Value <= Time.time + 1e-4f).ToList();
				if (due.Count == 0) return;
				pendingDestroy.RemoveAll(p => due.Contains(p));
				foreach (var p in due) DestroyNow(p.Key);
			}
		}

		// ---- serialized fields ----
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool builtin = t.Namespace == "UnityEngine" && t != typeof(Behaviour) && t != typeof(Transform);
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!builtin && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!builtin && !IsSerializable(f.FieldType)) continue;
					yield return f;
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsPlain(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsPlain(t.GetGenericArguments()[0]);
			return IsPlain(t);
		}
		static bool IsPlain(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return IsCustomClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
		}
		static bool IsCustomClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		internal static readonly HashSet<(object, FieldInfo)> keepNull = new HashSet<(object, FieldInfo)>();	// fields a file sets to null on purpose

		// Fills null serialized fields as Unity's loader does; makeChildren (scene/prefab files) also gives
		// a null GameObject/Component field a blank child object named after the field.
		internal static void FillDefaults(object o, GameObject makeChildren, int depth)
		{
			// Nesting stops after seven levels here, while Unity's serializer goes down to ten.
			if (o == null || depth > 7) return;
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null && keepNull.Contains((o, f))) continue;
				if (v != null && !(v is Object uo && !uo)) { if (IsCustomClass(t)) FillDefaults(v, null, depth + 1); continue; }
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
				else if (IsCustomClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					v = Activator.CreateInstance(t, true);
					FillDefaults(v, null, depth + 1);
				}
				else if (makeChildren != null && f.DeclaringType.Assembly != typeof(Object).Assembly && (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)))
				{
					// Unity itself leaves such an unassigned reference field null, so the blank
					// child object is this stub's own addition.
					var child = new GameObject(f.Name, true);
					child.asset = makeChildren.asset;
					child.transform.parentT = makeChildren.transform;
					makeChildren.transform.children.Add(child.transform);
					v = t == typeof(GameObject) ? (object)child : Add(child, t, true);
				}
				else continue;
				f.SetValue(o, v);
			}
		}

		// A [Serializable] value as Unity builds it: by its parameterless constructor when it has one, else without a constructor.
		internal static object NewSerialized(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneNode(src, null, map, pairs);
			clone.name = src.name + "(Clone)";
			clone.transform.localPosition = pos ?? src.transform.position;
			clone.transform.localRotation = rot ?? src.transform.rotation;
			foreach (var p in pairs)
				foreach (FieldInfo f in SerializedFields(p.Key.GetType()))
					f.SetValue(p.Value, Copy(f.GetValue(p.Key), map, 0));
			if (clone.activeInHierarchy) Activate(clone);
			return map[original];
		}

		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
			g.selfActive = src.selfActive;
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform, s = src.transform;
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.components)
			{
				if (c.destroyed || c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = g;
				g.components.Add(nc);
				if (nc is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform ch in s.children.ToArray())
				if (!ch.destroyed) CloneNode(ch.go, t, map, pairs);
			return g;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 10) return v;
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(Copy(e, map, depth + 1));
				return r;
			}
			if (IsCustomClass(t) || (t.IsValueType && t.Namespace != "UnityEngine"))
			{
				object r = t.IsValueType ? v : NewSerialized(t);
				foreach (FieldInfo f in SerializedFields(t)) f.SetValue(r, Copy(f.GetValue(v), map, depth + 1));
				return r;
			}
			return v;
		}
	}
}

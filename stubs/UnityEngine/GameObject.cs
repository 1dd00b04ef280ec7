// Stand-in for Unity's engine part: GameObject (components, activation, messages, lookup by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, keep, asset;
		Transform tr;
		/// <summary>
		/// Any string is taken as a tag here, where Unity throws when a tag not defined in the
		/// project is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool building)
		{
			this.name = name;
			World.objects.Add(this);
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && !destroyed && !asset && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
				// Active through all parents; unlike activeInHierarchy, also true inside a prefab template.
		internal bool ChainActive { get { return selfActive && !destroyed && (tr.parentT == null || tr.parentT.go.ChainActive); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			World.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(World.FindType(className)); }
		public Component AddComponent(Type type)
		{
			int before = components.Count;
			Component c = World.Add(this, type, true);
			if (activeInHierarchy) World.Activate(components.Skip(before).ToArray());
			return c;
		}

		public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !ChainActive) yield break;
			yield return this;
			foreach (Transform child in tr.children.ToArray())
				foreach (GameObject g in child.go.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { object c = GetComponentInChildren(typeof(T)); return c == null ? default(T) : (T)c; }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!World.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/")) return Player.Find(name.TrimStart('/'));
			return World.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && go != null && go.activeInHierarchy) World.EnabledChanged(mb);
			}
		}
	}
}

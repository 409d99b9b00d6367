// Stand-in for the Unity engine: GameObject (components, active state, tag, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf0 = true, template;
		Transform _transform;
		/// <summary>
		/// Any string can be stored here, while Unity throws when a script assigns a tag that its
		/// tag list does not define.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			template = Resources.building > 0;
			_transform = (Transform)AddRaw(typeof(Transform));
			if (!template) EngineHost.live.Add(this);
		}
		internal bool isLive { get { return !template && !destroyed; } }
		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf0; } }
		public bool activeInHierarchy { get { return activeSelf0 && (_transform.parent0 == null || _transform.parent0.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (activeSelf0 == value) return;
			activeSelf0 = value;
			EngineHost.Refresh(this);
		}
		public static GameObject Find(string name)
		{
			// Matches the whole name only, unlike Unity, which reads a name containing a slash as
			// a path down the hierarchy.
			foreach (GameObject g in EngineHost.live) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour m) EngineHost.Call(m, methodName, value);
		}
		public bool CompareTag(string tag) { return this.tag == tag; }
		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject0 = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type componentType)
		{
			Component c = AddRaw(componentType);
			if (c is MonoBehaviour m) EngineHost.RefreshOne(m);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (Transform ch in transform.children)
				if ((t = ch.gameObject.GetComponentInChildren<T>()) != null) return t;
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { var l = new List<T>(); Collect(typeof(T), l); return l.ToArray(); }
		public Component[] GetComponentsInChildren(Type type) { var l = new List<Component>(); Collect(type, l); return l.ToArray(); }
		void Collect<T>(Type type, List<T> l)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components) if (type.IsInstanceOfType(c)) l.Add((T)(object)c);
			foreach (Transform ch in transform.children) ch.gameObject.Collect(type, l);
		}
	}
}

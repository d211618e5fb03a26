// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, tag, layer).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_ActiveCached;    // active state for which messages were last sent
		[NonSerialized] internal bool m_IsPrefab;
		[NonSerialized] internal bool m_KeepOnLoad;
		[NonSerialized] internal bool m_Dying;

		/// <summary>
		/// Any string is accepted here, whereas Unity rejects a tag that is not defined in the
		/// project with an error.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// No range check here, whereas Unity accepts only layers 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			if (inScene)
			{
				Runtime.roots.Add(this);
				m_ActiveCached = Runtime.hold == 0;
			}
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				if (p == null) return !m_IsPrefab;
				return p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Runtime.RefreshActive(this);
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour) Runtime.behaviours.Add((MonoBehaviour)c);
			if (c is Collider) Runtime.colliders.Add((Collider)c);
			if (c is Camera) Runtime.cameras.Add((Camera)c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type != null && GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			Runtime.ComponentAdded(c);
			return c;
		}

		// The class is looked up by name in the loaded assemblies.
		public Component AddComponent(string className)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(className, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
			}
			Debug.LogError("AddComponent: no class named " + className);
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) return;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectInChildren(child.gameObject, includeInactive, list);
		}

		/// <summary>
		/// A tag that is not defined gives null here, whereas Unity throws an exception.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Runtime.AllSceneObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}

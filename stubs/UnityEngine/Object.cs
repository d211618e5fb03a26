// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (name, Destroy, Instantiate, Unity's == null).
using System;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal bool m_DestroyPending;

		public Object() { }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Removed at the end of the frame (OnDisable, OnDestroy); until then it still answers != null.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			Runtime.pendingDestroy.Add(obj);
		}

		/// <summary>
		/// Unity keeps only root objects this way and warns for others; this stub instead marks the
		/// root of the given object's hierarchy, so the whole hierarchy is kept.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Runtime.AllSceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public static Object Instantiate(Object original)
		{
			return Runtime.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Runtime.Instantiate(original, true, position, rotation);
		}

		// Copy of a plain asset (not a GameObject or Component).
		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_Destroyed = false;
			copy.m_DestroyPending = false;
			return copy;
		}
	}
}

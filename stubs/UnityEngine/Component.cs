// Stand-in for the Unity engine (UnityEngine): Component and Behaviour (the gameObject link, tag, GetComponent, shortcut properties, enabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_EnableSent;   // OnEnable sent and no OnDisable since

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

		internal override string GetName() { return m_GameObject == null ? base.GetName() : m_GameObject.name; }
		internal override void SetName(string value) { if (m_GameObject == null) base.SetName(value); else m_GameObject.name = value; }

		/// <summary>
		/// Read-only in this stub, whereas Unity's Component.tag can also be set, which changes the
		/// GameObject's tag.
		/// </summary>
		public string tag
		{
			get { return m_GameObject.tag; }
		}

		/// <summary>
		/// A tag that is not defined just gives false here, whereas Unity reports an error.
		/// </summary>
		public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// Built-in components react here to being enabled / disabled (e.g. AudioSource.playOnAwake).
		internal virtual void EngineOnEnable() { }
		internal virtual void EngineOnDisable() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Runtime.RefreshEnabled(this);
			}
		}
	}
}

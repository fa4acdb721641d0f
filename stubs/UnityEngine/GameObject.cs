// Stand-in for the Unity engine, written for this project: GameObject, a named, tagged holder of
// components, with its active state and the Unity 4 component shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelfField = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] Transform m_Transform;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return activeSelfField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		// Part of the running scene: not a prefab, not destroyed.
		internal bool inScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

		public void SetActive(bool value)
		{
			if (value == activeSelfField) return;
			activeSelfField = value;
			if (value) Engine.Wake(this);
			else Engine.StopCoroutines(this);
		}

		/// <summary>
		/// Only the tag string is compared, so a tag that is not defined gives false in this stub,
		/// unlike Unity, which reports an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			Engine.Register(c);
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour) Engine.Wake(this);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Calls a message such as OnCollisionEnter on each live script of this object.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && b.IsLive) Engine.Call(b, methodName, value);
		}
	}
}

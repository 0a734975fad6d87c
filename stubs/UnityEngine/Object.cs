// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
// Only what the game and the host call. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		[SerializeField] string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			go.transform.root.gameObject.dontDestroy = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		[SerializeField] bool m_Active = true;
		internal bool dontDestroy, isPrefab;

		public GameObject(string name) : this(name, true) {}
		internal GameObject(string name, bool register) {
			this.name = name;
			Attach(new Transform());
			if (register) Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Unlike Unity, which moves DontDestroyOnLoad objects into a scene of their own, every
		/// object in this stub reports the loaded scene's name.
		/// </summary>
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(Engine.sceneName); } }

		public void SetActive(bool value) {
			m_Active = value;
			// Deactivating stops the coroutines of every behaviour that is no longer active.
			if (!value) foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true)) Engine.StopAll(mb);
		}

		internal T Attach<T>(T c) where T : Component {
			c.m_GameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return Attach((T)Activator.CreateInstance(typeof(T), true)); }

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> found, bool includeInactive) {
			foreach (Component c in go.components) if (c is T t) found.Add(t);
			foreach (Transform child in go.transform)
				if (includeInactive || child.gameObject.activeInHierarchy) Collect(child.gameObject, found, includeInactive);
		}

		/// <summary>The first active object of the loaded scene (or a surviving one) with this name.</summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects)
				if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	}

	public class Transform : Component, IEnumerable {
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		[SerializeField] Vector3 m_Forward = new Vector3(0, 0, 1);
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 position {
			// Here the world position is only the parent's position plus the local offset. Unlike
			// Unity, the parent's rotation and scale are not applied, so the setter and SetParent
			// keep a world position by plain subtraction.
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}
		/// <summary>The object's own z axis; its x axis lies square to it in the ground plane.</summary>
		public Vector3 forward { get { return m_Forward; } set { m_Forward = value; } }
		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			Vector3 world = position;
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public void Translate(float x, float y, float z) {
			// Unlike Unity, whose Translate moves along the object's rotated local axes, this stub
			// takes the right axis in the ground plane from forward and uses world up for y. With
			// forward (0,0,1), right is (1,0,0), so Translate(2,0,3) adds (2,0,3).
			Vector3 right = new Vector3(m_Forward.z, 0, -m_Forward.x);
			position = position + right * x + new Vector3(0, y, 0) + m_Forward * z;
		}
	}
}

// Stand-in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// A Transform is queued like any component, and DestroyNow then removes it from its
		/// object; Unity refuses to destroy a Transform and logs an error.
		/// </summary>
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.m_keep = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are collected, so asking for GameObject gives an empty array; Unity
			// returns the active GameObjects.
			List<Component> found = new List<Component>();
			foreach (GameObject go in Engine.AllObjects())
				if (go.activeInHierarchy) found.AddRange(go.m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed));
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		/// <summary>Clones the original's whole hierarchy; references inside it point at the clones.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneObject(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			clone.transform.m_localPosition = source.transform.position;
			clone.transform.m_localRotation = source.transform.rotation;
			clone.transform.m_localScale = source.transform.lossyScale;
			clone.name = source.name + "(Clone)";
			Engine.AddRoot(clone);
			if (clone.m_active) Engine.Wake(clone);
			return map[original];
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.layer = source.layer;
			go.m_active = source.m_active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.m_localPosition = source.transform.m_localPosition;
			go.transform.m_localRotation = source.transform.m_localRotation;
			go.transform.m_localScale = source.transform.m_localScale;
			if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
			foreach (Component c in source.m_components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_children) CloneObject(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			// Every declared instance field is copied, private unserialized ones included, and
			// only arrays and generic lists get new containers while other reference objects stay
			// shared; Unity's Instantiate copies only serialized fields, so a plain private field
			// in a Unity clone keeps its initial value.
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, MapValue(f.GetValue(from), map));
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_keep;
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool atRoot)
		{
			this.name = name;
			transform = new Transform();
			transform.m_gameObject = this;
			m_components.Add(transform);
			if (atRoot) Engine.AddRoot(this);
		}

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get { return m_active && !m_destroyed && (transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			if (value && activeInHierarchy) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (activeInHierarchy) Engine.WakeComponent(c);
			return c;
		}

		public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).m_destroyed); }

		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c) return c;
			foreach (Transform child in transform.m_children.ToList())
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found)
		{
			if (!activeInHierarchy) return;
			found.AddRange(m_components.OfType<T>());
			foreach (Transform child in transform.m_children) child.gameObject.CollectInChildren(found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in m_components.ToList())
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
				// A message that no component handles is silently dropped; Unity's SendMessage
				// with its default options logs an error when there is no receiver.
				if (m != null) Engine.Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : new object[0]);
			}
		}

		public static GameObject Find(string name)
		{
			// The name is matched whole, so a slash in it never walks the hierarchy; Unity's Find
			// reads a slash-separated name as a path.
			return Engine.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken, m_started;
		internal int m_wakeFrame;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal int m_resumeFrame;
		internal float m_resumeTime;
		internal WWW m_www;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// The routine starts even on an inactive object; Unity refuses to start a coroutine
			// there and logs an error.
			Coroutine co = new Coroutine { m_owner = this, m_routine = routine };
			Engine.StepCoroutine(co);
			return co;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		/// <summary>Setting the parent keeps the world position, rotation and scale, as Unity does.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (m_parent != null) m_parent.m_children.Remove(this);
				else Engine.RemoveRoot(gameObject);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				else Engine.AddRoot(gameObject);
				position = pos;
				rotation = rot;
				m_localScale = value == null ? scale : Vector3.Divide(scale, value.lossyScale);
			}
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return Vector3.Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
		}

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Rotate(Vector3 axis, float angle) { m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis); }

		public int childCount { get { return m_children.Count; } }

		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }
	}
}

// Stand-in for the engine's object model: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Engine.Instantiate(original);
			Transform t = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			var t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) { Engine.SetActive(this, value); }
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			if (type == typeof(RectTransform))
			{
				if (transform is RectTransform) return transform;
				return Engine.ReplaceTransform(this);
			}
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>()
		{
			if (!activeInHierarchy) return new T[0];
			return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			var c = GetComponent(typeof(T));
			if (c != null) return (T)(object)c;
			foreach (var child in transform.children)
			{
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		internal bool awoken, started, enabledSent;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		/// <summary>
		/// Inactive game objects are searched too, while Unity's GetComponentInParent without
		/// includeInactive skips them; destroyed components are skipped here.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { Engine.SetEnabled(this, value); } }
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	/// <summary>A 2D transform: local position, rotation about z and scale under a parent.</summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		internal float localAngle;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform GetChild(int index) { return children[index]; }

		internal float WorldAngle { get { return localAngle + (parentTransform == null ? 0 : parentTransform.WorldAngle); } }
		internal Vector3 LossyScale
		{
			get
			{
				if (parentTransform == null) return localScale;
				Vector3 p = parentTransform.LossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		static Vector3 Turn(Vector3 v, float degrees)
		{
			double rad = degrees * Math.PI / 180.0;
			float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position
		{
			get
			{
				if (parentTransform == null) return localPosition;
				Vector3 s = parentTransform.LossyScale;
				// The parent's scale and rotation never touch z, so world z is the parent's z plus
				// the local z; Unity also scales z by the parent's z scale.
				Vector3 scaled = new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z);
				return parentTransform.position + Turn(scaled, parentTransform.WorldAngle);
			}
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.LossyScale;
				Vector3 v = Turn(value - parentTransform.position, -parentTransform.WorldAngle);
				localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), v.z);
			}
		}

		public Vector3 eulerAngles
		{
			// Here x and y are always 0, because rotation exists only about z; z is normalised to
			// the range 0 up to 360, as in Unity.
			get { float a = WorldAngle % 360f; return new Vector3(0, 0, a < 0 ? a + 360f : a); }
			set { localAngle = value.z - (parentTransform == null ? 0 : parentTransform.WorldAngle); }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(0, 0, eulerAngles.z); }
			set { eulerAngles = value.eulerAngles; }
		}

		/// <summary>
		/// Only the z angle is added, as a local turn; Unity's Rotate also applies the x and y
		/// angles.
		/// </summary>
		public void Rotate(Vector3 eulers) { localAngle += eulers.z; }
		public Vector3 TransformDirection(Vector3 direction) { return Turn(direction, WorldAngle); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = LossyScale;
			float angle = WorldAngle;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				localAngle = angle - (p == null ? 0 : p.WorldAngle);
				Vector3 ps = p == null ? Vector3.one : p.LossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		/// <summary>
		/// Only direct children are matched, by exact name, so a path such as "a/b", which Unity
		/// walks down the hierarchy, finds nothing here.
		/// </summary>
		public Transform Find(string childName)
		{
			foreach (var c in children)
				if (!c.destroyed && c.name == childName) return c;
			return null;
		}
	}

	/// <summary>Anchored position is kept as the local position; the rectangle's size is sizeDelta.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// The rectangle is always centred on the transform, with size sizeDelta; Unity also
		/// derives it from anchors and pivot, so stretched anchors or an off-centre pivot give
		/// other values there.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}

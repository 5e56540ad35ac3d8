// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). No scene is loaded: Transform.Find and GetComponent yield blank objects where
// a scene would have held them. A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum Space { World, Self }

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		// Removes the object at once (or after t seconds of game time); from then on it equals null.
		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		Transform ownTransform;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfValue || destroyed) return false;
				Transform parent = ownTransform.parentTransform;
				return parent == null || parent.owner.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		// The first object with that name that is active, as in the engine; null where none is.
		public static GameObject Find(string name)
		{
			foreach (GameObject o in Engine.all)
			{
				if (!o.destroyed && o.name == name && o.activeInHierarchy) return o;
			}
			return null;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is Transform) ownTransform = (Transform)c;
		}

		// A Transform of another kind (a RectTransform) takes the place of the present one, with its
		// parent, children and local values.
		internal void ReplaceTransform(Transform replacement)
		{
			Transform old = ownTransform;
			replacement.owner = this;
			replacement.localPosition = old.localPosition;
			replacement.localRotation = old.localRotation;
			replacement.localScale = old.localScale;
			replacement.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
			{
				List<Transform> siblings = old.parentTransform.children;
				siblings[siblings.IndexOf(old)] = replacement;
			}
			replacement.children.AddRange(old.children);
			foreach (Transform child in replacement.children) child.parentTransform = replacement;
			old.children.Clear();
			old.parentTransform = null;
			old.destroyed = true;
			components[components.IndexOf(old)] = replacement;
			ownTransform = replacement;
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType.IsInstanceOfType(ownTransform)) return ownTransform;
				Transform replacement = (Transform)Engine.Create(componentType);
				ReplaceTransform(replacement);
				return replacement;
			}
			Component c = (Component)Engine.Create(componentType);
			Attach(c);
			if (c is MonoBehaviour && activeInHierarchy) Engine.Awaken((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// The component of that type; where the object has none, a blank one is added, as the scene would
		// have held it.
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
			return AddComponent(type);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		// Only those it has: none are added.
		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value); }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner != null ? owner.transform : null; } }

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public Collider collider { get { return owner.collider; } }

		public Renderer renderer { get { return owner.renderer; } }

		public Camera camera { get { return owner.GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		// The first step runs at once; the rest run after Update, frame by frame.
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		// Runs the instance method of that name (public or not) that takes no argument.
		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, null, false); }

		// Runs the instance method of that name (public or not) that takes one argument.
		public Coroutine StartCoroutine(string methodName, object value) { return Engine.StartCoroutine(this, methodName, value, true); }

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }

		// Stops every coroutine of this behaviour started by that name.
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }

		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }

		// Scale through the parent chain; rotation between the levels is not taken into account.
		public Vector3 lossyScale { get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Divide(unrotated.x, localScaleValue.x), Divide(unrotated.y, localScaleValue.y), Divide(unrotated.z, localScaleValue.z));
		}

		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		// Setting the parent keeps the world position, rotation and scale, as in the engine.
		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == this || (object)parent == parentTransform) return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool was = owner.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				if (parent == null) localScaleValue = worldScale;
				else
				{
					Vector3 parentScale = parent.lossyScale;
					localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				}
			}
			Engine.ActiveChanged(owner, was);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
		}

		// The child at that path ("A/B/C"); where the scene would have held it, blank children are made
		// along the path and kept.
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part) { next = child; break; }
				}
				if (next == null)
				{
					next = new GameObject(part).transform;
					next.SetParent(current, false);
				}
				current = next;
			}
			return current;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, worldUp);
		}

		// The children as they are when the loop begins, so a loop may destroy or move them.
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}

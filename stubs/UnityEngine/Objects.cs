// Plain stand-in for the Unity engine (UnityEngine), not Unity's code: objects, components and the
// messages Unity sends to scripts, with only the members the game calls. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object counts as false and equals null.
		public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Only game objects are destroyed here; the scripts destroy nothing else.
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject)
				gameObject.Destroy();
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		// Copies the name only: the one original here is the blank placeholder of missing art.
		public static GameObject Instantiate(GameObject original)
		{
			return new GameObject(original.name + "(Clone)");
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (inScene)
				all.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public bool CompareTag(string tag) { return this.tag == tag; }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		// Fills the serialized fields, then sends Awake and OnEnable if the object is active. A
		// RectTransform added here sits beside the object's Transform.
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			Serializer.Fill(component);
			MonoBehaviour script = component as MonoBehaviour;
			if (script != null && activeInHierarchy)
				script.Live(true);
			return component;
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (wasActive != activeInHierarchy)
				Propagate(!wasActive);
		}

		// Calls the method on every script of this object that has it; an IEnumerator result runs
		// as a coroutine.
		public void SendMessage(string methodName, object value = null)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				script.Send(methodName, args);
		}

		internal void Propagate(bool active)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				script.Live(active);
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.Propagate(active);
		}

		internal void Destroy()
		{
			if (activeInHierarchy)
				Propagate(false);
			if (transform.parent)
				transform.parent.children.Remove(transform);
			Remove(true);
		}

		internal void Remove(bool sendOnDestroy)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				if (sendOnDestroy && script.awoken)
					script.Send("OnDestroy");
			components.ForEach(c => c.destroyed = true);
			destroyed = true;
			all.Remove(this);
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Remove(sendOnDestroy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }

		internal void Live(bool active)
		{
			if (active && !awoken)
			{
				awoken = true;
				Send("Awake");
			}
			Send(active ? "OnEnable" : "OnDisable");
		}

		// Finds the message by name, private ones included, on the most derived class that has it.
		internal void Send(string methodName, params object[] args)
		{
			for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
				if (method == null)
					continue;
				try
				{
					IEnumerator routine = method.Invoke(this, args) as IEnumerator;
					if (routine != null)
						StartCoroutine(routine);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return;
			}
		}
	}

	// Positions are kept as given: moving a parent does not move its children.
	public class Transform : Component
	{
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform newParent)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
		}

		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string childName) { return children.FirstOrDefault(c => c.gameObject.name == childName); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}

	public class RectTransform : Transform { }
	public class Collider : Component { }
	public class Rigidbody : Component { }
	public class Light : Component { }

	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider { get; private set; }
	}

	// Plays no animation: it only holds the speed the scripts set.
	public class Animator : Component
	{
		public float speed = 1f;
		public void Play(string stateName, int layer, float normalizedTime) { }
	}

	// Fills the fields as Unity's serializer leaves them: a null List or array becomes empty and a
	// null [Serializable] plain class gets a new instance.
	internal static class Serializer
	{
		internal static void Fill(object target)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type fieldType = field.FieldType;
					if (field.GetValue(target) != null || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						continue;
					if (fieldType.IsArray)
						field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
					else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
						field.SetValue(target, Activator.CreateInstance(fieldType));
					else if (fieldType.IsClass && !fieldType.IsGenericType && fieldType.IsSerializable && !typeof(Object).IsAssignableFrom(fieldType) && fieldType != typeof(string))
						field.SetValue(target, Activator.CreateInstance(fieldType, true));
				}
			}
		}
	}
}

// Stand-in for Unity's object model: Object (with Unity's null semantics), GameObject, Component,
// Behaviour, MonoBehaviour (messages and coroutines) and SendMessage. Instantiate copies a whole
// hierarchy; Destroy is deferred to the end of the frame (see Host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string myName = string.Empty;
		internal bool myDestroyed;

		public virtual string name { get { return myName; } set { myName = value; } }

		static bool IsNull(Object o) { return ((object)o) == null || o.myDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>Copies a GameObject hierarchy (or the one a component sits on) into the scene.</summary>
		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component)
			{
				return ((GameObject)Instantiate(((Component)original).gameObject)).GetComponent(original.GetType());
			}
			// An Object that is neither a GameObject nor a Component comes back here as the same
			// instance, whereas Unity's Instantiate makes a new copy of it.
			if (!(original is GameObject)) return original;
			GameObject copy = Host.Clone((GameObject)original);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj) { Host.Destroy(obj); }
		public static void DestroyObject(Object obj) { Host.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.myKeep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> myComponents = new List<Component>();
		internal bool myActive = true;
		internal bool myKeep;
		internal bool myIsTemplate;
		Transform myTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			this.name = name;
			myIsTemplate = template;
			myTransform = new Transform();
			myTransform.myGameObject = this;
			myComponents.Add(myTransform);
			if (!template) Host.Register(this);
		}

		public Transform transform { get { return myTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return myActive; } }
		public bool activeInHierarchy
		{
			get { return myActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			myActive = value;
			if (!was && activeInHierarchy && !myIsTemplate) Host.Awaken(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.myGameObject = this;
			myComponents.Add(c);
			if (!myIsTemplate && activeInHierarchy) Host.Awaken(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in myComponents)
			{
				if (!c.myDestroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) return null;
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list) where T : Component
		{
			if (!activeInHierarchy) return;
			foreach (Component c in myComponents)
			{
				if (!c.myDestroyed && c is T) list.Add((T)c);
			}
			foreach (Transform child in transform) child.gameObject.CollectInChildren(list);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : null;
				if (found != null) return found;
			}
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Host.SendMessage(this, methodName, false, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Host.SendMessage(this, methodName, true, value, options);
		}

		/// <summary>Finds an active object by its literal name ("Code/Game" finds the object named so).</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is only compared as a whole name here, whereas Unity treats it
			// as a path through the hierarchy.
			foreach (GameObject go in Host.Objects)
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws a UnityException.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.Objects)
			{
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			}
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject myGameObject;
		internal bool myAwoken;
		internal bool myStarted;

		public GameObject gameObject { get { return myGameObject; } }
		public Transform transform { get { return myGameObject.transform; } }
		public override string name { get { return myGameObject.name; } set { myGameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return myGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return myGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() where T : Component { return myGameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { myGameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { myGameObject.SendMessage(methodName, value, options); }

		/// <summary>Called on the copy that Instantiate makes of an engine component, to unshare its collections.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		bool myEnabled = true;

		/// <summary>
		/// The setter only stores the flag here, whereas Unity calls OnEnable or OnDisable on a
		/// MonoBehaviour when enabled changes.
		/// </summary>
		public bool enabled { get { return myEnabled; } set { myEnabled = value; } }
	}

	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator myRoutine;
		internal string myMethodName;
		internal MonoBehaviour myOwner;
		internal object myWaitFor;
		internal bool myDone;

		internal override bool keepWaiting { get { return !myDone; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool myDone;

		public bool isDone { get { return myDone; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 in this stub, whereas Unity reports values in
		/// between while the operation runs.
		/// </summary>
		public float progress { get { return myDone ? 1f : 0f; } }
		internal override bool keepWaiting { get { return !myDone; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> myCoroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, 0);
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { myRoutine = routine, myMethodName = methodName, myOwner = this };
			myCoroutines.Add(co);
			Host.Step(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in myCoroutines.ToArray())
			{
				if (co.myMethodName == methodName)
				{
					co.myDone = true;
					myCoroutines.Remove(co);
				}
			}
		}
	}
}

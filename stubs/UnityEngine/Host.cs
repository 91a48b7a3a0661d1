// Not a Unity type: the host's side of this engine stand-in. The host (examples/Player) or a test
// calls Host.Frame(deltaTime) once a frame: pending Starts, FixedUpdate, Update, coroutines, OnGUI
// with this frame's input, then the deferred destroys and a level load. It also keeps the scene's
// objects, runs the messages by name and copies hierarchies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> theObjects = new List<GameObject>();
		static readonly List<Object> theDestroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> theMethods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> theTypes = new Dictionary<string, Type>();
		static AsyncOperation thePendingLoad;
		static int thePendingLevel = -1;

		/// <summary>The level of the last finished Application.LoadLevelAsync, -1 before any.</summary>
		public static int loadedLevel = -1;
		public static int frameCount;

		internal static List<GameObject> Objects { get { return theObjects; } }

		internal static void Register(GameObject go) { theObjects.Add(go); }

		/// <summary>Forgets every object and all input and engine state, as a fresh process would start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in theObjects.ToArray()) Kill(go);
			theObjects.Clear();
			theDestroyQueue.Clear();
			thePendingLoad = null;
			thePendingLevel = -1;
			loadedLevel = -1;
			frameCount = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.Clear();
			GUI.Reset();
			PlayerPrefs.Reload();
			AndroidJavaObject.Reset();
		}

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			frameCount++;
			RunStarts();
			// FixedUpdate runs once per Frame with that frame's deltaTime in this stub, while
			// Unity runs it zero or more times per frame at its own fixed timestep.
			Broadcast("FixedUpdate");
			Broadcast("Update");
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
			{
				foreach (Coroutine co in mb.myCoroutines.ToArray())
				{
					if (co.myWaitFor == null || !Waiting(co.myWaitFor)) Step(co);
				}
			}
			GUI.BeginFrame();
			Broadcast("OnGUI");
			FlushDestroys();
			// A level load asked for during this frame finishes at the end of the same frame here,
			// while Unity's asynchronous load finishes in a later frame and then sends
			// OnLevelWasLoaded, which this stub never sends.
			if (thePendingLoad != null) FinishLoad();
			Input.Clear();
		}

		/// <summary>Runs frames of 1/60 s for the given seconds.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 1f / 60) Frame(1f / 60);
		}

		static bool Waiting(object wait)
		{
			if (wait is YieldInstruction) return ((YieldInstruction)wait).keepWaiting;
			if (wait is WWW) return !((WWW)wait).isDone;
			return false;
		}

		internal static void Step(Coroutine co)
		{
			if (co.myDone) return;
			bool more;
			try
			{
				more = co.myRoutine.MoveNext();
			}
			catch (Exception e)
			{
				co.myDone = true;
				co.myOwner.myCoroutines.Remove(co);
				Debug.LogException(e);
				return;
			}
			if (!more)
			{
				co.myDone = true;
				co.myOwner.myCoroutines.Remove(co);
				return;
			}
			object cur = co.myRoutine.Current;
			if (cur is IEnumerator) cur = co.myOwner.StartCoroutine((IEnumerator)cur);
			co.myWaitFor = cur;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (Component c in LiveComponents())
				{
					if (c.myAwoken && !c.myStarted && Enabled(c))
					{
						c.myStarted = true;
						any = true;
						Invoke(c, "Start", false, null);
					}
				}
				if (!any) break;
			}
		}

		static bool Enabled(Component c) { return !(c is Behaviour) || ((Behaviour)c).enabled; }

		static void Broadcast(string message)
		{
			foreach (Component c in LiveComponents())
			{
				if (c.myStarted && Enabled(c) && !c.myDestroyed && c.gameObject.activeInHierarchy) Invoke(c, message, false, null);
			}
		}

		/// <summary>Sends a message to every live object, as Unity does for OnApplicationPause.</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (Component c in LiveComponents())
			{
				if (c.gameObject.activeInHierarchy) Invoke(c, message, true, value);
			}
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in theObjects.ToArray())
			{
				if (go.myDestroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.myComponents.ToArray())
				{
					if (c is MonoBehaviour && !c.myDestroyed) list.Add(c);
				}
			}
			return list;
		}

		static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in LiveComponents()) if (c is T) list.Add((T)c);
			return list;
		}

		/// <summary>Runs Awake on each component of go and its active children that has not woken yet.</summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy || go.myDestroyed) return;
			foreach (Component c in go.myComponents.ToArray()) Awaken(c);
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		internal static void Awaken(Component c)
		{
			if (c.myAwoken) return;
			c.myAwoken = true;
			if (c is MonoBehaviour) Invoke(c, "Awake", false, null);
		}

		internal static void SendMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.myComponents.ToArray())
			{
				if (c is MonoBehaviour && !c.myDestroyed) received |= Invoke(c, name, hasValue, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				// Unity reports a missing receiver as an error, while this stub writes it as a
				// plain log line.
				Debug.Log("SendMessage " + name + " has no receiver!");
			}
		}

		/// <summary>Calls the method of that name: with a value, its one-parameter form, else the zero-parameter one.</summary>
		static bool Invoke(Component c, string name, bool hasValue, object value)
		{
			MethodInfo m = hasValue ? FindMethod(c.GetType(), name, 1) : null;
			if (m != null && value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
			object[] args = null;
			if (m != null) args = new object[] { value };
			else m = FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (theMethods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
				}
			}
			theMethods[key] = found;
			return found;
		}

		/// <summary>Finds a component type by its class name in any loaded assembly.</summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (theTypes.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
			}
			if (found == null) throw new TypeLoadException("No component type named " + name);
			theTypes[name] = found;
			return found;
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !theDestroyQueue.Contains(obj)) theDestroyQueue.Add(obj);
		}

		static void FlushDestroys()
		{
			Object[] queue = theDestroyQueue.ToArray();
			theDestroyQueue.Clear();
			foreach (Object obj in queue)
			{
				if (obj is GameObject) Kill((GameObject)obj);
				else if (obj is Component)
				{
					Component c = (Component)obj;
					c.myDestroyed = true;
					c.gameObject.myComponents.Remove(c);
				}
				else if (obj != null) obj.myDestroyed = true;
			}
		}

		/// <summary>
		/// Neither Kill nor the component branch of FlushDestroys sends OnDisable or OnDestroy,
		/// unlike Unity, which sends OnDestroy to each script that is destroyed.
		/// </summary>
		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform) Kill(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.myChildren.Remove(go.transform);
			foreach (Component c in go.myComponents) c.myDestroyed = true;
			go.myDestroyed = true;
			theObjects.Remove(go);
		}

		internal static AsyncOperation LoadLevel(int index)
		{
			thePendingLoad = new AsyncOperation();
			thePendingLevel = index;
			return thePendingLoad;
		}

		/// <summary>Scenes are not written: a load clears every object not kept by DontDestroyOnLoad and adds none.</summary>
		static void FinishLoad()
		{
			foreach (GameObject go in theObjects.ToArray())
			{
				if (go.transform.parent == null && !go.myKeep) Kill(go);
			}
			loadedLevel = thePendingLevel;
			Debug.Log("Loaded level " + thePendingLevel);
			thePendingLoad.myDone = true;
			thePendingLoad = null;
		}

		/// <summary>Copies go and its children with their components; references inside the copy point at the copies.</summary>
		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is MonoBehaviour) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			Awaken(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.myActive = source.myActive;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				parent.myChildren.Add(go.transform);
				SetParentRaw(go.transform, parent);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.myComponents)
			{
				if (c is Transform || c.myDestroyed) continue;
				Component nc;
				if (c is MonoBehaviour) nc = (Component)Activator.CreateInstance(c.GetType());
				else
				{
					nc = (Component)theClone.Invoke(c, null);
					nc.OnCloned();
				}
				nc.myGameObject = go;
				nc.myAwoken = false;
				nc.myStarted = false;
				nc.myDestroyed = false;
				go.myComponents.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static readonly MethodInfo theClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly FieldInfo theParentField = typeof(Transform).GetField("myParent", BindingFlags.Instance | BindingFlags.NonPublic);

		static void SetParentRaw(Transform t, Transform parent) { theParentField.SetValue(t, parent); }

		/// <summary>Copies the public fields of a script, as Unity copies its serialized fields.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Type baseType = typeof(MonoBehaviour);
			for (Type t = from.GetType(); t != baseType; t = t.BaseType)
			{
				// Only public, non-readonly fields are copied here, while Unity also copies
				// private fields marked SerializeField. A field holding a plain class instance
				// ends up shared between the original and the copy, while Unity gives the copy its
				// own instance of a serializable class.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}

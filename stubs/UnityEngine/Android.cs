// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable).
// The phone's Java side is not rebuilt: each call is logged (class, method, arguments) and kept in
// AndroidJavaObject.calls; a call returns the type's default, or a new AndroidJavaObject where one
// is asked for, so a Java list has size 0 (no other apps installed). A runnable handed to
// runOnUiThread runs at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every call made on the Java side, as "class.method(arguments)".</summary>
		public static List<string> calls = new List<string>();

		protected string myClassName;

		internal AndroidJavaObject(string className) { myClassName = className; }

		object Record<T>(string method, object[] args)
		{
			string line = myClassName + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")";
			calls.Add(line);
			Debug.Log("[Java] " + line);
			if (args != null)
			{
				foreach (object a in args)
				{
					if (a is AndroidJavaRunnable) ((AndroidJavaRunnable)a)();
				}
			}
			if (typeof(T) == typeof(AndroidJavaObject)) return new AndroidJavaObject(myClassName + "." + method);
			return default(T);
		}

		public FieldType Get<FieldType>(string fieldName) { return (FieldType)Record<FieldType>(fieldName, null); }
		public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)Record<FieldType>(fieldName, null); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Record<ReturnType>(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Record<ReturnType>(methodName, args); }
		public void Call(string methodName, params object[] args) { Record<object>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Record<object>(methodName, args); }

		public void Dispose() { }

		public override string ToString() { return myClassName; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

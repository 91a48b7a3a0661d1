// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable).
// The phone's Java side is not rebuilt: each call is logged (class, method, arguments) and kept in
// AndroidJavaObject.calls; a call returns the type's default, or a new AndroidJavaObject where one
// is asked for. Only what the game reads back is kept: the installed packages
// (getInstalledPackages gives a list with size and get, each with its packageName; none unless the
// host or a test adds some) and the page of the game's web view (openUrl and showPreLoadedUrl show
// one, hideWebView hides it; isShowing, isWebViewVisible and isUrlPreLoaded report it; one page has
// no history, so canGoBack is false). A runnable handed to runOnUiThread runs at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every call made on the Java side, as "class.method(arguments)".</summary>
		public static List<string> calls = new List<string>();
		/// <summary>The package names installed on the phone.</summary>
		public static List<string> installedPackages = new List<string>();
		/// <summary>The web view's preloaded page and the page it shows, null when none.</summary>
		public static string preloadedUrl, shownUrl;

		protected string myClassName;
		// The Java value this object stands for: a list of package names, or one package name.
		object myValue;

		internal AndroidJavaObject(string className) { myClassName = className; }

		/// <summary>Forgets the calls and the Java side's state, as a fresh process would start.</summary>
		internal static void Reset()
		{
			calls.Clear();
			installedPackages.Clear();
			preloadedUrl = shownUrl = null;
		}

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
			object answer = Answer(method, args);
			if (answer is T) return answer;
			if (typeof(T) == typeof(AndroidJavaObject)) return new AndroidJavaObject(myClassName + "." + method);
			return default(T);
		}

		object Answer(string method, object[] args)
		{
			string[] list = myValue as string[];
			switch (method)
			{
				case "getInstalledPackages": return new AndroidJavaObject("java.util.List") { myValue = installedPackages.ToArray() };
				case "size": return list == null ? null : (object)list.Length;
				case "get": return list == null ? null : new AndroidJavaObject("android.content.pm.PackageInfo") { myValue = list[(int)args[0]] };
				case "packageName": return myValue as string;
				case "preLoadUrl": preloadedUrl = (string)args[0]; break;
				case "openUrl": shownUrl = (string)args[0]; break;
				case "showPreLoadedUrl": shownUrl = preloadedUrl; break;
				case "hideWebView": shownUrl = null; break;
				case "isShowing": case "isWebViewVisible": return shownUrl != null;
				case "isUrlPreLoaded": return preloadedUrl != null;
			}
			return null;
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

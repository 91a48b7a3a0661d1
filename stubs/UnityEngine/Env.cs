// Stand-in for Unity's Application, Time, Screen, Debug, Input, SystemInfo and PlayerPrefs.
// Input is set by the host or a test for the frame to come; PlayerPrefs is a real store kept in a
// file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>The language of the machine's UI culture (LANG).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.Parent.Equals(CultureInfo.InvariantCulture) && !c.IsNeutralCulture) c = c.Parent;
				SystemLanguage lang;
				return Enum.TryParse(c.EnglishName.Split(' ')[0], out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		/// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-player");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static AsyncOperation LoadLevelAsync(int index) { return Host.LoadLevel(index); }

		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		/// <summary>Writes a blank PNG of the screen's size (no renderer is rebuilt).</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
			Debug.Log("CaptureScreenshot " + path);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static float dpi = 326;
	}

	public static class Debug
	{
		/// <summary>True as in the editor and development builds; a test sets it false for a release build.</summary>
		public static bool isDebugBuild = true;
		public static void Log(object message) { Console.WriteLine(message); }
		internal static void LogException(Exception e) { Console.WriteLine(e); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		Vector2 myPosition;
		TouchPhase myPhase;

		public Touch(Vector2 position, TouchPhase phase) { myPosition = position; myPhase = phase; }

		public Vector2 position { get { return myPosition; } }
		public TouchPhase phase { get { return myPhase; } }
	}

	public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	/// <summary>This frame's input, set by the host or a test; the mouse follows the first touch, as on a phone.</summary>
	public static class Input
	{
		static Touch[] theTouches = new Touch[0];
		static readonly HashSet<KeyCode> theKeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> theKeysHeld = new HashSet<KeyCode>();
		static Vector3 theMouse;

		public static Vector3 acceleration;

		public static Touch[] touches { get { return theTouches; } }
		public static int touchCount { get { return theTouches.Length; } }
		public static Vector3 mousePosition { get { return theMouse; } }

		/// <summary>Sets the touches of the frame to come; they are cleared after it.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			theTouches = touches;
			if (touches.Length > 0) theMouse = touches[0].position;
		}

		/// <summary>Presses a key for the frame to come (held and down).</summary>
		public static void PressKey(KeyCode key) { theKeysDown.Add(key); theKeysHeld.Add(key); }

		internal static void Clear()
		{
			theTouches = new Touch[0];
			theKeysDown.Clear();
			theKeysHeld.Clear();
		}

		static bool First(TouchPhase phase) { return theTouches.Length > 0 && theTouches[0].phase == phase; }

		public static bool GetKey(KeyCode key) { return theKeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return theKeysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && First(TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && (First(TouchPhase.Ended) || First(TouchPhase.Canceled)); }
		public static bool GetMouseButton(int button)
		{
			return button == 0 && theTouches.Length > 0 && !GetMouseButtonUp(0);
		}
	}

	/// <summary>A key-value store saved to PlayerPrefs.txt under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> theValues;
		static string theFile;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (theValues == null || theFile != file)
				{
					theFile = file;
					theValues = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) theValues[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
				return theValues;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in theValues) lines.Add(Escape(p.Key) + "\t" + Escape(p.Value));
			File.WriteAllLines(theFile, lines);
		}

		/// <summary>Drops the values held in memory, so the next read comes from the file, as in a new process.</summary>
		internal static void Reload() { theValues = null; }

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return int.TryParse(GetString(key, null), out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

	}
}

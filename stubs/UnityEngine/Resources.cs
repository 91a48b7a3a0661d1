// Stand-in for Unity's Resources and its asset types (Texture, Texture2D, AudioClip, Font, Shader,
// Material). Resources.Load reads Assets/Resources/<path>.<ext> beside the program: a .prefab file
// (a plain text format, below) becomes a GameObject template, a .png a Texture2D of the image's
// size, a .wav an AudioClip of its length, a .ttf a Font. A missing path gives null.
//
// Prefab format, one line each; '#' starts a comment:
//   object <path>             an object; its path in the prefab, names joined by '/', the root first
//     tag <tag> | layer <n> | active false | position x y z | rotation x y z | scale x y z
//     component <TypeName>    a component on the last object
//       <member> = <value>    a public field or property of the last component, or a method to call
// Values follow the member's type: numbers, true/false, text, "x y z" (Vector3), "x y" (Vector2),
// "r g b a" (Color), an object path of this prefab (a GameObject, or that object's component of the
// member's type), "@<Resources path>" (another asset), items joined by ", " for an array; a method
// takes its arguments split by spaces.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4, ATC_RGBA8 = 36 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>Takes the size of a PNG image; the pixels are not kept (nothing is drawn).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			return true;
		}

		static int ReadInt(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }

		/// <summary>A transparent PNG of this texture's size.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, Math.Max(width, 1));
			WriteInt(ihdr, 4, Math.Max(height, 1));
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[Math.Max(width, 1) * 4 + 1];
				for (int y = 0; y < Math.Max(height, 1); y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] d, int at, int v)
		{
			d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public bool isReadyToPlay { get { return true; } }
	}

	public class Font : Object { }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Keeps the colours and texture offsets set on it; nothing is drawn.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> myColors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> myOffsets = new Dictionary<string, Vector2>();

		public Material(string name) { this.name = name; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return myColors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color) { myColors[propertyName] = color; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { myOffsets[propertyName] = offset; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> theCache = new Dictionary<string, Object>();

		/// <summary>Assets/Resources, found from the program's base directory upward.</summary>
		public static string root
		{
			get
			{
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "Assets", "Resources");
					if (Directory.Exists(p)) return p;
				}
				return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
			}
		}

		public static Object Load(string path)
		{
			Object found;
			if (theCache.TryGetValue(path, out found)) return found;
			foreach (string ext in new[] { ".prefab", ".png", ".wav", ".ttf" })
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file))
				{
					found = LoadFile(file, path);
					break;
				}
			}
			if (found != null) theCache[path] = found;
			return found;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir)) return list.ToArray();
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Object o = Load(path + "/" + Path.GetFileNameWithoutExtension(file));
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) list.Add(o);
			}
			return list.ToArray();
		}

		static Object LoadFile(string file, string path)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file))
			{
				case ".png":
					Texture2D tex = new Texture2D(0, 0);
					tex.LoadImage(File.ReadAllBytes(file));
					tex.name = name;
					return tex;
				case ".wav":
					return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
				case ".ttf":
					return new Font { name = name };
				default:
					return new PrefabReader(path).Read(File.ReadAllLines(file));
			}
		}

		/// <summary>The length in seconds of a PCM WAV file: data bytes over bytes per second.</summary>
		static float WavLength(byte[] d)
		{
			int byteRate = BitConverter.ToInt32(d, 28);
			for (int at = 12; at + 8 <= d.Length; at += 8 + BitConverter.ToInt32(d, at + 4))
			{
				if (d[at] == 'd' && d[at + 1] == 'a' && d[at + 2] == 't' && d[at + 3] == 'a')
				{
					return byteRate > 0 ? (float)BitConverter.ToInt32(d, at + 4) / byteRate : 0;
				}
			}
			return 0;
		}

		class PrefabReader
		{
			readonly string myPath;
			readonly Dictionary<string, GameObject> myObjects = new Dictionary<string, GameObject>();
			readonly List<Action> myLinks = new List<Action>();
			GameObject myRoot, myObject;
			Component myComponent;

			public PrefabReader(string path) { myPath = path; }

			public GameObject Read(string[] lines)
			{
				for (int n = 0; n < lines.Length; n++)
				{
					string line = lines[n];
					int hash = line.IndexOf('#');
					if (hash >= 0) line = line.Substring(0, hash);
					line = line.Trim();
					if (line.Length == 0) continue;
					try
					{
						ReadLine(line);
					}
					catch (Exception e)
					{
						throw new FormatException(myPath + ".prefab line " + (n + 1) + ": " + e.Message, e);
					}
				}
				foreach (Action link in myLinks) link();
				return myRoot;
			}

			void ReadLine(string line)
			{
				int eq = line.IndexOf(" = ");
				if (eq > 0)
				{
					string member = line.Substring(0, eq).Trim(), value = line.Substring(eq + 3).Trim();
					Component target = myComponent;
					myLinks.Add(() => Set(target, member, value));
					return;
				}
				int sp = line.IndexOf(' ');
				string key = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
				switch (key)
				{
					case "object":
						int slash = rest.LastIndexOf('/');
						myObject = new GameObject(slash < 0 ? rest : rest.Substring(slash + 1), true);
						if (myRoot == null) myRoot = myObject;
						else myObject.transform.parent = myObjects[rest.Substring(0, slash)].transform;
						myObjects[rest] = myObject;
						myComponent = null;
						break;
					case "tag": myObject.tag = rest; break;
					case "layer": myObject.layer = int.Parse(rest); break;
					case "active": myObject.myActive = bool.Parse(rest); break;
					case "position": myObject.transform.localPosition = (Vector3)Parse(typeof(Vector3), rest); break;
					case "rotation": myObject.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), rest); break;
					case "scale": myObject.transform.localScale = (Vector3)Parse(typeof(Vector3), rest); break;
					case "component": myComponent = myObject.AddComponent(Host.FindType(rest)); break;
					default: throw new FormatException("unknown line: " + line);
				}
			}

			void Set(Component target, string member, string value)
			{
				Type t = target.GetType();
				FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public);
				if (f != null) { f.SetValue(target, Parse(f.FieldType, value)); return; }
				PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
				if (p != null) { p.SetValue(target, Parse(p.PropertyType, value)); return; }
				MethodInfo m = t.GetMethod(member, BindingFlags.Instance | BindingFlags.Public);
				if (m == null) throw new MissingMemberException(t.Name, member);
				ParameterInfo[] ps = m.GetParameters();
				string[] words = value.Split(new[] { ' ' }, ps.Length, StringSplitOptions.RemoveEmptyEntries);
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++) args[i] = Parse(ps[i].ParameterType, words[i]);
				m.Invoke(target, args);
			}

			object Parse(Type type, string value)
			{
				if (type.IsArray)
				{
					string[] items = value.Length == 0 ? new string[0] : value.Split(new[] { ", " }, StringSplitOptions.None);
					Array a = Array.CreateInstance(type.GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++) a.SetValue(Parse(type.GetElementType(), items[i].Trim()), i);
					return a;
				}
				if (type == typeof(string)) return value;
				if (type == typeof(bool)) return bool.Parse(value);
				if (type.IsEnum) return Enum.Parse(type, value);
				if (type.IsPrimitive) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				float[] n = null;
				if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
				{
					n = Array.ConvertAll(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
						s => float.Parse(s, CultureInfo.InvariantCulture));
				}
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
				if (type == typeof(Material)) return new Material(value);
				if (value.StartsWith("@")) return Load(value.Substring(1));
				GameObject go;
				if (!myObjects.TryGetValue(value, out go)) throw new FormatException("no object " + value + " in this prefab");
				if (type == typeof(GameObject)) return go;
				return go.GetComponent(type);
			}
		}
	}
}

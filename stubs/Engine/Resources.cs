// Stand-in for UnityEngine's Resources (files under Resources/ next to the program, incl. a plain-text prefab format), AssetBundle and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, string> files;
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		static string File(string path, string ext)
		{
			if (files == null) {
				files = new Dictionary<string, string>();
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(root))
					foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
						files[Path.GetRelativePath(root, f).Replace('\\', '/').ToLowerInvariant()] = f;
			}
			string full;
			return files.TryGetValue((path + ext).ToLowerInvariant(), out full) ? full : null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type[] order = systemTypeInstance == typeof(Object)
				? new[] { typeof(GameObject), typeof(TextAsset), typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Font) }
				: new[] { systemTypeInstance };
			foreach (Type t in order) {
				string key = t.Name + ":" + path.ToLowerInvariant();
				Object o;
				if (!cache.TryGetValue(key, out o)) cache[key] = o = Read(path, t);
				if (o != null) return o;
			}
			return null;
		}

		/// <summary>
		/// Does nothing, where Unity frees assets no longer referenced and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		static Object Read(string path, Type t)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1), f;
			// Only .json and .txt files become text assets here, while Unity also takes extensions
			// such as .bytes, .xml and .csv.
			if (t == typeof(TextAsset))
				return (f = File(path, ".json") ?? File(path, ".txt")) == null ? null : new TextAsset { name = name, text = System.IO.File.ReadAllText(f) };
			if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture)) {
				if ((f = File(path, ".png")) == null) return null;
				// Only the PNG's size is read and no pixels, unlike Unity's full image import.
				Texture2D tex = Png(System.IO.File.ReadAllBytes(f));
				tex.name = name;
				if (t != typeof(Sprite)) return tex;
				// The sprite always spans the whole texture with a centered pivot, not Unity's
				// import settings.
				return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			if (t == typeof(AudioClip))
				return (f = File(path, ".wav")) == null ? null : AudioClip.FromWav(name, System.IO.File.ReadAllBytes(f));
			// The .mat contents are ignored and the shader is null, unlike Unity, which loads the
			// material's shader and properties.
			if (t == typeof(Material))
				return File(path, ".mat") == null ? null : new Material((Shader)null) { name = name };
			if (t == typeof(Font))
				return File(path, ".ttf") == null && File(path, ".fontsettings") == null ? null : new Font { name = name };
			if (t == typeof(GameObject))
				return (f = File(path, ".prefab")) == null ? null : ParsePrefab(f);
			return null;
		}

		// Width and height from the PNG IHDR header (bytes 16..23, big-endian).
		internal static Texture2D Png(byte[] b)
		{
			Func<int, int> be = i => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
			return b.Length >= 24 ? new Texture2D(be(16), be(20)) : null;
		}

		// One object a line, 2 spaces of indent a level: "name [tag=X] [layer=NAME] [inactive]: Type Type(key=value; ...)".
		static GameObject ParsePrefab(string file)
		{
			var stack = new List<GameObject>();
			GameObject root = null;
			foreach (string raw in System.IO.File.ReadAllLines(file)) {
				string line = raw.TrimEnd();
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int depth = (line.Length - line.TrimStart(' ').Length) / 2;
				int colon = line.IndexOf(':');
				string[] head = (colon < 0 ? line : line.Substring(0, colon)).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				var g = new GameObject(head[0], true);
				for (int i = 1; i < head.Length; i++) {
					if (head[i] == "inactive") g.active = false;
					else if (head[i].StartsWith("tag=")) g.tag = head[i].Substring(4);
					else if (head[i].StartsWith("layer=")) g.layer = LayerMask.NameToLayer(head[i].Substring(6));
				}
				if (root == null) root = g;
				else {
					if (depth < 1 || depth > stack.Count) throw new FormatException(file + ": bad indent: " + raw);
					Transform p = stack[depth - 1].transform;
					g.transform._parent = p;
					p.children.Add(g.transform);
					g.limbo = false;
				}
				stack.RemoveRange(Math.Min(depth, stack.Count), stack.Count - Math.Min(depth, stack.Count));
				stack.Add(g);
				if (colon >= 0) AddComponents(g, line.Substring(colon + 1), file);
			}
			foreach (Action<GameObject> a in links) a(root);
			links.Clear();
			return root;
		}

		static void AddComponents(GameObject g, string spec, string file)
		{
			int i = 0;
			while (i < spec.Length) {
				if (spec[i] == ' ') { i++; continue; }
				int s = i;
				while (i < spec.Length && spec[i] != ' ' && spec[i] != '(') i++;
				string typeName = spec.Substring(s, i - s), args = null;
				if (i < spec.Length && spec[i] == '(') {
					int e = spec.IndexOf(')', i);
					if (e < 0) throw new FormatException(file + ": missing ')': " + spec);
					args = spec.Substring(i + 1, e - i - 1);
					i = e + 1;
				}
				Type t = FindType(typeName);
				if (t == null) throw new FormatException(file + ": unknown component " + typeName);
				Component c;
				if (t == typeof(RectTransform)) { g.UseRectTransform(); c = g.transform; }
				else {
					c = (Component)Activator.CreateInstance(t, true);
					c.go = g;
					g.comps.Add(c);
					// Unity's serializer leaves no public list of a script null.
					foreach (FieldInfo lf in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
						if (lf.FieldType.IsGenericType && lf.FieldType.GetGenericTypeDefinition() == typeof(List<>) && lf.GetValue(c) == null)
							lf.SetValue(c, Activator.CreateInstance(lf.FieldType));
				}
				if (args != null)
					foreach (string kv in args.Split(';')) {
						int eq = kv.IndexOf('=');
						if (eq > 0) Set(c, kv.Substring(0, eq).Trim(), kv.Substring(eq + 1).Trim(), file);
					}
			}
		}

		static Type FindType(string n)
		{
			Type t;
			if (types.TryGetValue(n, out t)) return t;
			Assembly engine = typeof(GameObject).Assembly;
			t = engine.GetType("UnityEngine." + n) ?? engine.GetType("UnityEngine.UI." + n);
			if (t == null)
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] all;
					try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
					foreach (Type x in all)
						if (x != null && x.Name == n && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
					if (t != null) break;
				}
			return types[n] = t;
		}

		static List<Action<GameObject>> links = new List<Action<GameObject>>();

		static void Set(Component c, string key, string value, string file)
		{
			FieldInfo f = c.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo p = f == null ? c.GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public) : null;
			Type t = f != null ? f.FieldType : p != null && p.CanWrite ? p.PropertyType : null;
			if (t == null) throw new FormatException(file + ": " + c.GetType().Name + " has no " + key);
			object v;
			float[] n = Array.ConvertAll(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), x => t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsEnum || t == typeof(bool) ? 0f : float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
			if (t == typeof(string)) v = value;
			else if (t == typeof(bool)) v = value == "true";
			else if (t.IsEnum) v = Enum.Parse(t, value);
			else if (value.StartsWith("@")) {
				// "@child/path": an object of this prefab, linked once the whole prefab is read.
				links.Add(r => { GameObject o = r.transform.Find(value.Substring(1)).gameObject; object x = t == typeof(GameObject) ? o : (object)o.GetComponent(t); if (f != null) f.SetValue(c, x); else p.SetValue(c, x); });
				return;
			}
			else if (typeof(Object).IsAssignableFrom(t)) v = Load(value, t);
			else if (t == typeof(Vector2)) v = new Vector2(n[0], n[1]);
			else if (t == typeof(Vector3)) v = new Vector3(n[0], n[1], n[2]);
			else if (t == typeof(Vector4)) v = new Vector4(n[0], n[1], n[2], n[3]);
			else if (t == typeof(Color)) v = new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			else v = Convert.ChangeType(n[0], t, System.Globalization.CultureInfo.InvariantCulture);
			if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
		}
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;
	}

	// A real HTTP request, started at once; with no network it ends with error set.
	public class WWW : IDisposable
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly System.Threading.Tasks.Task task;
		byte[] data;
		string err;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			task = Fetch();
		}

		async System.Threading.Tasks.Task Fetch()
		{
			try {
				using (var r = await client.GetAsync(url).ConfigureAwait(false)) {
					data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				err = e.Message;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, so each call starts a new
		/// download.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Jumps from 0 to 1 on completion, where Unity reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			// Only a PNG gives a texture, and only its size, where Unity's WWW decodes JPG and PNG
			// pixels.
			get { byte[] b = bytes; return b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' ? Resources.Png(b) : null; }
		}
		/// <summary>
		/// Always null, while Unity builds the bundle from the downloaded data.
		/// </summary>
		public AssetBundle assetBundle { get { return null; } }
		/// <summary>
		/// Ignores its arguments and the download and returns an empty clip, where Unity decodes
		/// the downloaded audio.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return new AudioClip { name = "" }; }
		public void Dispose() { }
	}
}

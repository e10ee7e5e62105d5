// Stand-in only (not a Unity type): the player loop that runs the MonoBehaviour lifecycle frame by frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		static List<GameObject> all;
		static List<Camera> cameras;

		// Called when objects, children or components change; the lists below are rebuilt on demand.
		internal static void Changed() { all = null; cameras = null; }

		// Every scene object, depth first in hierarchy order (optionally roots only). Callers must not modify it.
		internal static List<GameObject> AllObjects(bool rootsOnly)
		{
			if (rootsOnly) return new List<GameObject>(roots);
			if (all != null) return all;
			var l = new List<GameObject>();
			foreach (GameObject g in roots) Walk(g.transform, l);
			return all = l;
		}

		internal static List<Camera> Cameras
		{
			get
			{
				if (cameras == null) {
					cameras = new List<Camera>();
					foreach (GameObject g in AllObjects(false))
						foreach (Component c in g.comps) if (c is Camera) cameras.Add((Camera)c);
				}
				return cameras;
			}
		}
		static void Walk(Transform t, List<GameObject> l)
		{
			l.Add(t.gameObject);
			foreach (Transform c in t.children) Walk(c, l);
		}

		static List<Component> LiveComponents()
		{
			var l = new List<Component>();
			foreach (GameObject g in AllObjects(false))
				if (g.Live) l.AddRange(g.comps);
			return l;
		}

		internal static void Refresh(GameObject g)
		{
			bool live = g.Live;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour) ((Behaviour)c).Sync(live);
			foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			Dictionary<string, MethodInfo> d;
			if (!methods.TryGetValue(type, out d)) methods[type] = d = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (d.TryGetValue(name + args, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return d[name + args] = m;
		}

		internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = withArg ? Find(c.GetType(), name, 1) : null;
			if (m == null) m = Find(c.GetType(), name, 0);
			if (m == null) return false;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.Exception(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.Exception(e);
			}
			return true;
		}

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			List<Component> all = LiveComponents();
			List<MonoBehaviour> mb = all.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);
			foreach (MonoBehaviour b in mb)
				if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in mb)
				if (b.live && b.started) Call(b, "Update");
			foreach (Component c in all) {
				if (c is Animator && ((Animator)c).enabled && !c.destroyed) ((Animator)c).Update(Time.deltaTime);
				if (c is AudioSource) ((AudioSource)c).Advance(Time.frameStep);
			}
			foreach (MonoBehaviour b in mb)
				if (b.live && b.started) Call(b, "LateUpdate");
			Steamworks.SteamAPI.RunCallbacks();
			DestroyPending();
			Input.EndFrame();
		}

		static void DestroyPending()
		{
			if (pendingDestroy.Count == 0) return;
			Object[] list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in list) {
				if (o.destroyed) continue;
				if (o is GameObject) {
					var g = (GameObject)o;
					Kill(g);
					Transform p = g.transform._parent;
					if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
				} else if (o is Component && !(o is Transform)) {
					var c = (Component)o;
					Dying(c);
					c.destroyed = true;
					if (c.go != null) c.go.comps.Remove(c);
				} else o.destroyed = true;
			}
			Changed();
		}

		static void Kill(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) Dying(c);
			foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
			foreach (Component c in g.comps) c.destroyed = true;
			g.destroyed = true;
		}

		static void Dying(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (b.live) { b.live = false; Call(b, "OnDisable"); }
			if (b.awoken) Call(b, "OnDestroy");
		}

		public static void Broadcast(string method, object arg)
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour && ((MonoBehaviour)c).live) Call(c, method, arg, true);
		}

		public static void SendMessage(string objectName, string method, object arg)
		{
			GameObject g = GameObject.Find(objectName);
			bool any = false;
			if (g != null)
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour) any |= Call(c, method, arg, true);
			if (!any) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
	}

	public static class Time
	{
		public static float frameStep = 1f / 30f;
		public static float timeScale = 1f;
		public static float deltaTime { get { return frameStep * timeScale; } }
		public static float time { get; internal set; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool down, up;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static void SetMouse(float x, float y) { mouse = new Vector3(x, y, 0); }
		public static void SetButton(bool isDown, bool isUp) { down = isDown; up = isUp; }
		public static void PressKey(KeyCode key) { keys.Add(key); }
		internal static void EndFrame() { down = up = false; keys.Clear(); }

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only the left button (0) is tracked, and only for the frame set by SetButton; other
		/// buttons always report false here.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// This gives the same answer as GetKey, true in the frame the key was pressed, whereas in
		/// Unity GetKeyUp is true only in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public enum KeyCode
	{
		Return = 13, A = 97, D = 100, S = 115, W = 119, X = 120, Z = 122, F10 = 291, F11 = 292
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen;
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static CursorLockMode lockState;
	}

	public static class QualitySettings
	{
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static int level = 3;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Security
	{
		/// <summary>
		/// This always reports success without contacting the host, whereas Unity fetches the
		/// policy over the network and returns whether that worked.
		/// </summary>
		public static bool PrefetchSocketPolicy(string ip, int atPort) { return true; }
	}

	public enum RuntimePlatform { LinuxPlayer = 13 }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static int targetFrameRate = -1;
		public static bool quitRequested;
		/// <summary>
		/// This is fixed to LinuxPlayer whatever the host, whereas Unity reports the platform it is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "AssemblyCSharp");
				System.IO.Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// This only sets quitRequested for the host loop to read, whereas Unity itself shuts the
		/// player down.
		/// </summary>
		public static void Quit() { quitRequested = true; }

		/// <summary>
		/// The call is written to standard output as a line prefixed with [page], whereas Unity
		/// invokes the named JavaScript function in the hosting web page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.Out.WriteLine("[page] " + functionName + "(" + string.Join(", ", Array.ConvertAll(args, a => "" + a)) + ")");
		}

		internal static void Log(string msg, string stack, LogType type)
		{
			if (Environment.GetEnvironmentVariable("GAME_LOG") != null) Console.Error.WriteLine("[" + type + "] " + msg + (type == LogType.Exception ? "\n" + stack : ""));
			LogCallback h = logMessageReceived;
			if (h != null) h(msg, stack, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log("" + message, "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log("" + message, "", LogType.Warning); }
		public static void LogError(object message) { Application.Log("" + message, Environment.StackTrace, LogType.Error); }
		internal static void Exception(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
	}
}

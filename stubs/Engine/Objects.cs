// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var l = new List<T>();
			// Only components are collected, so asking for GameObject yields an empty array here,
			// whereas Unity's FindObjectsOfType<GameObject> returns every active GameObject.
			foreach (GameObject g in PlayerLoop.AllObjects(false))
				if (g.Live)
					foreach (Component c in g.comps) if (c is T) l.Add((T)(Object)c);
			return l.ToArray();
		}

		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) PlayerLoop.pendingDestroy.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static Object Instantiate(Object original) { return Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, t => { t.position = position; t.rotation = rotation; });
		}

		static Object Instantiate(Object original, Action<Transform> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			foreach (Object c in map.Values)
				if (c is Component) Remap((Component)c, map);
			copy.name = src.name + "(Clone)";
			copy.limbo = false;
			PlayerLoop.roots.Add(copy);
			PlayerLoop.Changed();
			if (place != null) place(copy.transform);
			PlayerLoop.Refresh(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(src.name, true);
			copy.comps.Clear();
			copy.active = src.active;
			copy.tag = src.tag;
			copy.layer = src.layer;
			map[src] = copy;
			foreach (Component c in src.comps) {
				// MemberwiseClone copies every field, including private and non-serialized ones,
				// whereas Unity's Instantiate copies only serialized fields and leaves the others
				// at their initial values.
				var nc = (Component)c.MemberwiseClone();
				nc.go = copy;
				nc.destroyed = false;
				if (nc is Transform) { ((Transform)nc).children = new List<Transform>(); ((Transform)nc)._parent = null; }
				if (nc is Behaviour) ((Behaviour)nc).ResetLife();
				copy.comps.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.transform.children) {
				GameObject cc = CloneTree(ch.gameObject, map);
				cc.transform._parent = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static Dictionary<Type, List<FieldInfo>> refFields = new Dictionary<Type, List<FieldInfo>>();

		// Fields pointing into the copied tree are re-pointed into the copy, as Unity does; arrays and lists are copied.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			List<FieldInfo> fields;
			if (!refFields.TryGetValue(c.GetType(), out fields)) {
				fields = new List<FieldInfo>();
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
							fields.Add(f);
				refFields[c.GetType()] = fields;
			}
			foreach (FieldInfo f in fields) {
				object v = f.GetValue(c);
				Object o = v as Object, n;
				if (o != null && map.TryGetValue(o, out n)) f.SetValue(c, n);
				else if (v is IList && !(c is Transform)) {
					var a = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
					for (int i = 0; i < a.Count; i++)
						if (a[i] is Object && map.TryGetValue((Object)a[i], out n)) a[i] = n;
					f.SetValue(c, a);
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool active = true;
		internal bool limbo;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			PlayerLoop.roots.Add(this);
			PlayerLoop.Changed();
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool limbo)
		{
			this.name = name;
			this.limbo = limbo;
			comps.Add(new Transform { go = this });
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !destroyed && !transform.root.gameObject.limbo; } }
		internal bool Live { get { return activeInHierarchy && InScene; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			PlayerLoop.Refresh(this);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in PlayerLoop.AllObjects(name.StartsWith("/"))) {
					if (g.name != parts[0]) continue;
					Transform t = g.transform.Find(parts[1]);
					if (t != null && t.gameObject.Live) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject g in PlayerLoop.AllObjects(false))
				if (g.name == name && g.Live) return g;
			return null;
		}

		internal void UseRectTransform()
		{
			Transform old = transform;
			if (old is RectTransform) return;
			var rt = new RectTransform { go = this, _parent = old._parent, children = old.children };
			rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
			foreach (Transform c in rt.children) c._parent = rt;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
			comps[0] = rt;
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) { UseRectTransform(); return transform; }
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			PlayerLoop.Changed();
			if (c is MonoBehaviour) ((Behaviour)c).Sync(Live);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type) { var l = new List<Component>(); Collect(type, l, true, false); return l.ToArray(); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>();
			Collect(type, l, includeInactive, true, true);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>();
			Collect(type, l, includeInactive, true);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t._parent)
				if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}

		internal bool Collect(Type type, List<Component> l, bool includeInactive, bool deep, bool first = false)
		{
			if (!includeInactive && !activeInHierarchy) return false;
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) { l.Add(c); if (first) return true; }
			if (deep)
				foreach (Transform t in transform.children)
					if (t.gameObject.Collect(type, l, includeInactive, true, first) && first) return true;
			return false;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, live;

		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour && go != null) Sync(go.Live); }
		}
		public bool isActiveAndEnabled { get { return _enabled && go != null && go.Live; } }

		internal void ResetLife() { awoken = started = live = false; }

		internal void Sync(bool goLive)
		{
			if (goLive && !awoken && !destroyed) { awoken = true; PlayerLoop.Call(this, "Awake"); }
			bool should = _enabled && !destroyed && go.Live;
			if (should == live) return;
			live = should;
			PlayerLoop.Call(this, should ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
			Vector3 s = localScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent != null) _parent.children.Remove(this); else PlayerLoop.roots.Remove(gameObject);
			_parent = p;
			if (p != null) p.children.Add(this); else PlayerLoop.roots.Add(gameObject);
			PlayerLoop.Changed();
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			PlayerLoop.Refresh(gameObject);
		}

		List<Transform> Siblings { get { return _parent != null ? _parent.children : null; } }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetSiblingIndex(int index)
		{
			PlayerLoop.Changed();
			List<Transform> s = Siblings;
			if (s == null) { List<GameObject> r = PlayerLoop.roots; r.Remove(gameObject); r.Insert(Math.Max(0, Math.Min(index, r.Count)), gameObject); return; }
			s.Remove(this);
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		// Anchors and pivot at the top-left corner.
		public Rect rect { get { return new Rect(0, -sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}
	}
}

// Stand-in for UnityEngine's colliders, Physics.Raycast and LayerMask.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		const int IgnoreRaycast = 2;

		// Tests the ray against the box colliders of active objects; the nearest hit wins.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			direction.Normalize();
			float best = maxDistance;
			bool hit = false;
			foreach (GameObject g in PlayerLoop.AllObjects(false)) {
				if (!g.Live || g.layer == IgnoreRaycast) continue;
				foreach (Component c in g.comps) {
					var box = c as BoxCollider;
					if (box == null || !box.enabled) continue;
					Vector3 o = g.transform.InverseTransformPoint(origin);
					Vector3 d = g.transform.InverseTransformPoint(origin + direction) - o;
					float t;
					// A box that contains the origin is hit here at distance zero, whereas Unity's
					// Raycast does not detect colliders the ray starts inside; only BoxCollider is
					// tested, so other collider types are never hit.
					if (Slab(o, d, box.center - box.size * 0.5f, box.center + box.size * 0.5f, out t) && t <= best) {
						best = t;
						hit = true;
						hitInfo = new RaycastHit { point = origin + direction * t, distance = t, collider = box };
					}
				}
			}
			return hit;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = 0, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			t = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < mins[i] || os[i] > maxs[i]) return false; continue; }
				float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
				if (a > b) { float s = a; a = b; b = s; }
				near = Math.Max(near, a);
				far = Math.Min(far, b);
				if (near > far) return false;
			}
			t = near;
			return true;
		}
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "noborder" };

		public static int NameToLayer(string layerName) { return layerName == "" ? -1 : Array.IndexOf(names, layerName); }
	}
}

// Stand-in only (not a Unity type): prints what a renderer would show, for the player's "screen" command.
using System;
using System.IO;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class ScreenDump
	{
		public static void Print(TextWriter w)
		{
			foreach (GameObject g in PlayerLoop.AllObjects(false)) {
				if (!g.Live || g.GetComponent<Canvas>() == null || (g.transform._parent != null && g.transform._parent.GetComponentInParent(typeof(Canvas)) != null)) continue;
				var scaler = g.GetComponent<CanvasScaler>();
				float sf = scaler != null ? scaler.scaleFactor : 1f;
				foreach (Transform c in g.transform.children) Ui(w, c, 0, 0, sf, sf);
			}
			Camera cam = Camera.main;
			if (cam == null) return;
			foreach (GameObject g in PlayerLoop.AllObjects(false)) {
				var box = g.GetComponent<BoxCollider>();
				if (!g.Live || box == null || !box.enabled) continue;
				Vector3 s = cam.WorldToScreenPoint(g.transform.TransformPoint(box.center));
				float y = Screen.height - s.y;
				if (s.z <= 0 || s.x < 0 || s.x >= Screen.width || y < 0 || y >= Screen.height) continue;
				w.WriteLine("object " + g.name + (g.tag != "Untagged" ? " tag=" + g.tag : "") + " at " + R(s.x) + "," + R(y));
			}
		}

		static void Ui(TextWriter w, Transform t, float px, float py, float sx, float sy)
		{
			if (!t.gameObject.activeSelf) return;
			var rt = t as RectTransform;
			Vector2 a = rt != null ? rt.anchoredPosition : (Vector2)t.localPosition;
			float x = px + a.x * sx, y = py - a.y * sy;
			sx *= t.localScale.x;
			sy *= t.localScale.y;
			Vector2 size = rt != null ? rt.sizeDelta : Vector2.zero;
			foreach (Component c in t.gameObject.comps) {
				var text = c as Text;
				var img = c as Image;
				if (text != null && text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text)) {
					float tw = size.x > 0 ? size.x : text.preferredWidth, th = size.y > 0 ? size.y : text.preferredHeight;
					w.WriteLine("text \"" + text.text.Replace("\n", "\\n") + "\" at " + R(x) + "," + R(y) + " " + R(tw * sx) + "x" + R(th * sy));
				} else if (img != null && img.enabled && img.color.a > 0 && img.sprite != null)
					w.WriteLine("image " + img.sprite.name + " at " + R(x) + "," + R(y) + " " + R(size.x * sx) + "x" + R(size.y * sy));
			}
			foreach (Transform c in t.children.ToArray()) Ui(w, c, x, y, sx, sy);
		}

		static string R(float f) { return ((int)Math.Round(f)).ToString(); }
	}
}

// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems, Canvas), SceneManagement and the ImageEffects BlurOptimized.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, MiddleLeft = 3, MiddleCenter = 4, LowerCenter = 7 }
	public enum HorizontalWrapMode { Wrap, Overflow }

	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : UnityEngine.MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		static Material defaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
		Material _material;
		public Color color = Color.white;
		public virtual Material material { get { return _material ?? defaultMaterial; } set { _material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public HorizontalWrapMode horizontalOverflow;

		string[] Lines { get { return (text ?? "").Split('\n'); } }
		/// <summary>
		/// Estimated as 0.55 × fontSize per character of the longest line, so 10 characters at size
		/// 14 give 77, rather than measured from the font as Unity does.
		/// </summary>
		public float preferredWidth
		{
			get { float w = 0; foreach (string l in Lines) w = Math.Max(w, l.Length * 0.55f * fontSize); return w; }
		}
		public float preferredHeight
		{
			get
			{
				float width = rectTransform != null ? rectTransform.sizeDelta.x : 0;
				int n = 0;
				foreach (string l in Lines)
					n += horizontalOverflow == HorizontalWrapMode.Wrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * 0.55f * fontSize / width)) : 1;
				return n * fontSize * 1.15f;
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		/// <summary>
		/// Does nothing, where Unity makes this the EventSystem's selected object.
		/// </summary>
		public void Select() { }
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public bool horizontal = true;
	}

	public class CanvasScaler : UIBehaviour
	{
		public float scaleFactor = 1f;
	}

	public class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
	}

	public class Outline : Shadow
	{
	}
}

/*
 * Wraps a Unity UI Text in a container whose size follows the rendered text, and pools these
 * fields for reuse. Setting text, size, font or multiline recomputes width and height from the
 * text's preferred size. Setting width or height also resizes the RectTransform. TextFieldStack is
 * a linked stack of spare fields: getTextField pops one and resets every style property, or builds
 * a new field when the stack is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class TextField : BaseGUiContainer
	{								
		/// <summary>
		/// Loaded once, when the class is first used. The font setter compares against stoneFont
		/// and mifrilFont to choose a material.
		/// </summary>
		public static Material M_ARCHIVE_18 = (Material)Resources.Load ("materials/fonts/archive_18", typeof(Material));
		public static Font stoneFont = (Font)Resources.Load ("materials/fonts/archive_18", typeof(Font));
		public static Font defaultFont = (Font)Resources.Load ("materials/fonts/ARIAL", typeof(Font));
		public static Font buyButtonFont = (Font)Resources.Load ("materials/fonts/ARIAL14", typeof(Font));
		public static Font htButtonFont = (Font)Resources.Load ("materials/fonts/ARIALB", typeof(Font));
		public static Font ratingButtonFont = (Font)Resources.Load ("materials/fonts/ARIAL18", typeof(Font));

		public static Font ratingNameFont = (Font)Resources.Load ("materials/fonts/ARIAL19", typeof(Font));
		public static Font ratingFont = (Font)Resources.Load ("materials/fonts/ARIAL24", typeof(Font));
		public static Font ratingFontBold = (Font)Resources.Load ("materials/fonts/ARIALB24", typeof(Font));


		public static Font mifrilFont = (Font)Resources.Load ("materials/fonts/goldfont",typeof(Font));
		public static Font archive = (Font)Resources.Load ("materials/fonts/archive",typeof(Font));
		protected Color _outlineColor = new Color (0,0,0);
		public bool textured_text;
		
		//---MAIN COLORS---//
		public static Color BLACK
        {
            // Each access builds a new Color value.
            get
            {
                return new Color(0f, 0f, 0f);
            }
        }

        public static Color BROWN
        {
            get
            {
                return new Color(0.4745098f, 0.34901962f, 0.19607843f);
            }
        }

        public static Color BROWN_TITLE
        {
            get
            {
                return new Color(0.4745098f, 0.34901962f, 0.19607843f);
            }
        }
        public static Color BROWN_MAIN
        {
            get
            {
                return new Color(0.61960787f, 0.45882353f, 0.2627451f);
            }
        }
        public static Color GREY
        {
            get
            {
                return new Color(0.24705882f, 0.24705882f, 0.24705882f);
            }
        }
        public static Color GREY2
        {
            get
            {
                return new Color(0.3529412f, 0.3529412f, 0.3529412f);
            }
        }
        public static Color WHITE
        {
            get
            {
                return new Color(1f, 1f, 1f);
            }
        }
        public static Color LESS_WHITE
        {
            get
            {
                return new Color(0.6862745f, 0.6862745f, 0.6862745f);
            }
        }
        public static Color MIFRIL
        {
            get
            {
                return new Color(0.18431373f, 0.24313726f, 0.28627452f);
            }
        }
        public static Color MANA
        {
            get
            {
                return new Color(0.8901961f, 0.9647059f, 0.9843137f);
            }
        }

		//---INIT---//
		public UnityEngine.UI.Text uitext;
		/// <summary>
		/// Instantiates the ui/uitext prefab and keeps its Text component. Every property below
		/// goes through uitext, so this must have run first.
		/// </summary>
		public override void initObject ()
		{
			gameobject = Mainn.shared.addGameObject("ui/uitext");
			uitext = gameobject.GetComponent(typeof(UnityEngine.UI.Text)) as Text;
			gameobject.transform.localPosition = new Vector3 (0, 0, 0);
			
		}
		
		public TextField():base(string.Empty)
		{
			_multiline = false;
			textured_text = false;
			strength = 1;
			this.color = WHITE;
			_outlineColor = new Color (0,0,0);
			drawing = false;
			outline = false;
		}
		
		protected string _text;
		public virtual string text
		{
			get{return _text;}
			set
			{
				// Equal text returns early, so no size or rect update happens.
				if(value == _text)
				{
					return;
				}
				_text = value;
				uitext.text = this._text;
				
				UpdateSize();
				updateScreenRect();
			}
		}
		/// <summary>
		/// Single-line fields take the text's preferred width. Multiline fields keep their set
		/// width so the text wraps at it, and only their height follows the text.
		/// </summary>
		protected void UpdateSize()
		{
			if(_multiline == false)
			{
				width = uitext.preferredWidth;
			}
			
			height = uitext.preferredHeight;
		}
		
		
		public Color color
		{
			get{return uitext.color;}
			set{uitext.color = value;}
		}
		public Color outlineColor
		{
			get{return _outlineColor;}
			set
			{
				_outlineColor = value;
				if(outline_effect != null)
					outline_effect.effectColor = _outlineColor;
			}
		}
		public int size
		{
			get{return uitext.fontSize;}
			set
			{
				uitext.fontSize = value;
				UpdateSize();
			}
		}		
		public FontStyle fontStyle
		{
			get{return uitext.fontStyle;}
			set
			{
				uitext.fontStyle = value;
			}
		}
		
		public Font font
		{
			get {return uitext.font;}
			set
			{
				uitext.font = value;
				// Only stoneFont and mifrilFont get a special material. Any other font clears the
				// material.
				if(value == stoneFont)
				{
					uitext.material = M_ARCHIVE_18;
				}
				else if(value == mifrilFont)
				{
					uitext.material = mifrilFont.material;
				}
				else
				{
					uitext.material = null;
				}
				UpdateSize();
			}
		}

		public override void onRemoveFromStage ()
		{
			_text_texture = null;
		}
		
		public override float width
		{
			get{return _width;}
			set{
				this._width = value;
				_rect.width = value;
				updateScreenRect();

				(gameobject.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rect.width);
			}
		}

		/// <summary>
		/// Returns the width the current text would have in buyButtonFont. The font setter
		/// recomputes the size, the width is read, then the original font is restored, which
		/// recomputes the size again.
		/// </summary>
		public float getTrueWidth()
		{
			float w = -1f;
			Font f = font;
			font = buyButtonFont;
			w = width;
			font = f;
			return w;
		}
		public float getTrueHeight()
		{
			float h = -1f;
			Font f = font;
			font = buyButtonFont;
			h = height;
			font = f;
			return h;
		}

		public override float height
		{
			get{return _height;}
			set{
				// Stores 1.1 times the given value: setting 20 makes height read back as 22, so
				// callers divide by 1.1 to get an exact size.
				this._height = 1.1f * value;
				
				_rect.height = 1.1f * value;
				updateScreenRect();

				(gameobject.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _rect.height);
			}
		}
		
		protected bool _multiline;
		public bool multiline 
		{
			get{return _multiline;}
			set{
				_multiline = value;
				// Multiline wraps the text inside the width. Single-line lets it overflow, and
				// UpdateSize widens the field to fit.
				if (value) {
					uitext.horizontalOverflow = HorizontalWrapMode.Wrap;
				} else {
					uitext.horizontalOverflow = HorizontalWrapMode.Overflow;			
				}
				UpdateSize();}
		}

		private bool _outline;
		public bool outline
		{
			get{return _outline;}
			set
			{
				_outline = value;
				if(_outline)
				{
					// The Outline component is added once and is afterwards only enabled or
					// disabled.
					if(outline_effect == null)
					{
						outline_effect = gameobject.AddComponent(typeof(Outline)) as Outline;
						outline_effect.effectColor = _outlineColor;
						outline_effect.enabled = true;
					}
				}
				else if(outline_effect)
				{
					outline_effect.enabled = false;
				}
			}
		}

		public Outline outline_effect;
		
		//---DRAWING---//
		public int strength;

		bool drawing = false;

		Texture2D _text_texture;
	}

	/// <summary>
	/// Singly linked stack of spare TextFields. last is the top node, and prev points down the
	/// stack.
	/// </summary>
	public class TextFieldStack
	{
		public TextField field;
		public TextFieldStack prev;
		public static TextFieldStack last;

		public TextFieldStack()
		{
			prev = null;
		}

		public static void addToStack(TextField val)
		{
			if(last == null)
			{
				last = new TextFieldStack();
				last.field = val;
			}
			else
			{
				last = new TextFieldStack(){field = val, prev = last};
			}
		}

		public static TextField getTextField()
		{
			if(last == null)
			{
				// Empty stack: returns a fresh field with the constructor's defaults.
				return new TextField();
			}
			TextFieldStack top = last;
			last = last.prev;
			TextField tf = top.field;
			// Resets every style a previous user may have changed. Width and height of 1 leave a
			// stored height of 1.1.
			tf.text = string.Empty;
			tf.scale = 1f;
			tf.fontStyle = FontStyle.Normal;
			tf.size = 14;
			tf.font = TextField.defaultFont;
			tf.multiline = false;
			tf.fontStyle = FontStyle.Normal;
			tf.outline = false;
			tf.uitext.alignment = TextAnchor.UpperLeft;
			tf.color = TextField.GREY;
			tf.visible = true;
			tf.width = 1f;
			tf.x = 0f;
			tf.y = 0f;
			tf.height = 1f;
			// Clears the popped node so it no longer refers to the field or to the rest of the
			// stack.
			top.field = null;
			top.prev = null;
			return tf;
		}
	}
}

/*
 * Builds a speech-bubble hint with a bold, centered title above centered body text, both parented
 * to a sliced 605×180 background. The constructor sets the static show position. show moves the
 * hint there and adds it to the top GUI layer. update removes the hint once its keeper has lost
 * its parent, then updates the children.
 */
using UnityEngine;
using System.Json;
using System;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ShopHint : BaseHint
	{
		protected TextField _title;
		protected TextField _text;
		protected ImageSprite _bg;

		public static float posx;
		public static float posy;

		public ShopHint(string title="", string text="")
		{
			_bg = ImageSpriteStack.getImageSprite("bubble_dr");
			_bg.image.type = Image.Type.Sliced;

			_bg.width = 605;
			_bg.height = 180;

			addChild(_bg);

			_title = TextFieldStack.getTextField();
			_title.size = 32;
			_title.width = 565;
			_title.x = 20;
			_title.y = 17;
			_title.fontStyle = FontStyle.Bold;
			_title.uitext.alignment = TextAnchor.MiddleCenter;
			_title.multiline = true;

			_text = TextFieldStack.getTextField();
			_text.size = 32;
			_text.width = 565;
			_text.multiline = true;
			_text.x = 20;
			_text.y = 53;
			_text.uitext.alignment = TextAnchor.MiddleCenter;


			// These are static, so each ShopHint constructed resets the single shared spot that
			// show moves any instance to.
			posx = 1088;
			posy = 865;



			_bg.addChild(_text);
			_bg.addChild(_title);


			setText(title,text);


		}
		public void setText(string title,string text)
		{
			_text.text = text;
			_title.text = title;
		}

		public override void update ()
		{
			// When the keeper has been detached from its parent, the hint takes itself off through
			// onGuiRemove before the children are updated.
			if (_keeper != null && _keeper.parent == null) {
                onGuiRemove(null);
			}

			for (int i = 0; i < _childrens.Count; i++)
				_childrens [i].update ();
			
		}

		public override void show ()
		{
			x = posx;
			y = posy;

			showed = true;
			visible = true;
			GUIManager.topLayer.addChild (this);
			update ();
		}
		public float width {
			get {
				return _width;
			}
			set {
				_width = value;
				updateScreenRect ();
			}
		}
	}
}

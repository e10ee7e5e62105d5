/*
 * Tutorial text panel that lives on the GUI root and hides itself 7500 ms after each show. setText
 * fits the background to the text with 10 px on each side. setWidth writes the backing width and
 * rect directly, rewraps the text, refreshes the screen rect and returns the new width.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class TutorText2 : BaseGUiContainer
	{
		ImageSprite _bg;
		TextField _text;
        public int elapsed;
        public bool showed;
		
		public TutorText2() : base(string.Empty)
		{
			_bg = ImageSpriteStack.getImageSprite("win_bg");
			_bg.image.type = UnityEngine.UI.Image.Type.Sliced;
			_bg.width = 620;
			_bg.mouseEnabled = true;
			_bg.x = 0;
			_bg.y = 0;
			addChild(_bg);
			
			width = _bg.width;
			height = _bg.height;
			
			_text = TextFieldStack.getTextField();
			_text.text = string.Empty;
			_text.color = TextField.WHITE;
			_text.size = 32;
			_text.width = 600;
			_text.multiline = true;
			_text.uitext.alignment = TextAnchor.MiddleCenter;

			// No int casts here, so the offsets may be fractional.
			_text.x = ((_bg.width - _text.width) / 2);
			_text.y = ((_bg.height - _text.height) / 2);
			addChild(_text);
			
			x = (1920 - _bg.width) / 2;
			y = 5;
			showed = false;
            // show resets this again, so the value matters only if showed is set some other way.
            elapsed = 7500;
		}
		
		public string text
		{
			get { return _text.text; }
		}

		public void setText(string text)
		{
			_text.text = text;
			_bg.width = _text.width + 20;
			_bg.height = _text.height + 20;
			_text.x = ((_bg.width - _text.width) / 2);
			_text.y = ((_bg.height - _text.height) / 2);
			
			width = _bg.width;
			height = _bg.height;
		}

		public void show()
		{
			visible = true;
			GUIManager.root.addChild(this);
			showed = true;
            // Each show restarts the full 7500 ms visible time.
            elapsed = 7500; 
		}

		public void hide()
		{
			visible = false; 
			GUIManager.root.removeChild(this);
			showed = false;
		}
		
		/// <summary>
		/// Writes _width and _rect directly instead of the width property, then calls
		/// updateScreenRect itself.
		/// </summary>
		public float setWidth(float value)
		{
			_width = value;
			_rect.width = value;
			
			if (_bg != null)
				_bg.width = value;
			if (_text != null)
			{
				_text.width = value - 20;
				// Assigns the same text again after the width change, before the height is read.
				_text.text = _text.text + " ";
				_text.text = _text.text.Trim();
				_bg.height = _text.height + 20;
				_text.x = ((_bg.width - _text.width) / 2);
				_text.y = ((_bg.height - _text.height) / 2);
			}
            updateScreenRect();
            return _width;
		}

        public override void update()
        {
            base.update();

            // At zero, hide takes the panel off the root; a later show starts a new 7500 ms count.
            if (showed && elapsed > 0)
            {
                elapsed -= Mainn.delta;

                if (elapsed <= 0)
                {
                    hide();
                    return;
                }
            }
        }
	}
}

/*
 * Tutorial text panel on a sliced window background, centred for a 1920 px wide layout near the
 * top edge. setText fits the background to the text with 10 px on each side. setWidth instead
 * fixes the width and lets the multiline text wrap, which sets the height. show and hide toggle
 * visibility and the showed flag.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class TutorText : BaseGUiContainer
	{
		ImageSprite _bg;
		TextField _text;
		public bool showed;

		public TutorText() : base(string.Empty)
		{
			_bg = ImageSpriteStack.getImageSprite("win_bg");
			_bg.image.type = UnityEngine.UI.Image.Type.Sliced;
			_bg.width = 620;
			_bg.mouseEnabled =true;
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

			// Offsets are cast to int for whole pixels; a 620 px background and 600 px text give x
			// 10.
			_text.x = ((int)(_bg.width - _text.width) / 2);
			_text.y = ((int)(_bg.height - _text.height) / 2);
			addChild(_text);

			width = _bg.width;
			height = _bg.height;

			x = (1920 - _bg.width) / 2;
			y = 5;
			showed = false;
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
			_text.x = ((int)(_bg.width - _text.width) / 2);
			_text.y = ((int)(_bg.height - _text.height) / 2);

			width = _bg.width;
			height = _bg.height;
		}

		public void show()
		{
			visible = true;
			GUIManager.topLayer.addChild(this);
			showed = true;
		}

		public void hide()
		{
			visible = false;
			GUIManager.topLayer.addChild(this);
			showed = false;
		}

		public void setWidth(float value)
		{
			width = value;

			if (_bg != null)
				_bg.width = value;
			if (_text != null)
			{
				_text.width = value - 20;
				// Appending and trimming a space assigns the same text again after the width
				// change, before its height is read.
				_text.text = _text.text + " ";
				_text.text = _text.text.Trim();
				// For example, setWidth(500) gives text 480 wide and a background as tall as the
				// text plus 20.
				_bg.height = _text.height + 20;
				_text.x = ((int)(_bg.width - _text.width) / 2);
				_text.y = ((int)(_bg.height - _text.height) / 2);
			}
		}
	}
}

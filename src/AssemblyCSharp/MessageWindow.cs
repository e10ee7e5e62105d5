/*
 * A small modal dialog with a title, a wrapped message and an OK button. setText resizes the
 * background and stacks the three parts vertically to fit the text. Both OK and the window's close
 * cross go to the virtual onOk, so a subclass can override that one method to handle dismissal.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class MessageWindow : BaseWindow
	{
		/// <summary>
		/// Public so callers can attach their own click handlers next to onOk.
		/// </summary>
		public HoveringTextButton ok;
		
		private TextField _text;
		
		private ImageSprite _bg;

		private TextField _title;
		
		public MessageWindow ()
		{
			_bg = ImageSpriteStack.getImageSprite("endless_bg");
			_bg.image.type = Image.Type.Sliced;
			_bg.width = 300;
			_bg.height = 211;
			_bg.x = 0;
			_bg.y = 0;
			
			addChild(_bg);
			
			width = _bg.width;
			height = _bg.height;
			
			ok = new HoveringTextButton("OK", "start_btn");
			ok.onClick += onOk;
			ok.image.type = Image.Type.Sliced;
			ok.width = 147;
			ok.height = 57;
			// Centres OK horizontally and places it 25 pixels above the bottom edge: (300 - 147) /
			// 2 = 76.
			ok.x = (int)(width - ok.width) / 2;
			ok.y = (int)(height - ok.height - 25);
			ok.label.x = (int)((ok.width - ok.label.width) / 2);
			ok.label.y = (int)((ok.height - ok.label.height) / 2);
			addChild(ok);

			_title = TextFieldStack.getTextField();
			_title.width = 280;
			_title.multiline = true;
			_title.uitext.alignment = TextAnchor.MiddleCenter;
			_title.font = TextField.htButtonFont;
			_title.size = 22;
			_title.text = "?";
			_title.height += 5;
			_title.x = (int)((width - _title.width) / 2);
			_title.y = 5;
			
			addChild(_title);
			
			_text = TextFieldStack.getTextField();
			_text.width = 280;
			_text.multiline = true;
			_text.uitext.alignment = TextAnchor.MiddleCenter;
			_text.font = TextField.htButtonFont;
			_text.size = 18;
			_text.text = "?";
			_text.x = (int)((width - _text.width) / 2);
			_text.y = 44;
			
			addChild(_text);
			
			// Sends the close cross to onOk instead of the base onCross, so both ways of
			// dismissing the dialog take the same path.
			_cross.onClick -= onCross;
			_cross.onClick += onOk;
		}
		
		/// <summary>
		/// Text width is reset to 280 before it is measured. The background is 300 wide unless the
		/// title is wider than 280, then title width + 20. Height is title + 5 + text + 5 + OK +
		/// 10: for 30, 60 and 57 that is 167.
		/// </summary>
		public void setText(string title, string question)
		{
			_title.text = title;
			_title.x = (int)((width - _title.width) / 2);

			_text.text = question;
			_text.width = 280;
			
			if(_title.width > _text.width)
			{
				_bg.width = _title.width + 20;
			}
			else
			{
				_bg.width = 300;
			}
			
			_bg.height = _title.height + 5 + _text.height + 5 + ok.height + 10;
			height = _bg.height;
			width = _bg.width;
			_text.x = (int)((width - _text.width) / 2);
			_text.y = _title.y + _title.height + 5;
			ok.x = (int)(width - ok.width) / 2;
			ok.y = (int)_text.y + _text.height + 5;
		}
		
		public virtual void onOk(object sender)
		{
			close();
		}
	}
}

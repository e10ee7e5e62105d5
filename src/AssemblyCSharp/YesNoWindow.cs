/*
 * A 1000x420 confirmation dialog with a question text and Да/Нет buttons. setText replaces the
 * question. Both built-in handlers only close the window, and ok and cancel are public, so further
 * handlers can be attached to their onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class YesNoWindow:BaseWindow
	{
		public HoveringTextButton ok;
		public HoveringTextButton cancel;
		private TextField _text;

		public YesNoWindow ()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite("endless_bg");
			bg.image.type = Image.Type.Sliced;
			bg.width = 1000;
			bg.height = 420;
			bg.x = 0;
			bg.y = 0;
			addChild(bg, false);
			width = bg.width;
			height = bg.height;

			ok = new HoveringTextButton(string.Empty, "start_btn");
			ok.label.size = 60;
			ok.onClick += onOk;
			ok.stretched = true;
			ok.height = 100;
			ok.setText(Strings.getString("Да"));
			// The buttons sit at the quarter and three-quarter marks. With width 1000, ok is
			// centered on 250 and cancel's x is 750 minus half of ok's width. Both are placed 50
			// above the bottom edge.
			ok.x = (int)(width/4-ok.width/2);
			ok.y = (int)(height-ok.height-50);
			addChild(ok, false);

			cancel = new HoveringTextButton(string.Empty, "start_btn");
			cancel.label.size = 60;
			cancel.onClick += onCancel;
			cancel.stretched = true;
			cancel.image.type = Image.Type.Sliced;
			cancel.width = 147;
			cancel.height = 100;
			cancel.setText(Strings.getString("Нет"));
			cancel.x = (int)(width/2+width/4-ok.width/2);
			cancel.y = (int)(height-ok.height-50);
			cancel.label.x = (int)((cancel.width-cancel.label.width)/2);
			cancel.label.y = (int)((cancel.height-cancel.label.height)/2);
			addChild(cancel, false);


			_text = TextFieldStack.getTextField();
			_text.width = 900;
			_text.multiline = true;
			_text.uitext.alignment = TextAnchor.MiddleCenter;
			_text.font = TextField.htButtonFont;
			_text.size = 60;
			_text.text = "?";
			_text.x = (int)((width-_text.width)/2);
			_text.y = 44;
			addChild(_text, false);

			_cross.visible = false;
			_cross.enable = false;
		}

		/// <summary>
		/// Recomputes x after the text changes so the 900-wide field stays centered in the dialog.
		/// </summary>
		public void setText(string question){
			_text.text = question;
			_text.x = (int)((width-_text.width)/2);
			_text.y = 44;
		}

		public void onOk(object sender){
			close();
		}

		public void onCancel(object sender){
			close();
		}
	}
}

/*
 * Shows a full-screen yes/no confirmation whose question is set through setText. Both built-in
 * handlers only close the window. Because ok and cancel are public fields, other code can attach
 * further handlers to them.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class EraseWindow : BaseWindow
	{
		public HoveringTextButton ok;
		public HoveringTextButton cancel;
		private TextField _text;

		public EraseWindow ()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite ("blacksprite");
			bg.image.type = Image.Type.Sliced;
			bg.width = 1300f;
			bg.height = 715f;
			bg.x = 0;
			bg.y = 0;
			this.width = bg.width;
			this.height = bg.height;
			addChild(bg);

			ok = new HoveringTextButton (Strings.getString ("Да"), "start_btn");
			ok.onClick += onOk;
			ok.label.size = 64;
			ok.image.type = Image.Type.Sliced;
			ok.width = 390f;
			ok.height = 195f;
			ok.x = (int)(width/4f - ok.width/2);
			ok.y = 421f;
			ok.label.x = (int)((ok.width - ok.label.width)/2);
			ok.label.y = (int)((ok.height - ok.label.height)/2);
			addChild(ok);

			cancel = new HoveringTextButton (Strings.getString ("Нет"), "start_btn");
			cancel.onClick += onCancel;
			cancel.label.size = 64;
			cancel.image.type = Image.Type.Sliced;
			cancel.width = 390f;
			cancel.height = 195f;
			// Mirrors the ok position on the right half: 650 + 325 - 195 = 780 for the 1300-wide
			// panel.
			cancel.x = (int)(width/2 + width/4 - ok.width/2);
			cancel.y = ok.y;
			cancel.label.x = (int)((cancel.width - cancel.label.width)/2);
			cancel.label.y = (int)((cancel.height - cancel.label.height)/2);
			addChild(cancel);

			_text = TextFieldStack.getTextField ();
			_text.width = 1150;
			_text.multiline = true;
			_text.uitext.alignment = TextAnchor.UpperCenter;
			_text.font = TextField.htButtonFont;
			_text.size = 64;
			_text.text = "?";
			// The height comes from the one-character placeholder plus 5 pixels; setText later
			// replaces it with a fixed 300.
			_text.height = _text.height + 5;
			_text.x = (int)((width - _text.width)/2);
			_text.y = 130;
			addChild (_text);

			_cross.visible = false;
			_cross.enable = false;
		}

		public void onOk(System.Object sender)
		{
			close ();
		}

		public void onCancel(System.Object sender)
		{
			close ();
		}

		public void setText(string question)
		{
			// Recentres on the new text width and fixes the height at 300 so multi-line questions
			// have room.
			_text.text = question;
			_text.x = (int)((width - _text.width)/2);
			_text.height = 300;
		}
	}
}

/*
 * Tutorial hint that registers itself in TutorHint.shared and puts its right edge near x 953. It
 * is added to the screen hidden and becomes visible once 10000 ms of updates have passed.
 * Separately, it destroys itself when its 20000 ms countdown runs out, so it stays visible for
 * roughly the second half of that time.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class TutorHint : TextHint
	{
        public static TutorHint shared;
		bool showed;
		public int elapsed;
		int time;

		public TutorHint(string text) : base(text)
		{
			elapsed = (20000);

			shared = this;
			isStatic = true;
			_bg.setSprite("bubble3_ur");
			_text.color = TextField.BLACK;

			// x is computed from the width before setText runs, so it uses the width from base
			// construction rather than from this text.
			x = 953 - width;
			y = 48;

			time = 0;
			showed = false;
			setText(text);
			show();
			visible = false;
		}

		public override void update()
		{
			base.update();
			time += Mainn.delta;
			if (time >= 10000 && !showed)
			{
				visible = true;
				showed = true;
			}

			if (elapsed > 0)
			{
				elapsed -= Mainn.delta;
				if (elapsed <= 0)
				{
					destroy();
					return;
				}
			}
		}

		public override void setText(string text)
		{
			// The background is 20 px wider and 25 px taller than the text, and the text sits
			// centred below a 15 px top band. For example, text 100x20 gives a 120x45 background,
			// with the text at x 10 and y 20.
			float DIST = 15;
			_text.text = text;
			_bg.width = _text.width + 20;
			_bg.height = _text.height + 10 + DIST;

			width = _bg.width;
			height = _bg.height;
			_text.x = (_bg.width - _text.width) / 2;
			_text.y = DIST + (_bg.height - DIST - _text.height) / 2;
		}
	}
}

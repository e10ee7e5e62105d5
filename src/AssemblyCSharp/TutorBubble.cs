/*
 * Black-text tutorial speech bubble whose background sprite matches one of four corner
 * orientations. setOrientation swaps the sprite and re-runs setText, which sizes the background to
 * the text and picks a text inset for that corner. Once showed is true, update counts elapsed down
 * from 5000 ms and destroys the bubble at zero.
 */
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
	public class TutorBubble : TextHint
	{
		/// <summary>
		/// Orientation codes; any other value sets no sprite and no text inset.
		/// </summary>
		public const int UP_RIGHT = 0,
																			UP_LEFT = 1,
																			DOWN_RIGHT = 2,
																			DOWN_LEFT = 3;
		private int _orientation;
		public static TutorHint shared;
		public int elapsed;
		int time;

		public TutorBubble(string text) : base(text)
		{
			elapsed = (5000);
			isStatic = true;
			_text.color = TextField.BLACK;
			_text.size = (16);
			_bg.x = 0;
			_bg.y = 0;
			time = 0;
			setOrientation(UP_RIGHT);
			// The 5000 ms countdown only starts once something sets showed to true.
			showed = false;
			setText(text);
		}

		public override void setText(string text)
		{
			_text.text = text;
			_bg.width = _text.width;
			_bg.height = _text.height + 5;
			switch (_orientation)
			{
				case UP_RIGHT:
					_text.x = 8;
					_text.y = 5;
					break;

				case UP_LEFT:
					_text.x = 16;
					_text.y = 5;
					break;

				case DOWN_RIGHT:
					_text.x = 8;
					_text.y = 1;
					break;

				case DOWN_LEFT:
					_text.x = 13;
					_text.y = 1;
					break;
			}
			// Goes through the width override below. With text 100 px wide, the container and
			// background become 125 px and the text stays 100 px.
			width = _bg.width;
			height = _bg.height;
		}

		public void setOrientation(int orientation)
		{
			_orientation = orientation;
			switch (orientation)
			{
				case UP_RIGHT:
					_bg.setSprite("bubble_ur");
					break;

				case UP_LEFT:
					_bg.setSprite("bubble_ul");
					break;

				case DOWN_RIGHT:
					_bg.setSprite("bubble_dr");
					break;

				case DOWN_LEFT:
					_bg.setSprite("bubble_dl");
					break;
			}
			setText(_text.text);
		}

		public override void update()
		{
			base.update();
			time += Mainn.delta;
			if (showed && elapsed > 0)
			{
				elapsed -= Mainn.delta;
				if (elapsed <= 0)
				{
					destroy();
					return;
				}
			}
		}

		public void setBg(string spriteName)
		{
			_bg.setSprite(spriteName);
		}

		/// <summary>
		/// The value is treated as the text width; the container, background and rect each get 25
		/// px more.
		/// </summary>
		public override float width
		{
			set
			{
				_width = value + 25;
				_text.width = value;
				_bg.width = value + 25;
				_rect.width = value + 25;

				updateScreenRect();
			}
			get
			{
				return _width;
			}
		}
	}
}

/*
 * Tutorial bubble tied to a target control. setOrientation stores the target and a shift for one
 * of seven placements, and each update repositions the bubble from the target's screen rect; if
 * the target is destroyed or hidden, the bubble is removed. Its lifecycle in update is an optional
 * delay (setDelay), a 1300 ms fade-in, up to 40000 ms visible, and then a 1300 ms fade-out. At the
 * end of the fade-out it removes and destroys itself and clears Tutorial.shared.bubble if that
 * points here. fadeOff and onPClick cut the visible phase short.
 */
using System;
using System.Linq;
using UnityEngine;

namespace AssemblyCSharp
{
	public class TutorBubble2 : TextHint
	{
		public const int UP_RIGHT = 0,
				UP_LEFT = 1,
				DOWN_RIGHT = 2,
				DOWN_LEFT = 3,
				UP_MIDDLE = 4,
				DOWN_MIDDLE = 5,
				MIDDLE_RIGHT = 6;

		/// <summary>
		/// One countdown serves both fades; it is reset to 1300 ms after the fade-in so the
		/// fade-out gets the full time.
		/// </summary>
		private int _ftime = _fadeTime;
		private const int _fadeTime = 1300;

		private int _orientation;
		private UnityEngine.Color _bgColor;
		public int btype;
		public float _shiftX, _shiftY;
		private BaseGUiContainer _object;
		private bool _fadeOn, _fadeOff;

		public static TutorHint shared;
		public int elapsed;
		public int delay;
		public bool delayed;

		public TutorBubble2(string text) : base(text)
		{
			elapsed = (40000);
			isStatic = true;
			_text.color = TextField.BLACK;
			_text.size = (32);
			_bg.x = 0;
			_bg.y = 0;
			// The starting background colour is kept so that fades change only its alpha.
			_bgColor = _bg.image.color;
			showed = false;
			setText(text);
		}

		public override void setText(string text)
		{
			float DIST = 30;
			_text.multiline = false;
			_text.text = text;

			// Text wider than 500 px is switched to multiline at 450 px, and its text is assigned
			// again after the width change.
			if (_text.width > 500)
			{
				_text.multiline = true;
				_text.width = 450;
				_text.text = (string.Empty);
				_text.text = text;
			}

			// Padding comes from the sliced sprite's borders (x left, y bottom, z right, w top).
			// Corner placements use the smaller side border on both sides, while the default case
			// uses the real left and right borders. For example, with left 20 and right 30, a
			// corner bubble is text + 40 wide and a middle one text + 50.
			int gap = (int)Math.Min(_bg.image.sprite.border.x, _bg.image.sprite.border.z);
			_text.y = _bg.image.sprite.border.w;
			_bg.width = this._text.width + gap * 2;
			switch (_orientation)
			{
				case UP_RIGHT:
					_text.x = gap;
					break;

				case UP_LEFT:
					_text.x = gap;
					break;

				case DOWN_RIGHT:
					_text.x = gap;
					break;

				case DOWN_LEFT:
					_text.x = gap;
					break;

				default:
					_text.x = _bg.image.sprite.border.x;
					_bg.width = _text.width + _bg.image.sprite.border.x + _bg.image.sprite.border.z;
					break;
			}
			_bg.height = _text.height + _bg.image.sprite.border.y + _bg.image.sprite.border.w;
			width = _bg.width;
			height = _bg.height;
		}

		public override float x
		{
			set
			{
				// Position is truncated to whole pixels before updatepos runs.
				_x = (int)value;
				_rect.x = _x;
				updatepos();
				updateScreenRectX();
			}
			get
			{
				return _x;
			}
		}

		public override float y
		{
			set
			{
				// y is stored negated, so the getter returns the negated value; setting 100 reads
				// back as -100.
				_y = -(int)value;
				_rect.y = _y;
				updatepos();
				updateScreenRectY();
			}
			get
			{
				return _y;
			}
		}

		/// <summary>
		/// The bubble is added to the top layer now but kept invisible; update counts delay down
		/// and starts the fade-in when it reaches zero.
		/// </summary>
		public void setDelay(int delay)
		{
			this.delay = delay;
			delayed = true;
			visible = false;
			show();
			update();
		}

		public void setOrientation(int orientation, BaseGUiContainer object_from)
		{
			_object = object_from;
			_orientation = orientation;
			switch (orientation)
			{
				case UP_RIGHT:
					_bg.setSprite("bubble3_ur");
					// Shifts use the bubble's current width and height, set by the last setText;
					// the setText at the end resizes the bubble but leaves the shifts unchanged.
					// For example, with a bubble 200 wide and a target 100 wide, shiftX = -200 +
					// 17 + 50 = -133.
					_shiftX = -width + 17 + _object.width / 2;
					_shiftY = object_from.height + 3;
					break;

				case UP_LEFT:
					_bg.setSprite("bubble3_ul");
					_shiftX = 15;
					_shiftY = object_from.height + 3;
					break;

				case DOWN_RIGHT:
					_bg.setSprite("bubble3_dr");
					_shiftX = -width + 37;
					_shiftY = -height - 3;
					break;

				case DOWN_LEFT:
					_bg.setSprite("bubble3_dl");
					_shiftX = 5;
					_shiftY = -height + 3;
					break;

				case UP_MIDDLE:
					_bg.setSprite("bubble3_um");
					_shiftX = object_from.width / 2 - width / 2;
					_shiftY = object_from.height + 3;
					break;

				case DOWN_MIDDLE:
					_bg.setSprite("bubble3_dm");
					_shiftX = object_from.width / 2 - width / 2;
					_shiftY = -height - 3;
					break;
				case MIDDLE_RIGHT:
					_bg.setSprite("bubble3_mr");
					_shiftX = -width;
					_shiftY = object_from.height / 2;
					break;
			}
			setText(_text.text);
		}

		public override void show()
		{
			GUIManager.topLayer.addChild(this);
			update();
		}

		public override void update()
		{
			base.update();

			// While delayed, nothing else runs, including following the target.
			if (delayed)
			{
				delay -= Mainn.delta;
				if (delay <= 0)
				{
					visible = true;
					_fadeOn = true;
					delayed = false;
				}
				else
					return;
			}

			if (_object != null)
			{
				// Checked in every phase after the delay, so a target that is gone or hidden ends
				// the bubble at once.
				if (_object.destroyed || !_object.visible)
				{
					remove();
					return;
				}
				x = _object._screenRect.x + _shiftX;
				y = _object._screenRect.y + _shiftY;
			}

            if (_fadeOn)
            {
                _ftime -= Mainn.delta;

                if (_ftime > 0)
                {
                    // Alpha rises as _ftime falls; with 650 ms left it is 0.5.
                    var alpha = 1 - (float)_ftime / _fadeTime;
                    _bg.image.color = new Color(_bgColor.r, _bgColor.g, _bgColor.b, alpha);
                    _text.uitext.color = new Color(_text.uitext.color.r, _text.uitext.color.g, _text.uitext.color.b, alpha);
                }
                else
                {
                    _fadeOn = false;
                    showed = true;
                    _text.visible = true;
                    _ftime = _fadeTime;
                }
            }

            // Visible time is counted only after the fade-in has set showed.
            if (showed && elapsed > 0)
            {
                elapsed -= Mainn.delta;

                if (elapsed <= 0)
                {
                    _fadeOff = true;
                }
            }

			if (_fadeOff)
			{
				_ftime -= Mainn.delta;
				// The text is hidden as soon as the fade-out starts, so in practice only the
				// background fades.
				_text.visible = false;

				if (_ftime >= 0)
				{
					var alpha = (float)_ftime / _fadeTime;
					_bg.image.color = new Color(_bgColor.r, _bgColor.g, _bgColor.b, alpha);
					_text.uitext.color = new Color(_text.uitext.color.r, _text.uitext.color.g, _text.uitext.color.b, alpha);
				}
				else
				{
					_fadeOff = false;
					showed = false;
					visible = false;
					remove();
					destroy();
					// Clears the tutorial's reference so it does not keep this destroyed bubble.
					if (Tutorial.shared.bubble == this)
						Tutorial.shared.bubble = null;
					return;
				}
			}
		}

		public void hide()
		{
			if (!showed) return;
			showed = false;
			visible = false;
            remove();
		}

		public void fadeOff()
		{
			// Restarts the fade timer at 1300 ms and ends any delay; elapsed 0 stops the visible
			// countdown.
			_ftime = _fadeTime;
			_fadeOff = true;
			delayed = false;
			elapsed = 0;
		}

		public void onPClick(object sender)
		{
			BaseGUiContainer o = sender as BaseGUiContainer;
			o.onClick -= onPClick;
			// Setting elapsed to 1 makes the next visible-phase update start the fade-out; the
			// handler unsubscribes itself, so it fires only once per subscription.
			elapsed = 1;
		}

		public void setBg(string spriteName)
		{
			_bg.setSprite(spriteName);
		}

        /// <summary>
        /// Unlike TutorBubble, the width is applied as given, with no extra padding.
        /// </summary>
        public override float width
        {
            get { return _width; }
            set
            {
                _width = value;
                _bg.width = value;
                _rect.width = value;

                updateScreenRect();
            }
        }
	}
}

/*
 * Animated bubble run by a small state machine over a MovieClip. show adds it to the GUI root and
 * steps frames 0 to 7, where it becomes visible. hide steps frames 8 to 11, then removes it, and
 * also destroys it when willDestroy is set. An optional delay defers show, and frames advance one
 * step every 1000/12 ms in update.
 */
using System.Json;
using UnityEngine;

namespace AssemblyCSharp
{
	public class magicBubble : BaseGUiContainer
	{
		public enum State { invisible, showing, visible, hiding }
		public State state;
		/// <summary>
		/// About 83 ms per step, timed here and separate from the clip's own setFPS(7).
		/// </summary>
		private int _frame_delta = (1000 / 12);
		int _delta_time;
		int _curFrame;
		MovieClip _bg;
		public int delay;
		public bool delayed, willDestroy;

		public magicBubble(string spriteName) : base(string.Empty)
		{
			state = State.invisible;
			_curFrame = 0;
			_bg = new MovieClip();
			_bg.setAnim(spriteName);
			_bg.setFPS(7);
			_bg.frame = 0;
			addChild(_bg, false);
			width = _bg.width;
			height = _bg.height;
			visible = false;
			willDestroy = false;
		}

		public override void update()
		{
			// Both delayed and a positive delay must be set; show runs on the update where the
			// delay reaches zero.
			if (delayed && delay > 0)
			{
				delay -= Mainn.delta;
				if (delay <= 0)
				{
					delayed = false;
					show();
				}
				else
					return;
			}

			if (visible)
			{
				_delta_time += Mainn.delta;
				if (_delta_time >= _frame_delta)
				{
					_delta_time -= _frame_delta;
					_curFrame++;

					// For example, seven steps after show, _curFrame hits 7 and the state turns
					// visible, and the block below pins frame 7 on that same step.
					if (state == State.showing)
					{
						if (_curFrame < 7)
							_bg.frame++;
						else
							state = State.visible;
					}

					if (state == State.visible)
					{
						_bg.frame = 7;
					}

					if (state == State.hiding)
					{
						// Hiding starts at step 7, shows frames 8 to 11, and finishes on the step
						// where _curFrame reaches 12.
						if (_curFrame < 12)
							_bg.frame++;
						else
						{
							remove();
							visible = false;
							state = State.invisible;
							_curFrame = 12;
							if (willDestroy)
								destroy();
						}
					}
				}
			}
		}

		public void show()
		{
			visible = true;
			state = State.showing;
			_curFrame = 0;
			_bg.frame = 0;
            GUIManager.root.addChild(this, false);
		}

		public void hide()
		{
			state = State.hiding;
			// Always restarts from frame 7, whatever the show progress; frames only advance while
			// visible is true.
			_curFrame = 7;
			_bg.frame = 7;
		}
	}
}

/*
 * Makes a two-state image button: frame1 is normal, frame2 is selected and frame4 is disabled.
 * Hover, out and release each re-show the frame that matches selected. enable toggles mouseEnabled
 * and swaps between frame1 and frame4. A click plays sound when it is not empty. The optional hint
 * is shown on hover, hidden on out or removal, and destroyed along with the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class OnOffBtn: ImageSprite
	{
		public string sound;
		protected string animstate;
		public bool selected;
		public int int1;
		public BaseHint hint = null;
		protected Sprite _texture;
		protected Sprite frame1;
		protected Sprite frame2;
		protected Sprite frame3;
		protected Sprite frame4;
	
		public OnOffBtn ():base()
		{
			sound = "button_normal";
			mouseEnabled = true;
		}

		/// <summary>
		/// Acts only on a change. Disabling shows frame4 even when the button is selected, and
		/// re-enabling always shows frame1, whatever selected is.
		/// </summary>
		virtual public bool enable
		{
			get
			{
				return mouseEnabled;
			}
			set
			{
				if(mouseEnabled != value)
				{
					mouseEnabled = value;
					if(value)
					{
						setSprite(frame1);
					}
					else
					{
						setSprite(frame4);
					}
				}
			}
		}

		public virtual void init(string state1, string ic="")
		{
			this.animstate = state1;
			// Expects sprites named state1_0 and state1_1, and state1_2 for the disabled look.
			this.setAnim(state1 + "_0", state1 + "_1", state1 + "_2");
		}

		override public void update()
		{
			if(this._visible == false)
				return;
			base.update();
		}

		/// <summary>
		/// frame3 is not set here. When the first or second sprite is missing, nothing is shown,
		/// but frame4 has already been assigned.
		/// </summary>
		public virtual void setAnim(string state1, string state2, string state3)
		{
            frame1 =  ResMan.getSprite (state1);
			frame2 = ResMan.getSprite (state2);
			frame4 = ResMan.getSprite (state3);
			if(frame1 == null || frame2 == null)
				return;
			setSprite(frame1);
		}

		/// <summary>
		/// There is no separate hover frame; hovering keeps the frame that matches selected.
		/// </summary>
		override protected void mouseOver()
		{
			base.mouseOver();
			if(this.selected == true)
			{
				setSprite(frame2);
			}
			else
			{
				setSprite(frame1);
			}
			if(hint != null)
				hint.show();
		}

		override protected void mouseOut()
		{
			base.mouseOut();
			if(this.selected == true)
			{
				setSprite(frame2);
			}
			else
			{
				setSprite(frame1);
			}
			if(hint != null)
				hint.hide();
		}

		/// <summary>
		/// A disabled button returns before touching hover state. Hits cover the whole rect, with
		/// no alpha test.
		/// </summary>
		override protected void checkMouse()
		{
			if(this.mouseEnabled == false)
				return;

			if(GUIManager.hasMouseOver == true)
			{
				if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
				}
				return;
			}

			if(this._screenRect.Contains(GUIManager.mousePosition) == true)
			{
				if(_mouseOver == false)
				{
					_mouseOver = true;
					mouseOver();
					GUIManager.hasMouseOver = true;
				}
				else
				{
					_mouseOver = true;
					GUIManager.hasMouseOver = true;
				}

				if(Input.GetMouseButtonDown(0))
				{
					mouseDown();
				}
				if(Input.GetMouseButtonUp(0))
				{
					mouseUp();
				}
			}
			else
			{
				if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
				}
				else
				{
					_mouseOver = false;
				}
			}
		}

		override public void remove()
		{
			if(this.hint != null)
			{
				this.hint.hide();
			}
			base.remove();
		}

		/// <summary>
		/// Empty, so pressing does nothing in this class and the base press handling does not run.
		/// </summary>
		override protected void mouseDown()
		{
		}

		override protected void mouseUp()
		{
			// Release is handled only when a press was recorded in _mouseDown.
			if(_mouseDown == false)
				return;
				base.mouseUp();
			if(this.selected == true)
			{
				setSprite(frame2);
			}
			else
			{
				setSprite(frame1);
			}
		}

		/// <summary>
		/// There is no enable check, so selecting a disabled button replaces its frame4 look.
		/// </summary>
		public void select(bool val)
		{
			if(this.selected == val)
				return;
			this.selected = val;

			if(this.selected == true)
			{
				setSprite(frame2);
			}
			else
			{
				setSprite(frame1);
			}
		}

		override public void onRemoveFromStage()
		{
			if(this.hint != null)
			{
				hint.hide();
			}
			base.onRemoveFromStage();
		}

		override public void destroy()
		{
			if(this.hint != null)
			{
				hint.destroy();
			}
			base.destroy();

		}

		override protected void mousenClick()
		{
			// No sound is played when sound is the empty string.
			if(this.sound != string.Empty)
			{
				SoundManager.playSound(sound);
			}
			base.mousenClick();
		}
	}
}

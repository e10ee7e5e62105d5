/*
 * A button on ImageSprite with four frames named <state>_0 to _3: normal, hover, pressed and
 * disabled. Hover, press, release and out swap frames. A click plays a sound before onClick. An
 * optional hint follows hover and is hidden or destroyed along with the button. Unlike the base
 * class, hovering claims GUIManager.hasMouseOver, so nodes tested later in the frame lose hover.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class CustomButton : ImageSprite
	{
		public string sound;
		protected string _animName;
		public int int1;
		public BaseHint hint;
		
		protected Sprite _texture;
		protected Sprite frame1;
		protected Sprite frame2;
		protected Sprite frame3;
		protected Sprite frame4;
		
		public CustomButton ()
		{	
			sound = "button_normal";
			mouseEnabled = true;
		}
		
		/// <summary>
		/// Only a change does anything. Disabling shows frame4, makes checkMouse return at once and
		/// stops checkClick from claiming the button.
		/// </summary>
		public virtual bool enable 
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
					} else {
						setSprite(frame4);
					}
				}			
			}
		}
		
		public virtual void init(string state1,string ic="")
		{
			_animName=state1;
			setAnim(state1+"_0",state1+"_1",state1+"_2",state1+"_3");
		}
		
		public override void update()
		{
			if(!_visible)return;
			base.update();
		}
		
		/// <summary>
		/// If any of the first three frames is missing, the current sprite is kept. frame4 may
		/// still be null.
		/// </summary>
		public virtual void setAnim(string state1,string state2,string state3,string state4)
		{
			frame1 = ResMan.getSprite(state1);
			frame2 = ResMan.getSprite(state2);
			frame3 = ResMan.getSprite(state3);
			frame4 = ResMan.getSprite(state4);
			if(frame1==null || frame2 == null || frame3 == null)
				return;
			setSprite(frame1);
		}
		
		protected override void mouseOver()
		{
			base.mouseOver();
			setSprite(frame2);
			if(hint!=null)
				hint.show();
		}
		
		protected override void mouseOut()
		{
			base.mouseOut();
			setSprite(frame1);
			if(hint!=null)
				hint.hide();
		}
		
		protected override void checkMouse()
		{
 			// A disabled button keeps its _mouseOver state as it was and fires nothing.
 			if(!mouseEnabled)
				return;
			if(GUIManager.hasMouseOver)
			{
				if(_mouseOver)
				{
					_mouseOver=false;
					mouseOut();
				}
				return;
			}
			
			
			if(_screenRect.Contains(GUIManager.mousePosition))
			{
				// Setting hasMouseOver here makes every node tested later this frame drop its
				// hover.
				if(!_mouseOver)
				{
					_mouseOver=true;					
					mouseOver();
					GUIManager.hasMouseOver = true;
				}
				else
				{
					_mouseOver=true;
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
				
			}else if(_mouseOver)
			{
				_mouseOver=false;
				mouseOut();
			}else
			{
				_mouseOver=false;
			}	
		}
		
		public override void remove()
		{
			if(hint!=null)
				hint.hide();
			base.remove();
		}
		
		protected override void mouseDown()
		{
			base.mouseDown();
			setSprite(frame3);
		}
		
		/// <summary>
		/// Without a press seen on this button, the sprite is not reset to frame1.
		/// </summary>
		protected override void mouseUp()
		{
			if(!_mouseDown)
				return;
			
			
			base.mouseUp();
			setSprite(frame1);
		}
		
		public override void onRemoveFromStage()
		{
			if(hint!=null)
			{
				hint.hide();
			}
			base.onRemoveFromStage();
		}
		
		public override void destroy()
		{
			if(hint!=null)
			{
				hint.destroy();
			}
			base.destroy();
		}
		
		protected override void mousenClick()
		{			
			// An empty sound name disables the sound.
			if(sound!=string.Empty)
			{
				SoundManager.playSound(sound);
			}
			base.mousenClick();
		}		
	}
}

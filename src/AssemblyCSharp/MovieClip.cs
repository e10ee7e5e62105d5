/*
 * Plays a frame animation on an ImageSprite. setAnim collects sprites named state_0, state_1 and
 * so on until one is missing. updateTime advances the frame at the set FPS, and the frame setter
 * draws the sprite for that frame. Hover here covers the whole rect, with no alpha test and no
 * mouseEnabled check.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class MovieClip: ImageSprite
	{
		protected List<Sprite> sprites;
		private int _delta_time;
		private int _fps;
		private int _delta_fps;
		private int _frame;
		public int totalframes;

		public BaseHint hint = null;
		public Sprite texture;
		public MovieClip():base()
		{
			// Sprites are not loaded yet, and the setter stores -1 without drawing anything.
			frame =-1;
			mouseEnabled = true;
			_delta_time = 0;
			setFPS(10);
		}

		/// <summary>
		/// For "run", loading stops at the first missing name: with run_0 and run_1 present,
		/// totalframes is 2. With no frames at all, nothing is drawn.
		/// </summary>
		public virtual void setAnim(string state1)
		{
			sprites = new List<Sprite>();
			int k=0;
            Sprite frameSprite = ResMan.getSprite (state1 + "_" + k);
            
            while(frameSprite != null)
			{
				sprites.Add(frameSprite);
				k++;
				frameSprite = ResMan.getSprite(state1 + "_" + k);
			}
			totalframes = sprites.Count;
			// Resets the frame so the setter draws the new animation's first frame.
			_frame = -1;
			frame = 0;
		}

		override protected void checkMouse()
		{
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
		/// <summary>
		/// Values outside 0..totalframes-1 are stored but not drawn, so a frame equal to
		/// totalframes marks the end of the animation.
		/// </summary>
		public int frame
		{
			get
			{
				return _frame;
			}
			set
			{
				if(_frame == value)
					return;
				
				this._frame = value;
				if(_frame >= totalframes)
					return;
				if(_frame <0)
					return;
				if(sprites[_frame] != null)
					setTexture(sprites[_frame]);
			}
		}
		/// <summary>
		/// delta is in milliseconds. At most one frame advances per call, and the surplus carries
		/// over: at 10 FPS (100 ms) a delta of 250 advances one frame and leaves 150. Advancing
		/// stops once frame reaches totalframes.
		/// </summary>
		public void updateTime(int delta)
		{
			_delta_time +=delta;
			if(_delta_time >=_delta_fps)
			{
				_delta_time -=_delta_fps;
				if(_frame >= totalframes)
					return;
				frame +=1;
			}
		}

		public void setFPS(int fps)
		{
			_fps = fps;
			// Integer division: 3 FPS gives 333 ms, and 0 throws a DivideByZeroException.
			_delta_fps = 1000/fps;  
		}
	}
}

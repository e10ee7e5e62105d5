/*
 * Manages windows on the top GUI layer: a static list keeps open windows in order with the topmost
 * last, and open and close hide or reveal the other windows flagged needHide. A shared dark
 * backdrop fades in when the first window that wants it opens and fades out when the last such
 * window closes, with updateTime stepping its alpha each call. createWindowBg must run before any
 * open or screen-mode call, since it builds the list and the backdrop. Tutorial messages hidden by
 * an opening window are remembered on that window and shown again when it closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class BaseWindow : BaseGUiContainer
	{
		public enum Types { PARTY = 0 }
		protected ImageSprite _sprite;
		public delegate void OpenWindowHandler(BaseWindow sender, EventArgs e);
		public event OpenWindowHandler OnOpenWindow;
		
		/// <summary>
		/// Backdrop fade state read by updateTime: 1 fades in, 0 fades out, 2 does nothing.
		/// </summary>
		private static int _showBG = 2;
		private bool _showcross;
		private bool _tutorHidden = false;
		private bool _tutorHidden2 = false;
		/// <summary>
		/// Number of open windows that asked for the backdrop; the fade-out starts only when this
		/// drops back to zero.
		/// </summary>
		private static int need_bg_count = 0;
		
		private static Color _bgcolor;
		protected bool _needbg;
		
		
		private static List<BaseWindow> _opened_windows;
		
		
		private static ImageSprite _dark_bg;
		
		protected CustomButton _cross;
		
		public bool needDestroy;
		public bool needHide;
		protected ImageSprite _background;
		
		public  bool opened;
		
		public bool showcross
		{
			get{ return _showcross;}
			set
			{
				_showcross = value;
				_cross.visible = value;
				_cross.enable = value;
			}
		}
		
		public BaseWindow()
			: base (string.Empty)
		{
			_needbg = false;
			opened = false;
			needHide = true;
			needDestroy = false;
			
			
			_cross = new CustomButton();
			_cross.init("cross",string.Empty);
			// The width may not be final yet, so open places the cross again from the width at
			// that time.
			_cross.x = this.width-_cross.width-5;
			_cross.y = 5;
			_cross.onClick += this.onCross;
			_cross.visible = false;
			_cross.enable = false;
			
		}
		
		public void onCross(object sender)
		{
			this.close();
		}
		
		public static void createWindowBg()
		{
			// The counter and the window list are reset on every call, while the backdrop sprite
			// is created only once.
			need_bg_count = 0;
			_opened_windows = new List<BaseWindow>();
			if(_dark_bg == null)
			{
				_dark_bg = ImageSpriteStack.getImageSprite("blurbg");
				
				_dark_bg.x = 0;
				_dark_bg.y = 0;
				_dark_bg.image.type = Image.Type.Filled;
				_dark_bg.width = 1921;
				_dark_bg.height = 1085;
				_dark_bg.mouseEnabled = false;
				_bgcolor = _dark_bg.image.color;
				_dark_bg.image.color = _bgcolor;
				_dark_bg.visible = false;
				
				GUIManager.topLayer.addChild(_dark_bg, false);
				
			}
		}
		
		public static void onFullScreen()
		{
			_dark_bg.width = Screen.currentResolution.width;
			_dark_bg.height = Screen.currentResolution.height;
			for(int i=0;i<_opened_windows.Count;i++)
			{
				updateWindowPos(_opened_windows[i]);
			}
		}
		
		/// <summary>
		/// Centres on a layout 1920 wide and Mainn.CUR_HEIGHT tall: a window 800 by 600 with
		/// CUR_HEIGHT 1080 lands at x 560, y 240.
		/// </summary>
		private static void updateWindowPos(BaseWindow window)
		{
			if(Mainn._fullscreen){
				window.x = (int)((1920-window.width)/2);
				window.y = (int)((Mainn.CUR_HEIGHT-window.height)/2);
			}
			else
			{
				window.x = (int)((1920-window.width)/2);
				window.y = (int)((Mainn.CUR_HEIGHT-window.height)/2);
			}
		}
		
		
		public static void onNormalScreen()
		{
			if(_dark_bg != null)
			{
				_dark_bg.width = 1920;
				_dark_bg.height = 1920;
			}
			for(int i=0;i<_opened_windows.Count;i++)
			{
				updateWindowPos(_opened_windows[i]);
			}
		}
		
		public virtual void open()
		{
			GUIManager.topLayer.addChild(this,false);
			visible = true;
			updateWindowPos(this);
			// Removing before adding moves a window that is already open to the end, which makes
			// it the topmost.
			_opened_windows.Remove(this);
			_opened_windows.Add(this);
			
			if( OnOpenWindow != null )
			{
				OnOpenWindow( this, EventArgs.Empty );
			}
			
			// Only windows flagged needHide hide others, and only those flagged needHide get
			// hidden, each receiving onHide.
			if(needHide)
			{
				for(int i=0;i<_opened_windows.Count;i++)
				{
					if(_opened_windows[i] != this )
						if(_opened_windows[i].needHide)
					{
						_opened_windows[i].visible = false;
						_opened_windows[i].onHide();
					}
				}
			}
			// showBG runs before opened is set, so its opened guard skips the count only when open
			// is called on a window already open.
			if(_needbg)
				showBG();
			
			opened = true;
			
			bool hide1 = false;
			bool hide2 = false;
			
			// Each tutorial message on screen is hidden and flagged on this window so that close
			// can show it again.
			if(Tutorial.shared.message1 !=null)
			{
			if(Tutorial.shared.message1.showed)
			{
				Tutorial.shared.message1.hide();
				hide1 = true;
			}
			}
			if(Tutorial.shared.message2 != null)
			{
			if(Tutorial.shared.message2.showed)
			{
				Tutorial.shared.message2.hide();
				hide2 = true;
			}
			}
			
			if(hide1 || hide2)
			{
				_tutorHidden |= hide1;
				_tutorHidden2 |= hide2;
			}
			
			_cross.x = this.width-_cross.width-10;
			
			_cross.y = 10;
			if(!haveChild(_cross))
				addChild(_cross,false);
			
			
			onOpen();
		}
		
		protected virtual void onOpen()
		{}
		
		protected virtual void onTop()
		{}
		protected virtual void onHide()
		{}
		
		public virtual void onClose()
		{
			
		}
		
		public virtual void close()
		{
			
			GUIManager.topLayer.removeChild(this);
			visible = false;
			_opened_windows.Remove(this);
			// The window now last is made visible again if it is flagged needHide, undoing the
			// hiding that open does.
			if(_opened_windows.Count>0 )
				if((_opened_windows[_opened_windows.Count-1] != this 
				    && _opened_windows[_opened_windows.Count-1].needHide)
				   )
			{
				
				_opened_windows[_opened_windows.Count-1].visible = true;
			}
			
			
			// hideBG runs while opened is still true, which its guard requires.
			if(_needbg)
				hideBG();
			
			opened = false;
			
			if(_opened_windows.Count>0 && _opened_windows[_opened_windows.Count-1].visible)
				_opened_windows[_opened_windows.Count-1].onTop();
			
			bool show1 = true;
			bool show2 = true;
			if(Tutorial.shared.message1 != null && _tutorHidden)
			{
				Tutorial.shared.message1.show();
				show1 = false;
			}
			if(Tutorial.shared.message2 != null && _tutorHidden2)
			{
				Tutorial.shared.message2.show();
				show2 = false;
			}
			
			if(!show1 || !show2)
			{
				_tutorHidden = false;
				_tutorHidden2 = false;
			}
			
			onClose();
			
			if(needDestroy)
				this.destroy();
		}
		
		private void showBG()
		{
			if(opened)
				return;
			// Only the first window that asks starts the fade-in; later ones only add to the
			// count.
			if(need_bg_count>0)
			{
				need_bg_count++;
				return;
			}
			
			need_bg_count++;
			
			_showBG = 1;
			_dark_bg.visible = true;
		}
		private void hideBG()
		{
			if(!opened)
				return;
			if(need_bg_count == 0)
				return;
			// The fade-out starts when the last window that asked closes; updateTime hides the
			// sprite once alpha reaches zero.
			need_bg_count--;
			if(need_bg_count == 0)
				_showBG = 0;
		}
		
		public static void updateTime()
		{
			if(_showBG == 1)
			{
				// With a delta of 16 the alpha rises by 0.016 per call, so fading from 0 to 1
				// takes about 63 calls.
				_bgcolor.a+=0.001f*Mainn.delta;
				if(_bgcolor.a>=1)
				{
					_showBG = 2;
				}
				else
					_dark_bg.image.color = _bgcolor;
			}
			else
				if(_showBG == 0)
			{
				
				_bgcolor.a-=0.001f*Mainn.delta;
				
				if(_bgcolor.a<=0)
				{
					_showBG = 2;
					_dark_bg.visible = false;
				}
				else
					_dark_bg.image.color = _bgcolor;
			}
		}
	}
}

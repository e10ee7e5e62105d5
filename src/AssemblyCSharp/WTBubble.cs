/*
 * Speech bubble anchored to a GUI object: setOrientation picks one of eight bubble sprites and an
 * offset from that object, and setText sizes a sliced background from the text and the sprite's
 * borders. update drives a lifecycle held in the flags below: an optional delay, a 1000-unit
 * fade-in, a visible period counted down from elapsed, then a fade-out that hides and destroys the
 * bubble. The bubble also destroys itself when its object leaves the stage, and hides early when
 * the related window is closed or invisible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class WTBubble : BaseGUiContainer
	{
		public const int UP_RIGHT 	= 0;
		public const int UP_LEFT 	= 1;
		public const int DOWN_RIGHT = 2;
		public const int DOWN_LEFT 	= 3;
		
		public const int UP_MIDDLE	= 4;
		public const int DOWN_MIDDLE = 5;
		
		public const int MIDDLE_RIGHT = 6;
        public const int MIDDLE_LEFT  = 7;
		
		private int _orientation;
		
		/// <summary>
		/// Original background tint, kept so the fades change only alpha.
		/// </summary>
		private Color _bgColor;
		
		protected TextField 		_text;			
		protected ImageSprite 	_bg;
		public    bool					showed;	
		public    bool          isStatic;
		
		/// <summary>
		/// elapsed is the remaining visible time once shown; delay counts down before the fade-in.
		/// </summary>
		public int elapsed;
		public int delay;
		
		public  bool delayed;
		
		public BaseGUiContainer window;
		
		public float shiftX;
		public float shiftY;
		
		BaseGUiContainer _object;
		
		public WTBubble (string text) : base(string.Empty){
			isStatic = false;
			showed = false;
			width = 100;
			height = 100;
			
			_bg = ImageSpriteStack.getImageSprite("hint1");
			_bg.image.type = Image.Type.Sliced;
			
			_bg.width = 220;
			_bg.height = height;
			
			addChild(_bg, false);
			
			_bgColor = _bg.image.color;
			
			_text = TextFieldStack.getTextField();
			_text.width = 200;
			addChild(_text, false);
			
			_text.x = 12;
			_text.y = 3;
			
			elapsed = 30000;
			isStatic = true;
			_text.color = TextField.BLACK;
			_text.uitext.alignment = TextAnchor.UpperCenter;
			_text.size = 32;
			
			_bg.x = 0;
			_bg.y = 0;
			
			showed = false;
			
			setText(text);
		}
		
		private void onObjectRemoveFromStage(object sender) {
			_object.onStageRemove -= new BaseGUiContainer.MethodContainer(onObjectRemoveFromStage);
			
			destroy();
		}
		
		public void setOrientation(int orientation, BaseGUiContainer object_from)
		{
			_object = object_from;
			// Lets onObjectRemoveFromStage destroy the bubble together with its object.
			_object.onStageRemove += onObjectRemoveFromStage;
			
			_orientation = orientation;
			switch (orientation)
			{
			case UP_RIGHT:
				_bg.setSprite("bubble3_ur");
				// Offsets use the bubble's current size, e.g. UP_MIDDLE with an object 200 wide
				// and a bubble 120 wide gives shiftX = 100 - 60 = 40.
				shiftX = -width;
				shiftY = object_from.height + 3;
				break;
			case UP_LEFT:
				_bg.setSprite("bubble3_ul");
				shiftX = object_from.width - 15;
				shiftY = object_from.height + 3;
				break;
			case DOWN_RIGHT:
				_bg.setSprite("bubble3_dr");
				shiftX = -width + 50;
				shiftY = -height - 3;
				break;
			case DOWN_LEFT:
				_bg.setSprite("bubble3_dl");
				shiftX = 10;
				shiftY = -height + 24;
				break;

			case UP_MIDDLE:
				_bg.setSprite("bubble3_um");
				shiftX = (object_from.width)/2 - width/2;
				shiftY = object_from.height + 3;
				break;
			case DOWN_MIDDLE:
				_bg.setSprite("bubble3_dm");
				shiftX = (object_from.width)/2 - width/2;
				shiftY = -height - 3;
				break;
			case MIDDLE_RIGHT:
				_bg.setSprite("bubble3_mr");
				shiftX = -width;
				shiftY = (object_from.height)/2;
				break;
			case MIDDLE_LEFT:
				_bg.setSprite("bubble3_ml");
				shiftX = object_from.width;
				shiftY = (object_from.height)/2 - height/2 - 15;
				break;
			}
			
			x = shiftX;
			y = shiftY;
			
			// Lays the text out again for the new sprite's borders.
			setText(_text.text);
		}
		
		public void setText(string text) {
			_text.multiline = false;
			
			_text.text = text;
			// Text is first laid out on one line; beyond 500 px it wraps at 450.
			if (_text.width > 500)
			{
				_text.multiline = true;
				_text.width = 450;
				_text.text = string.Empty;
				_text.text = text;
			}
			
			// Unity sprite borders are left, bottom, right, top; for the four corner orientations
			// the smaller side border pads both sides.
			int borderL = (int) Math.Min(_bg.image.sprite.border.x, _bg.image.sprite.border.z);
			
			_text.y = _bg.image.sprite.border.w;
			
			_bg.width = _text.width + borderL*2;
			
			switch (_orientation)
			{
			case 0:
				_text.x = borderL;
				break;
			case 1:
				_text.x = borderL;
				break;
			case 2:
				_text.x = borderL;
				break;		
			case 3:
				_text.x = borderL;
				break;
				
			// Middle orientations use the real left and right borders instead.
			default:
				_text.x = _bg.image.sprite.border.x;
				_bg.width = _text.width + _bg.image.sprite.border.x + _bg.image.sprite.border.z;
				break;
			}
			_bg.height = _text.height + _bg.image.sprite.border.y + _bg.image.sprite.border.w;
			
			width = _bg.width;
			height = _bg.height;
		}
		
		public virtual void show() {
			// Without an anchor object show does nothing; showed is set only when a fade-in
			// completes.
			if(_object != null) {
				_object.addChild(this, false);		
				update();
			}
		}
		
		public void hide() {
			if (!showed)
				return;
			
			showed = false;
			
			remove();
		}
		
		override public void remove() {
			Loger.shared.addString("WTBubble remove itself");
			base.remove();
		}
		
		public void setDelay(int delay) {
			this.delay = delay;
			delayed = true;
			visible = false;
			
			show();
			update ();
		}
		
		private const int _fadeTime = 1000;
		private int _ftime = _fadeTime;
		private bool _fadeOn = false;
		private bool _fadeOff = false;
		
		public override void update() {
			base.update ();
			
			if(delayed) {
				// While delayed the bubble stays invisible and update returns before any other
				// step.
				delay -= Mainn.delta;
				
				if(delay <= 0) {
					visible = true;
					_fadeOn = true;
					delayed = false;
				} else {
					return;
				}
			}	
			
			if(_object is BaseGUiContainer) {
				if(_object.destroyed) {
					remove();
					return;
				}
					
				x = shiftX;
				y = shiftY;
			}
			
			if(_fadeOn) {
				_ftime -= Mainn.delta;				

				if(_ftime > 0) {
					// Alpha rises as _ftime falls, e.g. _ftime 750 gives 0.25; the text keeps its
					// own RGB.
					float alpha = 1f - (float)_ftime/(float)_fadeTime;					
					_bg.image.color = new Color(_bgColor.r, _bgColor.g, _bgColor.b, alpha);
					
					_text.uitext.color = new Color(_text.uitext.color.r, _text.uitext.color.g, _text.uitext.color.b, alpha);
				} else {
					_fadeOn = false;
					showed = true;
					
					if(_object is BaseGUiContainer)
						_object.addChild(this, false);
					
					// Resetting _ftime lets the fade-out reuse the same timer.
					_ftime = _fadeTime;
				}
			}
			
			if(showed && elapsed > 0) {
				// Hides without fading when the related window is closed or hidden.
				if(window is BaseWindow && !(window as BaseWindow).opened) {
					hide();
					return;
				}
				
				if (window != null && !window.visible)
				{
					hide ();
					return;
				}
								
				elapsed -= Mainn.delta;			
				
				if(elapsed <= 0) {
					_fadeOff = true;
				}
			}                                        
			
			if(_fadeOff) {
				_ftime -= Mainn.delta;				
				if(_ftime >= 0) {
					// Alpha falls with _ftime, e.g. 250 gives 0.25.
					float alpha = (float)_ftime/(float)_fadeTime;
					_bg.image.color = new Color(_bgColor.r, _bgColor.g, _bgColor.b, alpha);
					
					_text.uitext.color = new Color(_text.uitext.color.r, _text.uitext.color.g, _text.uitext.color.b, alpha);
				} else {
					_fadeOff = false;
					hide();
					destroy();
					
					// Clears the tutorial's reference to this bubble once it is destroyed.
					if(WindowTutorial.shared.bubble == this)
						WindowTutorial.shared.bubble = null;
				}
			}
		}
		
		public void onPClick(object sender) {
			BaseGUiContainer cont = sender as BaseGUiContainer;
			cont.onClick -= new MethodContainer(onPClick);
			
			// Cuts the visible period short so the next countdown step starts the fade-out.
			elapsed = 1;	
		}
	}
}

/*
 * Timed tutorial message window: a 1000 px wide sliced background with large wrapped white text,
 * placed near the top of a 1920 wide layout. show attaches it to window and restarts a 20000
 * countdown that update runs down before hiding and closing it, and a click cuts the countdown to
 * 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class WTMessage : BaseWindow
	{				
		private ImageSprite _bg;		
		
		private TextField		_text;
		public  int					elapsed;
		
		public  bool        showed;	
		
		public BaseGUiContainer window;
		
		public WTMessage ()
		{
			needHide = false;
			
			_needbg = true;
			
			_bg = ImageSpriteStack.getImageSprite("tut_bg");
			_bg.image.type = Image.Type.Sliced;
			
			_bg.width = 1000;
			_bg.mouseEnabled = true;
			
			_bg.x = 0;
			_bg.y = 0;
			
			addChild(_bg, false);
			
			width = _bg.width;
			height = _bg.height;

			// * текст окна
			_text = TextFieldStack.getTextField();
			_text.text = string.Empty;
			_text.color = TextField.WHITE;
			_text.size = 64;
			
			_text.width = 800f;
			_text.multiline = true;
			
			_text.uitext.alignment = TextAnchor.MiddleCenter;
			
			_text.x = (_bg.width - _text.width)/2;
			_text.y = (_bg.height - _text.height)/2;
			
			addChild(_text, false);
			
			// Horizontally centred in a 1920 px wide layout, 5 px from the top.
			x = (1920-_bg.width)/2;
			y = 5;
			
			showed = false;
			
			elapsed = 20000;
			
			onClick += new MethodContainer(onMessageClick);
		}
		
		public string text {
			get {
				return _text.text;
			}
		}
		
		public void setText(string text) {										
			_text.text = text;
			
			// Appending a space and trimming reassigns the text without surrounding whitespace;
			// the background is text height plus 60, e.g. text 100 high gives 160 with text y =
			// 30.
			_text.text = _text.text + " ";
			_text.text = _text.text.Trim();
			
			_bg.height = _text.height + 60;
			
			_text.x = (_bg.width-_text.width)/2;
			_text.y = (_bg.height-_text.height)/2;
			
			width = _bg.width;
			height = _bg.height;
		}
		
		public void show() {
			visible = true;

			if(window != null) {
				window.addChild(this, false);
			}
			
			showed = true;			
			
			elapsed = 20000;
			
			open();			
		}
		
		public void hide() {
			visible = false;

			if(window != null) {
				window.removeChild(this);
			}
			
			showed = false;
		}
		
		public void onMessageClick(object sender) {			
			elapsed = 1;			
		}
		
		public float setWidth(float value)
		{
			// Keeps _rect and background in step, then rewraps the text 60 narrower and regrows
			// the background height to fit.
			_width = value;
			
			_rect.width = value;
			
			if(_bg != null)
				_bg.width = value;
			
			if(_text != null) {
				_text.width = value - 60;
				_text.text = _text.text + " ";
				_text.text = _text.text.Trim();
				
				_bg.height = _text.height + 60;
				
				_text.x = (_bg.width-_text.width)/2;
				_text.y = (_bg.height-_text.height)/2;
			}
			
			updateScreenRect();
			return _width;
		}
		
		public float setHeight(float value)
		{
			_height = value;
			
			_rect.height = value;
			
			if(_bg != null) 
				_bg.height = value;
			
			if(_text != null) {
				// Unlike setWidth, the background keeps the given height and only the text box
				// shrinks.
				_text.height = value - 60;
				_text.text = _text.text + " ";
				_text.text = _text.text.Trim();
				
				_text.x = (_bg.width-_text.width)/2;
				_text.y = (_bg.height-_text.height)/2;
			}
			
			updateScreenRect();
			return _height;
		}
		
		public override void update() {
			base.update();
			
			// Counts down only while shown; reaching zero both hides and closes the window.
			if(showed && elapsed > 0) {
				elapsed -= Mainn.delta;			
				
				if(elapsed <= 0) {
					hide();
					close();
				}
			}
		}
	}
}

/*
 * Shows a full-screen splash that plays a smoke animation and then fades a picture in, holds it
 * and fades it out, closing itself when done. It is used through the lazily created `shared`
 * instance. One of the `set…Pic` methods picks the picture, and opening the window calls `onOpen`,
 * which resets the timers and starts the first phase. From then on, each `update` call advances
 * the smoke frames by elapsed time and steps one phase chain: fade-in with shrink, a short grow, a
 * hold, then a fade-out that ends in `close()`.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class PostingWindow : BaseWindow
	{
		private static PostingWindow _instance;

		private static ImageSprite _bbg;
		private static ImageSprite _pic;
		private static ImageSprite _smoke;
		private BaseGUiContainer img;
	
		/// <summary>
		/// Builds three layers in order: a tiled backdrop, smoke with its own material, and an
		/// `img` container holding the framed picture. The window size is taken from the smoke
		/// layer, so later centring of `img` is relative to 1920 by `Mainn.CUR_HEIGHT`.
		/// </summary>
		public PostingWindow ()
		{
			_cross.visible = false;
			_cross.enable = false;

			visible = false;

			_bbg = ImageSpriteStack.getImageSprite ("endless_bg");
			_bbg.image.type = UnityEngine.UI.Image.Type.Tiled;
			_bbg.width = 1920;
			_bbg.height = Mainn.CUR_HEIGHT;
			_bbg.x = 0;
			_bbg.y = 0;
			addChild (_bbg, false);

			_smoke = ImageSpriteStack.getImageSprite ("smoke0001");
			_smoke.mouseEnabled = false;
			_smoke.mouseChildren = false;
			_smoke.image.type = UnityEngine.UI.Image.Type.Tiled;
			_smoke.width = 1920;
			_smoke.height = Mainn.CUR_HEIGHT;
			_smoke.x = 0;
			_smoke.y = 0;

			Material _tempMat = (Resources.Load("materials/postingWindow", typeof(Material)) as Material); 
			_smoke.image.material = _tempMat;

			addChild (_smoke, false);
			width = _smoke.width;
			height = _smoke.height;
			
			img = new BaseGUiContainer (string.Empty);
			
			_background = ImageSpriteStack.getImageSprite("endless_bg2");
			_background.width = 1242;
			_background.height = 704;
			_background.x = 0;
			_background.y = 0;
			img.addChild(_background, false);

			_pic = ImageSpriteStack.getImageSprite("en_l_0_11");
			_pic.mouseEnabled = false;
			_pic.mouseChildren = false;
			
			_pic.height = 612;
			// Centres the picture inside the 1242×704 frame; with height 612 the vertical offset
			// is (704 - 612) / 2 = 46.
			_pic.x = (_background.width - _pic.width) / 2;
			_pic.y = (_background.height - _pic.height) / 2;
	
			img.addChild(_pic, false);

			addChild (img, false);


		}

		public static PostingWindow shared{
			get{
				if (_instance == null) {
					_instance = new PostingWindow ();
				}
				return _instance;
			}
		}

		/// <summary>
		/// `_time` is a single timer shared by every phase, and each phase resets it to 0 when it
		/// hands over. The durations are in the same units as `Mainn.delta`.
		/// </summary>
		private int _time = 0;
		private const int _MAX_TIME = 1000;
		private const int _MIN_TIME = 600;
		private const int _CONST_TIME = 3000;
		private const int _FIRST_MAX_TIME = 60;
		private bool _needMin = false;
		private bool _needMax = false;
		private bool _needConst = false;
		private bool _needFirstMax = false;
		private float _alpha = 0f;

		//smoke
		private const int _fps = 24;
		private const int _lastFrame = 34;
		private int _curFrame = 0;
		/// <summary>
		/// Integer division, so one smoke frame lasts 1000 / 24 = 41 units rather than 41.67.
		/// </summary>
		private int _frameTime = 1000 / _fps;
		private int _fTime = 0;

		public void update(){			
			_fTime += Mainn.delta;
			if( _fTime >= _frameTime){
				// Subtracting the frame time instead of zeroing keeps the leftover time, so a long
				// delta is not lost.
				_fTime -= _frameTime;
				if( _curFrame <= _lastFrame ){
					++_curFrame;
					// Frame names are zero-padded to four digits: frame 7 gives "smoke0007" and
					// frame 12 gives "smoke0012".
					if( _curFrame < 10){
						_smoke.setSprite("smoke000" + _curFrame);
					} else if( _curFrame >= 10 && _curFrame < 35) {
						_smoke.setSprite("smoke00" + _curFrame);
					}
				}
			}

			if( _needMin ){
				_time += Mainn.delta ;
				if( _time >= _MIN_TIME){
					_time = 0;
					_needMin = false;
					_needFirstMax = true;
					_pic.image.color = new Color( _pic.image.color.r, _pic.image.color.g, _pic.image.color.b, 1 );
					_background.image.color  = new Color( _background.image.color.r, _background.image.color.g, _background.image.color.b, 1 );
				} else {
					// Fade-in: alpha runs from 0 to 1 while the scale shrinks from 1.9 toward 0.9.
					// For example, at `_time` 300, alpha is 0.5 and the scale is 1.4.
					_alpha= (float)_time / (float)_MIN_TIME;
					_pic.image.color = new Color( _pic.image.color.r, _pic.image.color.g, _pic.image.color.b, _alpha );
					_background.image.color = new Color( _background.image.color.r, _background.image.color.g, _background.image.color.b, _alpha );
					img.scale = 1.9f - _alpha;
					// Re-centres the scaled container on the smoke layer. At scale 1 this gives x
					// = (1920 - 1242) / 2 = 339.
					img.x = (_smoke.width - (_background.width * img.scale)) / 2;
					img.y = (_smoke.height - (_background.height * img.scale)) / 2;
				}
			}

			if( _needFirstMax ){
				_time += Mainn.delta ;
				if( _time >= _FIRST_MAX_TIME){
					_time = 0;
					_needMin = false;
					_needMax = false;
					_needFirstMax = false;
					_needConst = true;
					_pic.image.color = new Color( _pic.image.color.r, _pic.image.color.g, _pic.image.color.b, 1 );
					_background.image.color  = new Color( _background.image.color.r, _background.image.color.g, _background.image.color.b, 1 );			
				} else {
					// Short rebound: over 60 units alpha only reaches 0.1, so the scale grows from
					// 0.9 back to 1.0.
					_alpha = (((float)_time / (float)_FIRST_MAX_TIME) / 10 );
					img.scale = 0.9f + _alpha;
					img.x = (_smoke.width - (_background.width * img.scale)) / 2;
					img.y = (_smoke.height - (_background.height * img.scale)) / 2;
				}
			}

			// Hold phase: nothing changes for 3000 units before the fade-out starts.
			if( _needConst ){
				_time += Mainn.delta;
				if( _time >= _CONST_TIME){
					_time = 0;
					_needConst = false;
					_needMax = true;
				}
			}

			if( _needMax ){
				_time += Mainn.delta;
				if( _time >= _MAX_TIME ){
					_time = 0;
					_needMin = false;
					_needMax = false;
					_needConst = false;

					close();
				}

				// Fades the picture, its frame and the backdrop together from 1 to 0 over 1000
				// units.
				_alpha = 1f - ((float)_time / _MAX_TIME);
				_pic.image.color = new Color(_pic.image.color.r, _pic.image.color.g, _pic.image.color.b, _alpha );
				_background.image.color = new Color(_background.image.color.r, _background.image.color.g, _background.image.color.b, _alpha );
				_bbg.image.color = new Color(_bbg.image.color.r, _bbg.image.color.g, _bbg.image.color.b, _alpha );
			}
		}
		
		/// <summary>
		/// Restarts the sequence at the fade-in phase and rewinds the smoke. The backdrop alpha is
		/// restored to 1 because the previous fade-out left it at 0.
		/// </summary>
		protected override void onOpen ()
		{
			_needMin = true;
			_time = 0;
			_alpha = 0;
			_curFrame = 0;

			visible = true;
			img.scale = 2f;
			_bbg.image.color = new Color(_bbg.image.color.r, _bbg.image.color.g, _bbg.image.color.b, 1 );
		}

		/// <summary>
		/// Maps -1 and 0 to "normal", 1 to "nightmare" and 2 to "hell"; any other value returns an
		/// empty string.
		/// </summary>
		public static string getDifficalt( int d ){
			string ret = string.Empty;

			switch(d){
			case -1:
			case 0:	
				ret = "normal";
				break;
			case 1:
				ret = "nightmare";
				break;
			case 2:
				ret = "hell";
				break;
			}

			return ret;
		}

		public void setLevelPic(string patch, string name) {
			// Unrecognised languages keep the "en" default.
			string language = "en";
			switch( Strings.language ){
			case "english":
				language = "en";
				break;
			case "german":
				language = "de";
				break;
			case "russian":
				language = "ru";
				break;
			}

			// The resource key is the upper-case code, then `patch`, the lower-case code and
			// `name`. For example, with German it reads "DE" + patch + "de" + name.
			Sprite spr = ResMan.getPostImage (language.ToUpper() + patch + language + name);
			_pic.setSprite (spr);
			
			// All picture setters force the same 1200×612 size at x = 40, overriding the centring
			// done in the constructor.
			_pic.width = 1200;
			_pic.height = 612;
			
			_pic.x = 40;
			_pic.y = (_background.height - _pic.height) / 2;
		}

		public void setRankPic(string name){
			string language = "en";
			switch( Strings.language ){
			case "english":
				language = "en";
				break;
			case "german":
				language = "de";
				break;
			case "russian":
				language = "ru";
				break;
			}

			Sprite spr = ResMan.getPostImage (language.ToUpper() + "/rank/" + language + name);
			_pic.setSprite (spr);
			
			_pic.width = 1200;
			_pic.height = 612;

			_pic.x = 40;
			_pic.y = (_background.height - _pic.height) / 2;
		}

		public void setHeroPic(string name){
			string language = "en";
			switch( Strings.language ){
			case "english":
				language = "en";
				break;
			case "german":
				language = "de";
				break;
			case "russian":
				language = "ru";
				break;
			}

			Sprite spr = ResMan.getPostImage (language.ToUpper() + "/hero/" + language + name);
			_pic.setSprite (spr);
			
			_pic.width = 1200;
			_pic.height = 612;
			
			_pic.x = 40;
			_pic.y = (_background.height - _pic.height) / 2;
		}

		public void setPic(string name){
			string language = "en";
			switch( Strings.language ){
			case "english":
				language = "en";
				break;
			case "german":
				language = "de";
				break;
			case "russian":
				language = "ru";
				break;
			}

			// Unlike the other setters, this one loads by sprite name as the language code plus
			// `name`, not through `ResMan.getPostImage`.
			_pic.setSprite( language + name );

			_pic.width = 1200;
			_pic.height = 612;
		
			_pic.x = 40;
			_pic.y = (_background.height - _pic.height) / 2;
		}
	}
}

/*
 * A small volume slider with a 50-pixel track: the knob's x runs from 21 to 71 and maps to volume
 * as (x − 19) / 52, and setPosition applies the inverse. Clicking the track or dragging the knob
 * moves it and writes the MusicManager or SoundManager volume, with values below 0.05 snapping to
 * zero. Every instance registers in a static list so that onOpen can close the others. update
 * closes the slider and raises onClose when the mouse leaves an area around it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class SoundSlider:BaseGUiContainer
	{
		private ImageSprite _slider;
		private ImageSprite _bg;
		public bool music;
		public SoundSlider(bool mus = true):base(string.Empty)
		{
			if (_sliders == null)
				_sliders = new List<SoundSlider>();
			music = mus;
			_bg = ImageSpriteStack.getImageSprite("top_slider_bg");
			_bg.mouseEnabled = true;
			_bg.onClick+= onBgClick;
			addChild(_bg);
			width = _bg.width;
			height = _bg.height;


			_drug=false;
			_slider = ImageSpriteStack.getImageSprite("top_slider");
			_slider.mouseEnabled = true;
			_slider.onDown+=onSliderDown;
			_slider.onStageUp+=onSliderUp;

			_slider.x = 21;
			_slider.y = 14 - _slider.height / 2;
			addChild(_slider);
			_sliders.Add(this);
		}
		public void setPosition(float val)
		{
			// A volume of 1 puts the knob at 71 and 0.5 puts it at 45; 0 gives 19, two pixels left
			// of the drag minimum.
			_slider.x =52*val+19;
			if (music)
				MusicManager.volume = val;
			else
				SoundManager.volume = val;

		}
		void onBgClick(object sender)
		{
			// The knob jumps to the click's offset inside the slider, clamped to 21–71.
			_slider.x = GUIManager.mousePosition.x-_screenRect.x;
			if (_slider.x> _sliderMaxPos)
				_slider.x=_sliderMaxPos;
			else
				if (_slider.x<_sliderMinPos)
					_slider.x=_sliderMinPos;


			updateScreenRect();
			_bg.updateScreenRect();

			onSliderUpdate();
		}
		public event MethodContainer onClose;
		void onCloseSlider()
		{
			if (onClose != null)
				onClose(this);
		}
		public void close()
		{
			remove();
			onCloseSlider();
		}
		void onSliderUpdate()
		{
			if (music)
			{
				MusicManager.volume = (_slider.x-19)/(float)52;
				// Near the left end the volume drops to zero: a knob at 21 gives 2/52 ≈ 0.038, so
				// setPosition(0) mutes and moves the knob to 19.
				if (MusicManager.volume <.05f)
				{
					setPosition(0);
				}
			}
			else
			{
				SoundManager.volume = (_slider.x-19)/(float)52;
				if (SoundManager.volume <.05f)
				{
					setPosition(0);
				}
			}
		}
		public override void update ()
		{
			if (!visible)
				return;

			if (_drug)
			{
				// _drug_pos keeps the grab offset so the knob doesn't jump under the cursor while
				// it is dragged.
				_slider.x = GUIManager.mousePosition.x-_screenRect.x-_drug_pos.x;
				if (_slider.x> _sliderMaxPos)
					_slider.x=_sliderMaxPos;
				else
					if (_slider.x<_sliderMinPos)
						_slider.x=_sliderMinPos;
				onSliderUpdate();
			}


			if (music)
			{
				// The music slider closes when the mouse is above its top and outside a 28-pixel
				// column at its left edge, below its bottom, or more than 29 pixels above its top.
				if (((GUIManager.mousePosition.x<_screenRect.x) && (GUIManager.mousePosition.y< _screenRect.y)) || ((GUIManager.mousePosition.x> _screenRect.x+28) && (GUIManager.mousePosition.y< _screenRect.y))||((GUIManager.mousePosition.y> _screenRect.y+_screenRect.height) || (GUIManager.mousePosition.y< _screenRect.y-29)))
				{
					remove();
					onCloseSlider();
				}
			}
			else
			{
				// The sound slider uses the mirror rule, keeping the 28-pixel column at its right
				// edge.
				if (((GUIManager.mousePosition.x > _screenRect.x + _screenRect.width) && (GUIManager.mousePosition.y < _screenRect.y)) || ((GUIManager.mousePosition.x < _screenRect.x + _screenRect.width - 28) && (GUIManager.mousePosition.y < _screenRect.y)) || ((GUIManager.mousePosition.y > _screenRect.y + _screenRect.height) || (GUIManager.mousePosition.y < _screenRect.y - 29)))
				{
					remove();
					onCloseSlider();
				}
			}
			

			base.update();
		}
		protected override void mouseOut ()
		{
		}


		void onSliderDown(object sender)
		{
			_drug = true;
			_slider.updateScreenRect();
			_drug_pos = new Vector2(GUIManager.mousePosition.x-_slider._screenRect.x,GUIManager.mousePosition.y-_slider._screenRect.y);

		}
		void onSliderUp(object sender)
		{
			_drug=false;
		
		}


		static List<SoundSlider> _sliders;




		private bool _drug;
		private	Vector3 _drug_pos;

		private const int _sliderMaxPos=71;
		private const int _sliderMinPos=21;

		public void onOpen()
		{
			for (int i=0; i<_sliders.Count;i++)
				if (_sliders[i]!= this)
					_sliders[i].close();
			_mouseOver = true;
		}

		public void scrollDown()
		{
			_slider.y = height - _slider.height;
		}

		public void removeIfNeed ()
		{
			if (!inScreenRect(GUIManager.mousePosition))
				remove();
		}

		public bool inScreenRect(Vector3 point)
		{
			bool result = false;
			if ((this._screenRect.x < point.x) && (this._screenRect.y < point.y) && (this._screenRect.x + this._screenRect.width > point.x) && (this._screenRect.y + this._screenRect.height > point.y))
			{
				result = true;
			}
			return result;
		}
	}
}

/*
 * Draws a vertical scrollbar with a draggable slider. onDown on the slider starts a drag and
 * onStageUp ends it. While dragging, update moves the slider, clamps it to the track and maps its
 * position to the content container's y, then hides container children outside the visible window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ScrollLine: BaseGUiContainer
	{
		private bool _drug;
		private Vector3 _drug_pos;
		private BaseGUiContainer _container;
		private ImageSprite _slider;
		private Texture2D _texture;
		private Sprite _bgtop;
		private Sprite _bgmid;
		private Sprite _bgbot;
		public ScrollLine():base(string.Empty)
		{
			this._bgtop = ResMan.getSprite ("scrolllinebg1");
			this._bgmid = ResMan.getSprite ("scrolllinebg2");
			this._bgbot = ResMan.getSprite ("scrolllinebg3");
			this._texture = _bgbot.texture; 
			// The width comes from the bottom piece's texture rect; the height starts at 100.
			this.width = _bgbot.textureRect.width;
			this.height = 100;

			_drug = false;
			_slider = ImageSpriteStack.getImageSprite("slider");
			_slider.mouseEnabled = true;

			_slider.onDown += new MethodContainer(this.onSliderDown);
			_slider.onStageUp += new MethodContainer(this.onSliderUp);
			this.addChild(_slider);
		}

		override public void update()
		{
			if(visible == false)
				return;
			if(_drug == true)
			{
				// Subtracting the grab offset keeps the point where the slider was grabbed under
				// the pointer.
				_slider.y = GUIManager.mousePosition.y - _screenRect.y - _drug_pos.y;
				// The slider stays within 0 to height - slider height - 20.
				if(_slider.y > height - _slider.height - 20)
				{
					_slider.y = height - _slider.height - 20;
				}
				else if(_slider.y < 0)
				{
					_slider.y = 0;
				}
				if(_container != null)
				{
					// With height 100, a slider of 20 at y 40 and a container of height 280, the
					// ratio is 40/80 = 0.5 and the scrollable range is 280 - 80 = 200, so y
					// becomes -100. Content shorter than the track would give a positive y, which
					// is clamped to 0.
					_container.y = - ( _slider.y / (height - _slider.height) ) * (_container.height - (height - _slider.height));
					if(_container.y >0)
						_container.y = 0;
					updateContentVisibility();
				}
			}

			base.update();
		}

		/// <summary>
		/// The visible window runs from -container.y to that plus the container parent's height, so
		/// _container and its parent must both be set. With y -100 and parent height 200, the
		/// window is 100 to 300: a child at 90 is hidden, and one at 120 with height 50 is shown.
		/// </summary>
		public void updateContentVisibility()
		{
			for(int i=0;i<_container.numChildren;i++)
			{
				BaseGUiContainer child = _container.getChild (i);
				if(child.y < -_container.y || child.y + child.height > -_container.y + _container.parent.height)
					child.visible = false;
				else
					child.visible = true;
			}
		}

		private void onSliderDown(object sender)
		{		
			_drug = true;
			_slider.updateScreenRect();
			// Records where on the slider the pointer grabbed it; the Vector2 is widened to a
			// Vector3 with z set to 0.
			_drug_pos = new Vector2(GUIManager.mousePosition.x - _slider._screenRect.x, GUIManager.mousePosition.y - _slider._screenRect.y);
		}

		private void onSliderUp(object sender)
		{
			_drug = false;
		}

		public void setContainer(BaseGUiContainer container)
		{
			this._container = container;
		}

		/// <summary>
		/// Child visibility is not refreshed here; it stays as it was until the next drag.
		/// </summary>
		public void scrollDown()
		{
			_slider.y = height - _slider.height - 20;
			if(_container != null)
			{
				_container.y = - ( _slider.y / (height - _slider.height) ) * (_container.height - (height - _slider.height));

				if(_container.y >0)
					_container.y = 0;
			}		
		}
	}
}

/*
 * Tutorial pointer arrow, drawn at half scale, that bobs while it sits on the top GUI layer.
 * update runs a 30-step cycle with one step every 1000/30 ms. Steps 0-14 add 2.5 to the arrow's y
 * (5 * 0.5) and steps 15-29 subtract it, so each cycle ends where it started.
 */
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
	public class TutorArrow : BaseGUiContainer
	{
		public bool showed;
		ImageSprite _arrow;
		int _deltaTime = 0,
				_framesPerSec = 30, _frameDelta = (1000 / 30),
				_frame = 0, _arrowTrembling = 5;

		public TutorArrow() : base(string.Empty)
		{
			_arrow = ImageSpriteStack.getImageSprite("arrow");
			_arrow.x = 0;
			_arrow.y = 0;
			_arrow.scale = 0.5f;
			addChild(_arrow);
			width = _arrow.width * _arrow.scale;
			height = _arrow.height * _arrow.scale;
		}

		public override void update()
		{
			// Only one step runs per update; leftover time stays in _deltaTime and drives steps on
			// later updates.
			_deltaTime += Mainn.delta;
			if (_deltaTime >= _frameDelta)
			{
				_deltaTime -= _frameDelta;
				if (_frame < 15)
				{
					_arrow.y += _arrowTrembling * _arrow.scale;
					_frame = (_frame + 1) % _framesPerSec;
				}
				else
					if (_frame >= 15)
					{
						_arrow.y -= _arrowTrembling * _arrow.scale;
						_frame = (_frame + 1) % _framesPerSec;
					}
			}
		}

		public virtual void show()
		{
			showed = true;
			visible = true;
			GUIManager.topLayer.addChild(this);
			update();
		}

		public void hide()
		{
			// hide does nothing unless show ran first, so repeated calls do not remove the arrow
			// twice.
			if (!showed) return;
			showed = false;
			visible = false;
			GUIManager.topLayer.removeChild(this);
		}
	}
}

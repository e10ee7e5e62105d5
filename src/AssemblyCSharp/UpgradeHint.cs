/*
 * Tooltip bubble that wraps its text at 200 px, sizes a sliced background around it, and follows
 * the mouse unless static.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{	
	public class UpgradeHint : TextHint
	{		
		public UpgradeHint (string text) : base(text)
		{
			_bg.setSprite("bubble_b");
			_bg.image.type = Image.Type.Sliced;
			
			_bg.width = 220;
			_bg.height = height;
			
			_bg.visible = false;
			
			addChild(_bg, false);
			
			_text.color = TextField.WHITE;
			_text.uitext.alignment = TextAnchor.MiddleCenter;
			_text.multiline = true;
			addChild(_text, false);
			
			_text.x = 0;
			_text.y = 0;
			
			setText(text);
		}
		
		public override void setText (string text)
		{
			float padding = 15;
			_text.text = text;
			
			int w_max = 200;
			// Background is 10 wider than the text and 35 taller, e.g. true height 40 gives 75 and
			// text y = (75 - 15 - 40)/2 = 10.
			if(_text.width > w_max) {
				_text.width = w_max;
			}
			
			_bg.width = _text.width + 10;
			
			float bgheight = _text.getTrueHeight()+20;
			
			_bg.height = bgheight + padding;
			
			_text.x = (_bg.width - _text.width)/2;
			_text.y = (_bg.height - padding - _text.getTrueHeight())/2;
			
			width = _bg.width;
			height = _bg.height;
		}
		
		public override void update() {
			if (!isStatic) {
				// Sits left of the cursor with its right edge 15 px past it, but is pinned near
				// the screen's right edge when it would overflow.
				if (GUIManager.mousePosition.x + width > GameDataCeeper.current_width)
				{
					x = GameDataCeeper.current_width - width + 15;
				} else
				{
					x = GUIManager.mousePosition.x - width + 15;
				}
				y = GUIManager.mousePosition.y - _height;
			}
			
			// Once the keeper has no parent the hint removes itself; children are then updated
			// directly.
			if(_keeper != null && _keeper.parent == null) {
				onGuiRemove(null);
			}
			
			for (int i = 0; i < _childrens.Count; i++)
			{
				_childrens[i].update();
       		}
		}
		
		override public float width {
			get {
				return _width;
			}
			set {
				_width = value;
				_bg.width = value;
				_rect.width = value;
				updateScreenRect();
			}
		}
	}
}

/*
 * A star badge drawn at double scale with a bold, outlined count centered on it; counts of zero or
 * less hide the number. When enable is off, the star switches to its "_na" art and the count turns
 * grey.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class StarIndicator:BaseGUiContainer
	{
		ImageSprite _bg;
		TextField _count;

		bool _enable;
		public int count;
		public StarIndicator (int count):base(string.Empty)
		{
			_bg = ImageSpriteStack.getImageSprite("skill_star");
			_bg.x=0;
			_bg.y=0;
			addChild(_bg);

			_count = TextFieldStack.getTextField();
			_count.text = count+string.Empty;
			_count.size = 20;
			_count.uitext.alignment = TextAnchor.MiddleCenter;
			_count.fontStyle = FontStyle.Bold;
			_count.outline = true;
			_count.outlineColor = Color.black;
            // Centered using the text width measured from the count set above, plus one pixel.
            _count.x = (_bg.width - _count.width) / 2 + 1;
            _count.y = 9;
			scale = 2;

			if (count <= 0) {
				_count.visible = false;
				_count.text = string.Empty;
			}
			else
				_count.visible = true;
			addChild(_count);
		}
		
		public bool enable
		{
			
			get
			{
				return _enable;
			}
			set
			{
				_enable =value;
				if (value)
				{
					this._bg.setSprite("skill_star");
					this._count.color = TextField.WHITE;
				
				}
				else
				{
					this._bg.setSprite("skill_star_na");
					this._count.color= TextField.GREY;
				}   
			}

		}
	}
}

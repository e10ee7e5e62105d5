/*
 * Builds a list row from a pooled background sprite, hidden by default, and a pooled grey label.
 * select shows the background and turns the label white; deselect reverses both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ListItem: BaseGUiContainer
	{
		protected TextField _label;
		protected ImageSprite _bg;
		public object data;
		
		public ListItem():base(string.Empty)
		{
			_bg = ImageSpriteStack.getImageSprite("color_grey");
			_bg.height = 20;
			this.addChild(_bg);

			_label = TextFieldStack.getTextField();
			_label.color = Color.grey;
			this.addChild(_label);
			// The row height follows the background, which was set to 20.
			height = _bg.height;
			_bg.visible = false;
		}

		public void init(string label)
		{
			_label.text = label;
		}

		override public float width
		{
			get
			{
				return this._width;
			}
			set
			{
				// The background may still be null here, so it is checked first. The screen rect
				// width is set directly to the unscaled width instead of going through
				// updateScreenRect.
				if(_bg != null)
					_bg.width = value;
				this._width = value;
				this._rect.width = this._width;
				this._screenRect.width = this._width;
			}
		}

		public void select()
		{
			_bg.visible = true;
			_label.color = Color.white;
		}

		public void deselect()
		{
			_bg.visible = false;
			_label.color = Color.grey;
		}
	}
}

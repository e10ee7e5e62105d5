/*
 * Builds a CustomButton with a pooled, bold, centred label. frame3 serves as the pressed and on
 * look, and isOn keeps it after release or mouse out. stretched switches the image to Tiled and
 * widens the button to fit the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class TextButton: CustomButton
	{
		private bool _stretched = false;
		public bool isOn;
		public TextField label;
		public TextButton():base()
		{

		}
		public TextButton(string text, string anim = "menu_btn_big"):base()
		{
			init(anim, string.Empty);
			isOn = false;
			label = TextFieldStack.getTextField();
			label.size = 20;
			label.fontStyle = FontStyle.Bold;
			this.addChild(label);
			setText(text);
		}

		public bool stretched
		{
			get{
				return this._stretched;
			}
			set
			{
				if(_stretched == value)
					return;
				this._stretched = value;
				if(_stretched == true)
				{
					image.type = Image.Type.Tiled;
					// The padding is 64 scaled by size/20: a 100-wide label at size 20 gives 164,
					// and at size 30 the padding is 96.
					width = label.width + 64*(label.size/20f);
					label.x = (int)(this.width - label.width) / 2;
				}
				else
				{
					image.type = Image.Type.Simple;
					// Unstretching returns the width to the sprite's native texture width.
					width = image.sprite.textureRect.width;
					label.x = (int)(this.width - label.width) / 2;
                }

			}
		}
		
		public virtual void setText(string text)
		{
            label.text = text;
            
            if (_stretched == true)
            {
                width = label.width+64*(label.size/20f);
            }
            

            // The label size is rounded up and the result truncated: width 196 with a label of
            // 100.4 gives (196 - 101)/2 = 47.5, so x is 47. Vertical centring uses the
            // RectTransform's rect height.
            label.x = (int)((this.width - Mathf.CeilToInt(this.label.width)) / 2);
            label.y = (int)((this.height - Mathf.CeilToInt(((RectTransform)this.label.gameobject.transform).rect.height)) / 2);
        }

		override protected void mouseDown()
		{
			base.mouseDown ();
			setSprite(frame3);
		}
		
		override protected void mouseUp()
		{
			base.mouseUp ();
			if(isOn == true)
			{
				setSprite(frame3);
			}
			else
			{
				setSprite(frame1);
			}
		}

		override protected void mouseOut()
		{
			base.mouseOut ();
			if(isOn == true)
			{
				setSprite(frame3);
			}
			else
			{
				setSprite(frame1);
			}
			if(this.hint != null)
				this.hint.hide();
		}

		/// <summary>
		/// Unlike OnOffBtn.select, there is no same-value guard, so the frame is always reapplied.
		/// </summary>
		public virtual void select()
		{
			this.isOn = true;
			this.setSprite(frame3);
		}

		public virtual void deselect()
		{
			this.isOn = false;
			this.setSprite(frame1);
		}
	}
}

/*
 * A text button with a checked state: select shows the fifth sprite frame, a white label and a
 * check icon tucked into the lower-right corner, and deselect brings back the first frame, a grey
 * label and the hidden icon. The mouse handlers set pressed or hover looks, then call select again
 * when isOn, so a checked button keeps its look.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class CheckableTextButton : TextButton
	{
		string frame5;
		ImageSprite _check;

	public CheckableTextButton (string text, string spriteName)
	{
			sound = "button_normal";

			init( spriteName, string.Empty );
			// The checked frame name is built from the base sprite, e.g. "tab" gives "tab_4".
			frame5 = spriteName + "_4";
			
			label = TextFieldStack.getTextField();
			label.size = 22;
			label.color = TextField.GREY;
			addChild(label);
			setText(text.ToUpper());

			_check = ImageSpriteStack.getImageSprite("skill_get");
			_check.visible = false;
			// This resting position leaves half the icon outside the right edge, centred
			// vertically. It is computed before setToSize(64), so it uses the icon's original
			// size.
			_check.x = width - _check.width / 2;
			_check.y = ( height - _check.height ) / 2;
			_check.setToSize( 64 );
			addChild( _check );

	}

	protected override void mouseDown()
	{
			base.mouseDown ();
			setSprite(frame3);
			label.color = TextField.BLACK;
	}
		
	protected override void mouseUp()
	{
			base.mouseUp ();
			setSprite(frame1);
			// mouseUp first falls back to frame1 and then calls select again if checked, so a
			// press does not drop the checked look.
			if(isOn) select();
	}
		
	protected override void mouseOver()	
	{	
		base.mouseOver();
		label.color = TextField.BLACK;
		
		if(hint != null)
			hint.show();
	}
	
	protected override void mouseOut()
	{
		base.mouseOut();
		setSprite(frame1);
		label.color = TextField.GREY;
		if(isOn) select();
		
		if(hint != null)
			hint.hide();
	}
					
		public override void select()
		{
			isOn = true;
			setSprite( frame5 );
			label.color = TextField.WHITE;
			_check.visible = true;
			// When checked, the icon sits fully inside the bottom-right corner rather than half
			// outside.
			_check.x = width - _check.width;
			_check.y = height - _check.height;
		}
		
		public override void deselect()
		{
			isOn = false;
			setSprite( frame1 );
			label.color = TextField.GREY;
			_check.visible = false;
			_check.x = width - _check.width / 2;
			_check.y = ( height - _check.height ) / 2;
		}	
		
		public override bool enable 
		{
			get { 
				 return mouseEnabled;
			}
			set {
				// Only a real change does anything. Enabling restores frame1 but leaves the label
				// colour as it was.
				if(mouseEnabled != value) {
				   mouseEnabled = value;
				   if(value) {
				   setSprite(frame1);
				} else  {
				   setSprite(frame4);
				   label.color = TextField.GREY;
				}
				}
			}
		}


	}
}

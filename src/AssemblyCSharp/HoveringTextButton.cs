/*
 * A text button whose label turns black on hover and press and grey otherwise. When isOn, it keeps
 * the pressed frame and black label after the pointer leaves. Disabling shows frame4 with a
 * lighter label.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class HoveringTextButton : TextButton
	{
		/// <summary>
		/// The empty constructor lets subclasses such as KnowButton run init and build their own
		/// label.
		/// </summary>
		public HoveringTextButton ()
		{
			
		}
		
		public HoveringTextButton (string text, string anim = "start_btn")
		{
			
			sound = "button_normal";
			
			init( anim, string.Empty );
			
			label = TextFieldStack.getTextField();
			label.size = 22;
			label.color = TextField.GREY;
			
			addChild(label);
			
			setText(text);
		}
		
		public override bool enable 
		{
			get { 
				 return mouseEnabled;
			}
			set {
				// It acts only when the value changes, so repeated assignments do not reset the
				// sprite or colour.
				if(mouseEnabled != value) {
				   mouseEnabled = value;
				   
				   if(value) {
					   setSprite(frame1);
					   label.color = TextField.GREY;
				   } else  {
					   setSprite(frame4);
					   label.color = TextField.LESS_WHITE;
				   }
				}
			}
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
			
			// An on button returns to its pressed look after hover, and an off button returns to
			// its normal look.
			if(isOn) {
				setSprite(frame3);
				label.color = TextField.BLACK;
			} else {
				setSprite(frame1);
				label.color = TextField.GREY;
			}

			if(hint != null)
				hint.hide();
		}
	}
}

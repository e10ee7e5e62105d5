/*
 * A learn button that, once marked known, shows frame "_4" and the localized "studied" text, and
 * stops taking mouse input.
 */
using UnityEngine;
namespace AssemblyCSharp
{
	public class KnowButton : HoveringTextButton
	{
		private bool _known;

		public KnowButton (string text, string anim = "start_btn")
		{
			sound = "button_normal";
			
			init( anim, string.Empty );
			
			label = TextFieldStack.getTextField();
			label.size = 22;
			label.color = TextField.GREY;
			
			addChild(label);
			
			setText(text);
		}
		
		public bool known
		{
			get {
				return _known; 
			}
			set {
				_known = value;
				// A known skill cannot be clicked again, because input is disabled whenever known
				// is true.
				mouseEnabled = !value;
				   
				if(value) {
				   setSprite(_animName + "_4");
				   setText(Strings.getString("ИЗУЧЕНО"));
				   label.color = TextField.WHITE;
				} else {
				   // Clearing known changes only the text and colour; the sprite is left as set
				   // before.
				   setText(Strings.getString("ИЗУЧИТЬ"));
				   label.color = TextField.GREY;
				}
			}
		}
	}
}

/*
 * A square 165×165 button with a centred icon scaled to 140 units high. Disabling swaps the
 * background to frame4 and the icon to its "_na" variant, then resizes and recentres the icon.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ImageButton : CustomButton
	{
		public ImageSprite icon;
		private string _icon_name;

		public ImageButton (string bg, string icon_name) : base()
		{
			isStatic = true;
			
			_icon_name = icon_name;
			
			sound = "button_normal";
			mouseEnabled = true;

			init( bg, string.Empty );
			width = 165;
			height = 165;
			
			icon = ImageSpriteStack.getImageSprite(icon_name);
			// The scale factor keeps the aspect ratio, e.g. an icon 70 high gives kratio 2, so its
			// width doubles.
			float kratio = 140 / icon.height;
			icon.height = 140;
			icon.width *= kratio;
			
			// Centring inside the 165 box: a 140-wide icon lands at (165 - 140) / 2 = 12.5.
			icon.x = (width - icon.width) / 2;
			icon.y = (height - icon.height) / 2;
			addChild(icon);
		}
		
		public override bool enable 
		{
			get { 
				 return mouseEnabled;
			}
			set {
				// Returning early on an unchanged value avoids reloading the icon sprite.
				if(mouseEnabled == value) {
					return;
				}
				
				mouseEnabled = value;
				   
				   if(value) {
					   setSprite(frame1);
					   icon.setSprite(_icon_name);
				   } else  {
					   setSprite(frame4);
					   icon.setSprite(_icon_name + "_na");
				   }

				   // The new sprite may have a different native size, so the scaling is done again
				   // after each swap.
				   float kratio = 140 / icon.height;
				   icon.height = 140;
				   icon.width *= kratio;
				   
				   icon.x = (width - icon.width) / 2;
				   icon.y = (height - icon.height) / 2;
				   addChild(icon);
			}
		}


	}
}

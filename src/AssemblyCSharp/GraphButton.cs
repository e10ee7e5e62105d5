/*
 * A toggle button on a sliced "start_btn" sprite: selecting shows frame2 with a black label, and
 * hovering also blackens the label.
 */
using System;

namespace AssemblyCSharp
{
	public class GraphButton : TextButton
	{
		public GraphButton (string name)
		{
			init( "start_btn", string.Empty );
			image.type = UnityEngine.UI.Image.Type.Sliced;
			
			
			isOn = false;
			
			label = TextFieldStack.getTextField();
			label.size = 15;
			
			addChild(label);
			setText(name);
		}
		
		public override void select()
		{
			isOn = true;
			setSprite( frame2 );
			label.color = TextField.BLACK;
		}
		
		public override void deselect()
		{
			isOn = false;
			setSprite( frame1 );
			label.color = TextField.WHITE;
		}
		
		protected override void mouseOver()	
		{	
			base.mouseOver();
			label.color = TextField.BLACK;
		}
		
		protected override void mouseOut()
		{
			base.mouseOut();
			// A selected button keeps its black label after the pointer leaves; only an unselected
			// one turns white again.
			if(!isOn) {
				label.color = TextField.WHITE;
			}
		}

	}
}

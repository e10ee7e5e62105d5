/*
 * A CustomButton variant that loads an icon sprite along with its frames. It keeps an icon scale
 * of 0.9 while pressed and 1 otherwise, and switches frames with setTexture instead of setSprite.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class IconBtn:CustomButton
	{
		string animstate;

		protected float _icon_scale;
		protected Sprite _icon;
		public IconBtn():base()
		{
			
		}
		
		/// <summary>
		/// Here the icon name must be passed, unlike the base init's optional one.
		/// </summary>
		public override void init(string state1,string ic)
		{
			animstate = state1;

			_icon = ResMan.getSprite(ic);
			_icon_scale=1;

			setAnim(state1+"_0",state1+"_1",state1+"_2",state1+"_3");
		}
		
		protected override void mouseDown()
		{
			base.mouseDown();
			_icon_scale=0.9f;
			setTexture(frame3);
		}
		
		protected override void mouseUp()
		{
			base.mouseUp();
			_icon_scale=1;
			setTexture(frame1);
		}
		
		protected override void mouseOver()
		{
			setTexture(frame2);
			if(hint!=null)
				hint.show();
			
		}
		
		protected override void mouseOut()
		{
			setTexture(frame1);
			_icon_scale=1;
			if(hint!=null)
				hint.hide();
		}
	}
}

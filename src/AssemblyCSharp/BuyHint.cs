/*
 * Places a fixed-size hint panel at a static point in PartyWindow coordinates, adds it to that
 * window when shown, and has update remove it once its keeper no longer has a parent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class BuyHint: UpgradeHint
	{
		
		public static float posx;
		public static float posy;
		public BuyHint(string text):base(text)
		{
			_text.uitext.alignment = TextAnchor.UpperCenter;
			_text.size = 32;
		
			// posx and posy are static, so each new hint recomputes the spot for every hint from
			// the window's position at that moment.
			posx =1410 - PartyWindow.shared.x;
			posy = 165 + Mainn.height_border - PartyWindow.shared.y;
				
			_text.multiline = true;
			_text.width = 425;
			
			_bg.width = 450;
			_bg.height = 290;
			
			_text.x = 10;
			
			width = _bg.width;
			height = _bg.height;
			setText(text);
		}
		
		public override void update()
		{
			x = BuyHint.posx;
			y = BuyHint.posy;
			
			if(_keeper !=null && _keeper.parent == null)
			{
				this.onGuiRemove(null);
			}
			
			for(int i=0;i<_childrens.Count;i++)
				_childrens[i].update();
		}
		
		public override void show()
		{
			this.showed = true;
			this.visible = true;
			PartyWindow.shared.addChild(this);
	        this.update();
		}
		
		public override void setText(string text)
		{
			_text.text = String.Empty;
			_text.height = 1;
			_text.text = text;
			
			// Centres the text in the 290-high background and shifts it 15 down: text 100 high
			// gives y = 95 + 15 = 110.
			_text.y = (_bg.height-_text.height)/2+15;
		}
		
		
		
	}

}

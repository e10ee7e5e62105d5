/*
 * A purchase button built on the sliced "start_btn" frames. It shows a localized label, an
 * "ic_mif<id>" icon, a platform icon on the right, a fixed cost text, and a price from
 * GameDataCeeper. The id picks the cost and price. id 4 instead gets a wider 390 layout with a
 * fixed caption and a hidden icon. Hover and press turn the label black, and out turns it grey.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class DonateBtn: CustomButton
	{
		public ImageSprite icon1;
		public int data = 0;
		public TextField label;
		/// <summary>
		/// Builds nothing. init is not called, so no frames are loaded.
		/// </summary>
		public DonateBtn()
		{
		}
		
		public DonateBtn(int id): base()
		{
			init("start_btn");
			image.type = Image.Type.Sliced;
			width = 330;
			label = TextFieldStack.getTextField();
			label.font = TextField.defaultFont;
			label.size = 20;
			label.fontStyle = FontStyle.Bold;
			label.color = TextField.GREY;
			addChild(label);
			label.x = 130;
			label.y = 18;
			
			
			label.text = Strings.getString("КУПИТЬ")+" "+Strings.getString("ЗА");
			
			
			data  = id;
			
			icon1 = ImageSpriteStack.getImageSprite("ic_mif"+data);
			
			icon1.x = 10f;
			icon1.y = (height - icon1.height)/2;
			addChild(icon1);
			string cost = "";
			string cost_s = "";
			// An id outside the listed cases leaves both cost texts empty.
			switch(data)
			{
				case 1:
					cost = "150";
					cost_s+=(GameDataCeeper.getPrice(3));
					break;
				case 2:
					cost = "600";
					cost_s+=(GameDataCeeper.getPrice(10));
					break;
				case 3:
					cost = "1800";
					cost_s+=(GameDataCeeper.getPrice(25));
					break;
				case 47:
					cost = "4000";
					cost_s+=(GameDataCeeper.getPrice(50));
					break;
				case 4:
					cost = "";
					cost_s+=(GameDataCeeper.getPrice(1));
					label.size=18;
					label.text = "ПОДДЕРЖАТЬ РАЗРАБОТЧИКА";
					label.x = 20;
					icon1.visible = false;
					width = 390;
					break;
			}
			
			
			// Placed after the switch so it follows id 4's width: 10px from the right edge.
			ImageSprite soc = ImageSpriteStack.getImageSprite(GameDataCeeper.socIcoBig);
			soc.x = width - soc.width -10;
			soc.y = (height - soc.height)/2;
			addChild(soc);
			
			TextField label1 = TextFieldStack.getTextField();
			label1.font = TextField.htButtonFont;
			label1.size = 20;
			label1.fontStyle = FontStyle.Bold;
			label1.color = TextField.GREY;
			label1.text = cost;
			label1.y = 18;
			label1.x = 72;
			addChild(label1);
			
			TextField label2 = TextFieldStack.getTextField();
			label2.font = TextField.htButtonFont;
			label2.size = 20;
			label2.fontStyle = FontStyle.Bold;
			label2.color = TextField.GREY;
			label2.text = cost_s;
			label2.y = 18;
			// Right-aligned 50px from the edge. Example: width 330 and text width 60 give x=220.
			label2.x = width - 50 - label2.width;
			addChild(label2);
		}
		
		protected override void mouseDown()
		{
			base.mouseDown();
			setSprite(frame3);
			label.color = TextField.BLACK;
		}
		
		/// <summary>
		/// The label stays black after release until mouseOut turns it grey.
		/// </summary>
		protected override void mouseUp()
		{
			base.mouseUp();
			setSprite(frame1);
		}
		
		protected override void mouseOver()
		{
			setSprite(frame2);
			label.color = TextField.BLACK;
			if(hint!=null)
				hint.show();	
		}
		
		protected override void mouseOut()
		{
			setSprite(frame1);	
			label.color = TextField.GREY;
			if(hint!=null)
				hint.hide();
		}
	}
}

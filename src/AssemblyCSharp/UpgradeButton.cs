/*
 * Builds a buy button with two stacked bold labels inside an inner container and a coin icon
 * beside them. Both constructors do the same setup, the first deriving the lower label from a
 * localized prefix plus the cost, the second taking both texts and an optional animation name.
 * setText positions labels, container and coin; the enable setter and mouse handlers then recolour
 * the labels grey, white or black along with the frame changes.
 */
using UnityEngine;

namespace AssemblyCSharp
{	
	public class UpgradeButton : CustomButton
	{
		public TextField label_up;
		public TextField label_down;
		
		private ImageSprite _coin;		
		private BaseGUiContainer _cont;
		
		public int cost;
						
		public UpgradeButton()
		{
		}
		
		public UpgradeButton(string text_up, int cost) {
			// Lower text is the localized prefix with the cost appended, e.g. cost 50 gives the
			// prefix followed by "50".
			string text_down = Strings.getString("за ")+cost.ToString();
			init("buy_btn", string.Empty);
			
			_cont = new BaseGUiContainer(string.Empty);
			
			label_up = TextFieldStack.getTextField();
			label_up.name = "lbl_up";
			label_up.fontStyle = FontStyle.Bold;
			label_up.font = TextField.buyButtonFont;
			label_up.size = 28;
			label_up.uitext.alignment = TextAnchor.LowerCenter;
			_cont.addChild(label_up, false);
			
			label_down = TextFieldStack.getTextField();
			label_down.name = "lbl_down";
			label_down.fontStyle = FontStyle.Bold;
			label_down.font = TextField.buyButtonFont;
			label_down.size = 28;
			label_down.uitext.alignment = TextAnchor.UpperCenter;
			_cont.addChild(label_down, false);
			
			label_up.color = TextField.GREY;
			label_down.color = TextField.GREY;
			
			addChild(_cont, false);
			
			_coin = ImageSpriteStack.getImageSprite("coin");
			_coin.scale = 1f;
			_coin.mouseEnabled = true;
			_coin.width = 50;
			_coin.height = 46;
			_coin.x = 138;
			// Coin is centred vertically here, but setText at the end of the constructor moves it
			// again.
			_coin.y = (this.height - _coin.height*_coin.scale)/2;
			addChild(_coin, false);
			
			this.cost = cost; 
			setText(text_up, text_down);
		}
		
		public UpgradeButton(string text_up, string text_down, int cost, string anim = "buy_btn") {
			init(anim, string.Empty);
			
			_cont = new BaseGUiContainer(string.Empty);
			
			label_up = TextFieldStack.getTextField();
			label_up.name = "lbl_up";
			label_up.size = 28;
			label_up.font = TextField.buyButtonFont;
			label_up.fontStyle = FontStyle.Bold;
			label_up.uitext.alignment = TextAnchor.LowerCenter;
			_cont.addChild(label_up, false);
			
			label_down = TextFieldStack.getTextField();
			label_down.name = "lbl_down";
			label_down.size = 28;
			label_down.fontStyle = FontStyle.Bold;
			label_down.font = TextField.buyButtonFont;
			label_down.uitext.alignment = TextAnchor.UpperCenter;
			_cont.addChild(label_down, false);
			
			label_up.color = TextField.GREY;
			label_down.color = TextField.GREY;
				
			addChild(_cont, false);
			
			_coin = ImageSpriteStack.getImageSprite("coin");
			// Only this constructor marks the coin static.
			_coin.isStatic = true;
			_coin.scale = 1f;
			_coin.mouseEnabled = true;
			_coin.width = 50;
			_coin.height = 46;
			_coin.x = 138;
			_coin.y = (this.height - _coin.height*_coin.scale)/2;
			addChild(_coin, false);
			
			this.cost = cost; 
			setText(text_up, text_down);
		}

		public void setText(string text_up, string text_down) {
			label_up.text = text_up;
			label_down.text = text_down;
			
			// Fixed offsets put the upper label above the lower one within the button height.
			label_up.y = 7;
			label_down.y = 41;
			
			//* first set width on container
			if(label_up.width > label_down.width) {
				_cont.width = label_up.width; 
			} else {
				_cont.width = label_down.width; 
			}
			
			// Centred in the container with fixed rightward offsets, e.g. container 100 wide and
			// upper label 80 wide gives x = 10 + 40 = 50.
			label_up.x = (_cont.width - label_up.width)/2 + 40;
			label_down.x = (_cont.width - label_down.width)/2 + 35;
			
			_cont.height = this.height;
			// Uses a third of the space left after container and coin, e.g. button 300, container
			// 100, coin 50 gives x = 50.
			_cont.x = (width - (_cont.width + _coin.width))/3;
			_cont.y = 0;
			
			_coin.x = 138;
			// Replaces the centred coin y set in the constructor.
			_coin.y = this.height - _coin.height/2;
		}
		
		override public bool enable {
			get {
				return mouseEnabled;				
			}
			set {
				if(mouseEnabled == value) {
					return;
				}
				
				mouseEnabled = value;
				
				if(value) {
					setTexture(frame1);
					
					label_up.color = TextField.GREY;
					label_down.color = TextField.GREY;
				} else {
					// Disabled state shows frame4 with white labels; enabled goes back to frame1
					// with grey.
					setTexture(frame4);
					
					label_up.color = TextField.WHITE;
					label_down.color = TextField.WHITE;
				}
			}
		}
		
		override protected void mouseDown()
		{
			base.mouseDown();
			// Pressed state is frame3 with black labels; mouseUp restores only frame1, and
			// mouseOut returns the labels to grey.
			setSprite(frame3);
			label_up.color = TextField.BLACK;
			label_down.color = TextField.BLACK;
		}
		
		override protected void mouseUp()
		{
			base.mouseUp();
			setSprite(frame1);
		}
		
		override protected void mouseOver()
		{
			base.mouseOver();
			
			label_up.color = TextField.BLACK;
			label_down.color = TextField.BLACK;
			
			if(hint != null)
				hint.show();
		}
		
		override protected void mouseOut()
		{
			base.mouseOut();
			
			setSprite(frame1);
			label_up.color = TextField.GREY;
			label_down.color = TextField.GREY;
			
			if(hint != null)
				hint.hide();
		}
	}
}

/*
 * Shows a 220 by 90 purchase button made of a text label, which may append the cost, and a coin or
 * mifril icon on its right. The bought and locked states disable it and replace the label with a
 * centred white caption, and disabling fades the label and the icon. select works in two steps:
 * the first shows the hover frame and the optional hint, and the second marks the button on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class BuyButton : HoveringTextButton
	{
		private int _cost;
		public bool  is_mifril;
		public ImageSprite _type;
		private bool _is_buyed;
		private bool _is_locked;
		private float  _coin_scale = 0.9f;
		public BaseHint buyhint;
		public bool half_select;
		private string _anim = "buy_btn";
		private string _text = string.Empty;
		
		/// <summary>
		/// This form calls neither init nor setText and leaves the icon unplaced; setData supplies
		/// all three.
		/// </summary>
		public BuyButton()
		{
			
			label = TextFieldStack.getTextField();
			label.font = TextField.buyButtonFont;
			label.color = TextField.GREY;
			label.size = 30;
			label.width = 138;
			label.height = 78;
			label.multiline = true;
			
			label.y = 16;
			label.x = 7;
			addChild(label);
			
			_type = ImageSpriteStack.getImageSprite(GameDataCeeper.socIcoSmall);
			_type.mouseEnabled = true;
			addChild(_type);
			
			
			sound = string.Empty;
			
			width = 220;
			height = 90;
			
		}
		
		public BuyButton(string text, int count, bool is_mifril = false, string anim = "buy_btn")
		{
			_cost = count;
			this.is_mifril = is_mifril;
			_anim = anim;
			init(anim,string.Empty);
			
			label = TextFieldStack.getTextField();
			label.font = TextField.defaultFont;
			label.color = TextField.GREY;
			label.size = 30;
			label.multiline = true;
			
			label.width = 138;
			label.height = 78;
			
			label.y = 15;
			label.x = 7;
			
			addChild(label);
			
			_type = ImageSpriteStack.getImageSprite(GameDataCeeper.socIcoSmall);
			_type.scale = _coin_scale;
			_type.mouseEnabled = true;
			// Right-aligned with a 5 pixel margin here; setData then moves it to a 10 pixel
			// margin.
			_type.x = width-_type.width*_type.scale-5;
			_type.y = (height-_type.height*_type.scale)/2;
			addChild(_type);
			
			
			setData( text, count,  is_mifril, anim);
			width = 220;
			height = 90;
			
		}
		
		
		/// <summary>
		/// если true, то кнопка 
		/// остается выключеной до следующих обновлений
		/// </summary>
		/// <value><c>true</c> if is_buyed; otherwise, <c>false</c>.</value>
		public bool  is_buyed
		{
			get{return _is_buyed;}
			set 
			{ 
				_is_buyed = value; 
				enable = !value;
				
				if(value)
				{
					setTexture(_anim+"_4");
					_type.visible = false;
					label.width = 55;
					label.text = Strings.getString("КУПЛЕНО");
					label.y = 16;
					label.size = 30;
					label.x = (width-label.width)/2;
					label.uitext.alignment = TextAnchor.MiddleCenter;
					label.color = TextField.WHITE;
					label.height = 78;
				}
				else{
					// Leaves room for the icon: with an icon 40 wide at scale 0.9 the label is
					// 220-2-3-36-5 = 174 wide.
					label.width = width-2-3-_type.width*_type.scale-5;
				}
			}
			
		}
		
		
		public bool  is_locked
		{
			get{return _is_locked;}
			set 
			{ 
				_is_locked = value; 
				enable = !value;
				
				if(value)
				{
					setTexture(_anim+"_4");
					_type.visible = false;
					label.width = 220;
					label.size = 30;
					label.text = Strings.getString("ЗАБЛОКИРОВАНО");
					label.y = 1;
					label.x = (width-label.width)/2;
					label.uitext.alignment = TextAnchor.MiddleCenter;
					label.color = TextField.WHITE;
					label.height = 78;
				}
				else
				{
					label.width = width-2-3-_type.width*_type.scale-5;
				}
			}
			
		}
		
		public int cost
		{
			get{return _cost;}
			set
			{
				_cost = value;
				// The label is rebuilt from the text setText was last given.
				if(label != null)
				{setText(_text);}
			}
		}
		
		public override void setSprite(UnityEngine.Sprite sprite)
		{
			// The button keeps its 220 by 90 size whatever base.setSprite does to width and
			// height.
			float w =  width;
			float h =  height;
			
			base.setSprite(sprite);
			
			width = w;
			height = h;
		}
		
		
		public override bool enable
		{
			get
			{
				return mouseEnabled;
			}
			set
			{
				// Returning on an unchanged value keeps frames and colours from being reset when
				// the same state is applied again.
				if(mouseEnabled == value)
					return;
				
				
				mouseEnabled = value;
				mouseChildren = value;
				
				if(value)
				{
					setTexture(frame1);
					label.color = TextField.GREY;
					
				}
				else
				{
					setTexture(frame4);
					label.color = new Color(TextField.LESS_WHITE.r,TextField.LESS_WHITE.g, TextField.LESS_WHITE.b, 0.45f);
					_type.image.color = new Color(_type.image.color.r, _type.image.color.g, _type.image.color.b, 0.28f);
				}
			}
		}
		
		public void select()
		{
			// The first call shows frame2 and the hint; the second sets isOn and shows frame3, or
			// frame4 while disabled.
			if(!half_select)
			{
				half_select = true;
				
				setTexture(frame2);
				if(buyhint != null)
					buyhint.show();
				
			}
			else
			{
				isOn = true;
				half_select = false;
				
				if(enable)
				{setTexture(frame3);}
				else
				{setTexture(frame4);}
			}
		}
		
		public void deselect()
		{
			half_select = false;
			isOn = false;
			
			if(enable)
			{setTexture(frame1);}
			else
			{setTexture(frame4);}
			
			if(buyhint != null)
				buyhint.hide();
		}
		
		/// <summary>
		/// Empty overrides keep hover from running the base handling, so only select, deselect and
		/// enable change frames.
		/// </summary>
		protected override void mouseOver()
		{
		}
		
		protected override void mouseOut()
		{
		}
		
		
		
		
		private void setText(string text)
		{
			_text = text;
			// With the text Shield and a cost of 50, the label reads Shield, a space, the
			// localized string for "за " and 50; a cost of 0 or less shows the text alone.
			if(_cost > 0)
			{
				label.text = text+" "+Strings.getString("за ")+_cost.ToString();
			}
			else
			{
				label.text = text;
			}
			label.y = 15;
			
			label.x = 12;
			label.uitext.alignment = TextAnchor.MiddleCenter;
			label.height = 78;
			// Centres the 78-high label vertically in the current height; at 90 that gives y 6.
			label.y = (height-label.height)/2;
			
		}
		
		/// <summary>
		/// init runs first, then the icon sprite and scale are chosen (1 for mifril, 0.9
		/// otherwise), the text is set, and the size is forced to 220 by 90 before the icon is
		/// placed against it.
		/// </summary>
		public void setData(string text, int count=0, bool is_mifril = false, string anim = "buy_btn")
		{
			_cost = count;
			
			init(anim,string.Empty);
			this.is_mifril = is_mifril;
			string sprite;
			
			
			if(is_mifril)
			{
				sprite = "super_mifril";
				_type.scale = 1;
			}
			else
			{
				sprite = GameDataCeeper.socIcoSmall;
				_type.scale = _coin_scale;
			}
			
			_type.setSprite(sprite);
			setText(text);
			
			width = 220;
			height = 90;
			// With an icon 40 wide at scale 0.9: x = 220-36-10 = 174 and y = (90-36)/2 = 27.
			_type.x = width-_type.width*_type.scale-10;
			_type.y = (height-_type.height*_type.scale)/2;
		}
		
	}
	
}

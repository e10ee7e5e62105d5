/*
 * A shop slot button that shows an item or promo reward icon and uses two-step selection: the
 * first select shows the hover frame and the shop hint, and the second marks the button on. Item
 * icon names come from GameDataCeeper item records. enable swaps between the normal frame and icon
 * and the disabled frame with an icon suffixed "_na". deselect resets both steps and hides the
 * hint.
 */
using UnityEngine;
using System.Json;
using System;

namespace AssemblyCSharp
{
	public class ShopItemButton:TroopButton
	{
		public Item item;
		public PromoReward reward;
		public bool half_select;
		public ShopHint shop_hint;
		public ShopItemButton ():base()
		{
			init("troop_btn",string.Empty);
			isOn = false;
			_iconSprite = ImageSpriteStack.getImageSprite();
		}


		public ShopItemButton (Item item):base()
		{
			this.item = item;
			init("troop_btn",string.Empty);
			isOn = false;
			_iconSprite = ImageSpriteStack.getImageSprite();
			if (item != null) {
				this.setSprite (item.type);
			} 
		}
		public ShopItemButton (int type):base()
		{

			init("troop_btn",string.Empty);
			isOn = false;
			_iconSprite = ImageSpriteStack.getImageSprite();
			// Only values above -1 set an icon; the value is cast straight to Item.Types and its
			// record is looked up.
			if (type> -1) {
				this.setSprite ((Item.Types)type);
			}

		}

		/// <summary>
		/// Starts on, unlike the other constructors. Only the "mifril", "star" and "item" reward
		/// types get an icon; for "item", the value is an item id whose record is loaded into a
		/// temporary Item to read its icon name.
		/// </summary>
		public ShopItemButton (PromoReward promoreward):base()
		{

			init("troop_btn",string.Empty);
			isOn = true;
			reward = promoreward;
			_iconSprite = ImageSpriteStack.getImageSprite();

			switch(promoreward.type)
			{
				case "mifril":this._iconSprite.setSprite("super_mifril");break;
				case "star":this._iconSprite.setSprite("super_star");break;
				case "item":
				{
					Item item = new Item();
					JsonObject itemData = GameDataCeeper.getItem(promoreward.value);
					item.init(itemData);
					this._iconSprite.setSprite(item.icon);
					break;
				}
			}


		}
		public void setItemSprite(string val)
		{

		}

		public void setSprite(Item.Types type)
		{
			JsonObject json = GameDataCeeper.getItem((int)type);
			this._spriteName = (string)json ["icon"];
			// An empty icon field falls back to the enum name, so a type with no icon uses its own
			// name as the sprite; "neh2" is remapped to the resurrection sprite.
			this._spriteName = this._spriteName == "" ? Enum.GetName (typeof(Item.Types), type) : this._spriteName; 
			if (this._spriteName == "neh2")
				this._spriteName = Enum.GetName (typeof(Item.Types), Item.Types.resurrection); 
			this._iconSprite.setSprite(this._spriteName);
			this._iconSprite.setToSize(120);

			// Centering uses the icon size after setToSize(120), so the resize must come first.
			this._iconSprite.x = (this.width - this._iconSprite.width) / 2;
			this._iconSprite.y = (this.height - this._iconSprite.height) / 2;
			

			this.addChild(this._iconSprite);

		}
		public override bool enable
		{
			get
			{
				return mouseEnabled;
			}
			set
			{
				// Returning early skips re-setting textures when the state is unchanged.
				if (mouseEnabled == value)
					return;

				mouseEnabled = value;
				if (value)
				{
					setTexture(frame1);
					if (_spriteName != null && _spriteName.Length > 0)
						_iconSprite.setSprite(_spriteName);
				}
				else
				{
					setTexture(frame4);
					if (_spriteName != null && _spriteName.Length > 0)
						_iconSprite.setSprite(_spriteName+"_na");
				}
			}
		}

		protected override void mouseDown ()
		{
			base.mouseDown ();
		}

		protected override void mouseUp ()
		{
		}
		protected override void mouseOver ()
		{
			
		}
		protected override void mouseOut ()
		{
			
		}

		public override void select ()
		{
			if (!half_select) {
				half_select = true;
				this.setTexture(frame2);
				if (shop_hint != null)
					shop_hint.show();
			} else {
				isOn = true;
				if (enable)
					setTexture (frame3);
				else
					setTexture(frame4);
			}
		}
		public void deselect ()
		{
			half_select = false;
			isOn = false;
			if (enable) {
				setTexture (frame1);
			} else {
				setTexture (frame4);
			}
			if (shop_hint != null)
				shop_hint.hide ();
		}		
	}
}

/*
 * Shows a troop or enemy as a selectable button: a portrait icon scaled to 175 high near the
 * bottom, plus an optional rank chevron in the top-right corner. Portrait names come from
 * GameDataCeeper's anim_name, prefixed "t_" for troops or "e_" for enemies, and a disabled button
 * swaps to the same name with "_nb" appended. Frames follow state: frame1 normal, frame3 selected,
 * frame4 disabled, with isOn choosing between frame1 and frame3 while enabled.
 */
using System;
using System.Json;
using UnityEngine;

namespace AssemblyCSharp
{	
	public class TroopButton : CustomButton
	{
		public bool isOn;
		public int type;
		
		protected string _spriteName;

		public ImageSprite _iconSprite;
		private ImageSprite _chevron;
		
		public TroopButton ()
		{}
		
		public TroopButton(int troopType) : base()
		{
			init("troop_btn", string.Empty);
			
			isOn = false;
			
			_iconSprite = ImageSpriteStack.getImageSprite();
			_chevron = ImageSpriteStack.getImageSprite();
			
			setSprite(troopType);
		}

		public void setSprite(int troopType) {
			type = troopType;			
			
			JsonObject troopData = GameDataCeeper.getTroop(troopType);
			// If the troop is missing from the data, the icon is left as it was but the chevron is
			// still refreshed for the new type.
			if (troopData != null) {
				_spriteName = "t_" + (string)troopData["anim_name"];
				initSprite(_spriteName);
			}
			
			setChevron(type);
		}
		
		public void setSprite(bool troop, int troopType) {
			type = troopType;
			
			// Enemies never show a chevron; troops get one through setChevron.
			if (troop) {
				JsonObject troopData = GameDataCeeper.getTroop(troopType);
				_spriteName = "t_" + (string)troopData["anim_name"];
				setChevron(type);
			} else {
				JsonObject enemyData = GameDataCeeper.getEnemy(troopType);
				_spriteName = "e_" + (string)enemyData["anim_name"];
				removeChild(_chevron);
			}
			
			initSprite(_spriteName);
		}
		
		
		private void initSprite(string spriteName) {
			_iconSprite.setSprite(spriteName);

			//* scale to needed width
			float ratio = 175/_iconSprite.height; 		
			_iconSprite.height = 175;
			_iconSprite.width *= ratio;
			
			// Bottom-aligned with a 10 px margin and centred horizontally, nudged 2 px right.
			_iconSprite.y = height - _iconSprite.height - 10;
			_iconSprite.x = (width - _iconSprite.width) / 2 + 2;
			
			addChild(_iconSprite, false);
		}
		
		
		private void setChevron(int troopType) {
			string chevron = String.Empty;
			
			// Only types above 10 get a chevron and the last digit picks it, e.g. type 27 gives n
			// = 7 and "chevron_2", while a last digit of 4 removes it.
			if(troopType > 10) {
				int n = troopType % 10;
				
				switch(n) {
				case 1:
					chevron = "chevron_0";
					break;
				case 2:
					chevron = "chevron_1";
					break;
				case 3:
					chevron = "chevron_2";
					break;
				case 4:
					chevron = "chevron_0";
					break;
				case 5:
					chevron = "chevron_0";
					break;
				case 6:
					chevron = "chevron_1";
					break;					
				case 7:
					chevron = "chevron_2";
					break;
				case 8:
					chevron = "chevron_3";
					break;
				case 9:
					chevron = "chevron_4";
					break;
				}
				
				if(n == 4) {
					removeChild(_chevron);
				} else {
					_chevron.setSprite(chevron);
					
					// Scaled to 60 high with the aspect ratio kept, then pinned 2 px from the
					// top-right corner.
					float ratio = 60/_chevron.height;			
					
					_chevron.height = 60;
					_chevron.width *= ratio;
					
					_chevron.x = width - _chevron.width - 2;
					_chevron.y = 2;
					
					addChild(_chevron, false);
				}
				
			} else {
				removeChild(_chevron);
			}
		}
		
		override public bool enable {
			get {
				return mouseEnabled;				
			}
			set {
				// Unchanged values return early, so the sprite swap below runs only on a real
				// toggle.
				if(mouseEnabled == value) {
					return;
				}
				
				mouseEnabled = value;
				
				if(value) {
					setTexture(isOn ? frame3 : frame1);
					
					// Repeats initSprite's scaling and placement for the swapped sprite without
					// calling addChild.
					_iconSprite.setSprite(_spriteName);
					
					//* scale to needed width
					float ratio = 175/_iconSprite.height; 
					_iconSprite.height = 175;
					_iconSprite.width *= ratio;
					
					_iconSprite.y = height - _iconSprite.height - 10;
					_iconSprite.x = (width - _iconSprite.width) / 2 + 2;
					
					_chevron.visible = true;
				} else {
					setTexture(frame4);
					_iconSprite.setSprite(_spriteName+"_nb");
					
					//* scale to needed width
					float ratio = 175/_iconSprite.height; 		
					_iconSprite.height = 175;
					_iconSprite.width *= ratio;
					
					_iconSprite.y = height - _iconSprite.height - 10;
					_iconSprite.x = (width - _iconSprite.width) / 2 + 2;
					
					_chevron.visible = false;
				}
			}
		}
		
		/// <summary>
		/// Pressing, hovering and leaving do nothing here, so the base class handlers are not run
		/// for them.
		/// </summary>
		override protected void mouseDown()
		{
		}
		
		override protected void mouseUp()
		{
			base.mouseUp();
			if(isOn) {
				setTexture(frame3);
			} else {
				setTexture(frame1);
			}
		}
		
		override protected void mouseOver()
		{
		}
		
		override protected void mouseOut()
		{
		}
		
		virtual public void select()
		{
			isOn = true;
			// A disabled button keeps frame4 even when selected; isOn still records the selection
			// for when it is enabled again.
			if(enable) {
				setTexture(frame3);
			} else {
				setTexture(frame4);
			}
		}
		
		public void deselect()
		{
			isOn = false;
			if(enable) {
				setTexture(frame1);
			} else {
				setTexture(frame4);
			}
			
			if(hint != null)
				hint.hide();
		}		
	}
}

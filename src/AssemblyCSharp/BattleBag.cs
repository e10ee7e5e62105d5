/*
 * Runs the in-battle bag panel, a lazily created singleton that shows the player's bag items as
 * buttons, lets the player use them and shows one-time tutorial bubbles. show() sets bvisible and
 * calls updateState(), which rebuilds every ItemButton from GameDataCeeper.you.bag and enables
 * only the item types that fit the phase flags. A tap goes through onItemClick(). Potion-type
 * items open the four-troop picker through showUnits() and are spent in onUnitClick(). Other items
 * go to useItem(), which needs a second tap on the same button unless _last_used_item is set
 * beforehand. hide() clears the phase flags.
 */
using System;
using System.Collections.Generic;
using System.Json;
using UnityEngine;

namespace AssemblyCSharp
{	
    using System;

    using System.Collections.Generic;

    using UnityEngine;
	
	public class BattleBag:BaseGUiContainer
	{
		
		/// <summary>
		/// Gates show() and the hiding work in minimize(). While it is false, show() does nothing.
		/// </summary>
		public bool enable = true;
		private static BattleBag _instance;
		
		/// <summary>
		/// Phase flags that updateState() reads to choose which item types are enabled. hide()
		/// resets all three.
		/// </summary>
		public bool battleStarted = false;
		public bool troopDead = false;
		public bool upgraesShown = false;
		/// <summary>
		/// True while the bag shows only its icon and not its item contents. It is set by
		/// minimize() and by show() when the bag is empty.
		/// </summary>
		public bool minimized = false;


		// Контейнер
		private ImageSprite _bg;
		private ImageSprite _bg_units;
		private ImageSprite _bag_icon;
		private BaseGUiContainer _uCont;
		private BaseGUiContainer _iCont;
		
		// Предупреждение
		private TextField _ahtung;
		/// <summary>
		/// When non-empty, replaces the default warning text. Constructor and updateState() read it
		/// each time they run.
		/// </summary>
		public string ahtungMessage = string.Empty;
		
		// Предметы
		private List<ItemButton> _icons;
		/// <summary>
		/// The button tapped last. showUnits, showItemHint and onUnitClick read its item and screen
		/// rect, so an item must be tapped before they run.
		/// </summary>
		private ItemButton _selectedItemBtn;
		
		// Отряды
		private List<BagUnitButton> _units;
		
		private CustomButton _closer;
		
		private const int DIVIDER = 5;
		
		public BattleBag() : base(String.Empty)
		{
			name = "BattleBag";
			_icons = new List<ItemButton>();

			// Блок отрядов
			_uCont = new BaseGUiContainer(String.Empty);
			_uCont.name = "BagUnits";
			_bg_units = ImageSpriteStack.getImageSprite("bag_units");
			_bg_units.image.type = UnityEngine.UI.Image.Type.Sliced;
			_bg_units.x = 0;
			_bg_units.y = 0;
			_bg_units.width = 100;
			_bg_units.height = 50;
			_uCont.addChild(_bg_units);
			
			_units = new List<BagUnitButton>();
			// Creates four troop buttons, one for each of the first four entries of
			// Battle.shared.troops, spaced 156 apart: x = 14, 170, 326 and 482.
			for (int i = 0; i < 4; i++) 
			{
				BagUnitButton btn = new BagUnitButton();
				btn.init("item_btn", String.Empty);
				btn.x = 14 + i * 156;
				btn.y = 14;
				btn.onClick += onUnitClick;
				_uCont.addChild(btn);
				_units.Add(btn);
			}
			
			// Background width is 5 + 4 * 156 + 5 = 634, the same as the hint bubble's width.
			// Height is 163.
			_bg_units.width = 5 + _units.Count * (140 + 16) + 5;
			_bg_units.height = 140 + 23;
			_uCont.width = _bg_units.width;
			_uCont.height = _bg_units.height;
			_uCont.visible = false;
			_uCont.x = 0;
			_uCont.y = 0;
			addChild(_uCont);
			
			
			//State
			_iCont = new BaseGUiContainer(String.Empty);
			_bg = ImageSpriteStack.getImageSprite("bag");
			_bg.isStatic = true;
			_bg.width = 100 / Mainn.ratio;
			_bg.height = 164;
			_iCont.addChild(_bg);
			_iCont.x = 0;
			// Here the item strip sits just below the unit strip. updateState() later moves it to
			// y 18, and showUnits() lifts the unit strip above it.
			_iCont.y = _uCont.y + _uCont.height;
			addChild(_iCont);
			
			//Icon
			_bag_icon = ImageSpriteStack.getImageSprite("bag_icon");
			_bag_icon.isStatic = true;
			_bag_icon.width = 164f;
			_bag_icon.height = 164f;
			_bag_icon.x = _iCont.x + _iCont.width;
			_bag_icon.y = _iCont.y;
			addChild(_bag_icon);
			
			//Ахтунг-попап
			_ahtung = TextFieldStack.getTextField();
			_ahtung.size = 14;
			_ahtung.fontStyle = FontStyle.Bold;
			_ahtung.uitext.alignment = TextAnchor.MiddleCenter;
			_ahtung.multiline = true;
			// Uses the default warning unless ahtungMessage is set. An empty bag blanks it.
			_ahtung.text = ahtungMessage == "" ? Strings.getString("Сумка будет недоступна со следующего хода") : ahtungMessage;
			if(GameDataCeeper.you.bag.count < 1) {_ahtung.text = "";}
			_ahtung.width = 170;
			_ahtung.height = _iCont.height / 1.1f;
			addChild(_ahtung);


			// Кнопка закрытия
			_closer = new CustomButton();
			_closer.init("closer");
			_closer.x = _bag_icon.x + _bag_icon.width - _closer.width / 2;
			_closer.y = _bag_icon.y - _closer.height / 2;
			_closer.onClick += onCloseBtn;
			addChild(_closer);
			
			// Установка начальных размеров
			minimized = false;
			// Panel size is the item strip plus the scaled bag icon. The panel is pinned 40 units
			// from the right edge of a 1920-wide layout and 40 from the bottom.
			width = _iCont.width + _bag_icon.width * _bag_icon.scale;
			height = _iCont.height;
			x = 1920 - width - 40;
			y = GameDataCeeper.current_height - height - 40;

			// The hint bubble is attached to GUIManager.supertop, not to this panel, so its x and
			// y are set from _screenRect values.
			_hint_bg = ImageSpriteStack.getImageSprite("bubble_b");
			_hint_bg.width = 634;
			_hint_bg.visible = false;
			GUIManager.supertop.addChild(_hint_bg);

			_item_text = TextFieldStack.getTextField();
			_item_text.size = 32;
			_item_text.width = 600;
			_item_text.x = 17;
			_item_text.y = 7;
			_item_text.multiline = true;

			_hint_bg.addChild(_item_text);

			_startShown = false;
			_deadShown = false;
			_shopShown = false;
		}
		
		/// <summary>
		/// Created on first access. The constructor reads GameDataCeeper.you.bag, so the bag must
		/// exist by then.
		/// </summary>
		public static BattleBag shared
		{
			get
			{
				if(_instance == null) _instance = new BattleBag();
				return _instance;
			}
		}
		
		/// <summary>
		/// Rebuilds the item strip from scratch on every call, so old buttons and their click
		/// handlers are dropped, not reused.
		/// </summary>
		public void updateState ()
		{
			// Очищаем "витрину"
			foreach (ItemButton icon in _icons) {_iCont.removeChild(icon);}
			_icons.Clear();
			
			int count = 0;
			int bubbleType = -1;
			float bubbleX = 0;
			// Выводим предметы
			for (int i = 0; i < GameDataCeeper.you.bag.count; i++) {
				Item item = GameDataCeeper.you.bag.getItem(i);
				
				ItemButton btn = new ItemButton();
				btn.init("item_btn", String.Empty);
				btn.item = item;
				btn.isStatic = true;
				btn.setToSize(124);
				// Buttons step 155 apart. With 3 items x is 18, 173 and 328, and _bg's width below
				// is 5 + 3 * 155 + 15 = 485.
				btn.x = 18 + 155 * count;
				btn.y = 18;
				btn.hint = new ShopHint(item.name, item.description);
				btn.onClick += onItemClick;
				_icons.Add(btn);
				_iCont.addChild(btn);
			
				// Each phase flag enables its own item group and disables the rest. If several
				// flags are set, the last one checked (troopDead) decides. bubbleType and bubbleX keep the last
				// enabled button for placing the tutorial bubble.
				if(battleStarted)
				{
					if(item.type == Item.Types.dmg10 ||
						 item.type == Item.Types.dmg5 ||
						 item.type == Item.Types.hp20 ||
						 item.type == Item.Types.hp40 ||
					    item.type == Item.Types.neh1 || 
					    item.type == Item.Types.neh2)
					{
						btn.enable = true;
						bubbleX = btn.x + btn.width / 2;
						bubbleType = 0;
					}
					else
					{
						btn.enable = false;
					}
				}
				if(upgraesShown)
					 {
						if(item.type == Item.Types.refresh ||
						item.type == Item.Types.gold100 ||
						item.type == Item.Types.gold250)
						{
							btn.enable = true;
							bubbleX = btn.x + btn.width / 2;
							bubbleType = 1;
						}
						else
						{
							btn.enable = false;
						}
					}
			
				if(troopDead)
				{
					if(item.type == Item.Types.restart ||
							item.type == Item.Types.resurrection ||
							item.type == Item.Types.undo)
						{
							btn.enable = true;
							bubbleX = btn.x + btn.width / 2;
							bubbleType = 2;
						}
						else
						{
							btn.enable = false;
						}
				}
				
				count++;
			}

			// Прячем контейнер при отстутствии предметов
			if (count == 0) _iCont.visible = false;
			else _iCont.visible = true;
			
			_bg.width = 5 + count * 155 + 15;
			_bg.height = 162;
			_iCont.width = _bg.width;
			_iCont.height = _bg.height;
			_iCont.x = 0;
			_iCont.y = 18;
			
			if(GameDataCeeper.you.bag.count < 1) {_ahtung.text = "";}
			else {_ahtung.text = ahtungMessage == "" ? Strings.getString("Сумка будет недоступна со следующего хода") : ahtungMessage;}
			// TextField.height stores 1.1 times the value it is given, so passing _iCont.height /
			// 1.1f leaves it stored as exactly _iCont.height.
			_ahtung.height = _iCont.height / 1.1f;
			_ahtung.x = _iCont.x - _ahtung.width - 5;
			_ahtung.y = _iCont.y;
			
			// The bag icon sits to the right of the strip, centred on it vertically. The closer
			// sits on the icon's top-right corner and overhangs it by half its size.
			_bag_icon.x = _iCont.x + _iCont.width;
			_bag_icon.y = _iCont.y + (_iCont.height - _bag_icon.height * _bag_icon.scale) / 2;
			
			_closer.x = _bag_icon.x + _bag_icon.width - _closer.width / 2;
			_closer.y = _bag_icon.y - _closer.height / 2;
			
			// Panel height is the taller of the strip and the scaled icon. The panel stays pinned
			// to the right edge of the 1920-wide layout.
			if(_iCont.height * _iCont.scale > _bag_icon.height * _bag_icon.scale){height = _iCont.height;}
			else{height = _bag_icon.height * _bag_icon.scale;}
			width = _iCont.width + _bag_icon.width * _bag_icon.scale;
			x = 1920 - width - 40;
			y = GameDataCeeper.current_height - height - 50;


			// bubbleType stays -1 when nothing was enabled, and then no bubble is shown. Each tutorial
			// bubble appears only once.
			if (bvisible) {
				if(bubbleType == 0)
		        {
					if(!_startShown)
						showBubble(0, x + _iCont.x + bubbleX, y);
			    }
			    if(bubbleType == 1)
			    {
					if(!_shopShown)
					 	showBubble(1, x + _iCont.x + bubbleX, y);
			    }
			    if(bubbleType == 2)
			    {
					if(!_deadShown)
					   showBubble(2, x + _iCont.x + bubbleX, y);
			    }
			}
		}

		/// <summary>
		/// Any item tap closes an open tutorial bubble. The tap toggles the button: a selected
		/// button is switched off, otherwise it is selected, and the potion branch shows or hides
		/// the troop picker to match. Every tap ends with Mainn.net.send_json().
		/// </summary>
		public void onItemClick(object sender)
		{
			if(_bubble != null && _bubble.showed)
			{
				_bubble.hide();
				_hint_bg.visible = false;
			}

			ItemButton btn = sender as ItemButton;			

			_selectedItemBtn = btn;
			showItemHint();
			btn.hint.visible = false;
			btn.hint.hide();
			_closer.visible = false;

			Item item = btn.item;
			if(btn.isOn)
			{
				btn.isOn = false;
			}
			else
			{
				btn.select();
			}
						
			switch (item.type) 
			{
				case Item.Types.dmg5:
				case Item.Types.dmg10:
				case Item.Types.hp20:
				case Item.Types.hp40:
				case Item.Types.neh1:
				case Item.Types.neh2:
					// Keeps only one potion selected: when this button turns on, every other
					// button is deselected.
					showUnits(btn.x + btn.width / 2, btn.isOn);
				if(btn.isOn)
				{
				  for(int i = 0; i < _icons.Count; i++)
					{
						if(!_icons[i].Equals(btn))
						{
							_icons[i].deselect();
						}
					}
				}
				break;

				// These three types need a second tap on the same button. The first tap only
				// records the button inside useItem().
				case Item.Types.refresh:
				case Item.Types.gold100:
				case Item.Types.gold250:
					useItem(item);
				break;
				
				case Item.Types.resurrection:
				case Item.Types.restart:
				case Item.Types.undo:
		        
		        // Converts the button position into the panel's parent coordinates for the rune
		        // effect.
		        float xv = x + _iCont.x + btn.x;
		        float yv = y + _iCont.y + btn.y;
		        Vector2 v = new Vector2(xv, yv);
		        RuneEffect.shared.init(item.icon, item.type, v);
		        RuneEffect.shared.show();
		        
			      if (!GameOverBag.shared.hidden)
			      {
			          GameOverBag.shared.hide();
			      
			      }
				  // The effect already runs, so this one tap uses the rune.
				  _last_used_item = _selectedItemBtn;
				  useItem(item);
					break;
				         
			}
			Mainn.net.send_json();
		}
		
		/// <summary>
		/// Uses an item in two steps. If the selected button differs from _last_used_item, this tap
		/// only records it, moves the hint bubble above the strip and returns. Otherwise
		/// _last_used_item is cleared, the item is removed from the bag, send_json runs, the item
		/// is used on troop (null when no troop is given) and the strip is rebuilt. A later tap
		/// then starts over.
		/// </summary>
		private void useItem(Item item, Troop troop=null)
		{
			if(_last_used_item != _selectedItemBtn)
			{
				_last_used_item = _selectedItemBtn;

				_hint_bg.x = 1920 - _hint_bg.width - 10;
				_hint_bg.y = _iCont._screenRect.y - _hint_bg.height - 5;
				return;
			}

			_last_used_item = null;
			
			GameDataCeeper.you.bag.removeItem(item);
			Mainn.net.send_json();
			item.use(troop);
			
			// Обновляем сумку
			updateState();
		}

		private ItemButton _last_used_item;
		
		/// <summary>
		/// Sets _last_used_item before calling useItem(), so choosing a troop spends the potion at
		/// once. The picker and the hint are hidden.
		/// </summary>
		public void onUnitClick(object sender)
		{
			showUnits(_uCont.x, false);

			BagUnitButton btn = sender as BagUnitButton;
			
			Troop troop = btn.troop;
			Item item = _selectedItemBtn.item;
			_last_used_item = _selectedItemBtn;
			
			useItem(item, troop);		
			hideItemHint();
		}
		
		/// <summary>
		/// Fills the four troop buttons from Battle.shared.troops, which needs at least four
		/// entries, and sets troop before any enable change as BagUnitButton requires. The strip's
		/// right end lands 30 past x: with width 634 and x 500, _uCont.x is 500 - 604 = -104. The
		/// strip sits just above the item strip.
		/// </summary>
		public void showUnits(float x, bool show)
		{
			for (int i = 0; i < 4; i++) {
				_units[i].troop = Battle.shared.troops[i];
			}
			_uCont.visible = show;
			_uCont.x = x - (_uCont.width - 30f);
			_uCont.y = _iCont.y - _uCont.height;

			if(!show)
			{
				hideItemHint();
			}

			// Centres the bubble on the selected button. If its right edge plus a 10 margin would
			// pass Mainn.CUR_WIDTH, it is pulled back against the right edge of the 1920 layout.
			_hint_bg.x = _selectedItemBtn._screenRect.x - _hint_bg.width / 2f;
			if(_hint_bg.x + _hint_bg.width + 10 > Mainn.CUR_WIDTH)
				_hint_bg.x = 1920 - _hint_bg.width - 10;
			_hint_bg.y = _uCont._screenRect.y - _hint_bg.height - 5;
		}

		private TextField _item_text;
		private ImageSprite _hint_bg;
		/// <summary>
		/// Potions show only the description. The other two groups add a use prompt after a line
		/// break.
		/// </summary>
		public void showItemHint()
		{
			_item_text.text = _selectedItemBtn.item.description;
			Item item = _selectedItemBtn.item;
			switch (item.type) 
			{
				case Item.Types.dmg5:
				case Item.Types.dmg10:
				case Item.Types.hp20:
				case Item.Types.hp40:
				case Item.Types.neh1:
				case Item.Types.neh2:
					break;
				case Item.Types.refresh:
				case Item.Types.gold100:
				case Item.Types.gold250:
					_item_text.text = _selectedItemBtn.item.description + "\n\r" + Strings.getString("Тапните для использования");
					break;
				case Item.Types.resurrection:
				case Item.Types.restart:
				case Item.Types.undo:
					_item_text.text = _selectedItemBtn.item.description + "\n\r" + Strings.getString("Тапните для использования");
					break;
			}

			_hint_bg.x = _selectedItemBtn._screenRect.x - _hint_bg.width / 2f;
			if(_hint_bg.x + _hint_bg.width + 10 > Mainn.CUR_WIDTH)
				_hint_bg.x = 1920 - _hint_bg.width - 10;
			_hint_bg.y = _screenRect.y - _hint_bg.height - 5;
			// Bubble height follows the text height plus 20 of padding.
			_hint_bg.height = _item_text.height + 20;
			_hint_bg.visible = true;
		}

		public void hideItemHint()
		{
			_hint_bg.visible = false;
		}
		
		/// <summary>
		/// Does nothing when the message is null or empty or the bag is empty, so the earlier text
		/// and visibility stay as they were.
		/// </summary>
		public void showAhtung(string message, bool show)
		{
			if(message != null && message.Length > 0 && GameDataCeeper.you.bag.count > 0)
			{
				_ahtung.text = message;
				_ahtung.height = _iCont.height / 1.1f;
				_ahtung.x = _iCont.x - _ahtung.width - 5;
				_ahtung.y = _iCont.y;
				
				_ahtung.visible = show;
			}
			
		}
		
		/// <summary>
		/// Sets bvisible before updateState() so tutorial bubbles can appear. A non-empty bag shows
		/// the strip and the warning. An empty bag shows only the unavailable icon and leaves the
		/// panel minimized. The panel is added to GUIManager.root only if it is not already there.
		/// </summary>
		public void show()
		{
			if(enable)
			{
				bvisible = true;
				updateState();
				visible = true;
				if(GameDataCeeper.you.bag.count > 0)
				{
					_iCont.visible = true;
				_uCont.visible = false;
				_ahtung.visible = true;
				_hint_bg.visible = false;
					_bag_icon.setSprite("bag_icon");
					_bag_icon.visible = true;
				_closer.visible = false;
				minimized = false;
					StatBar.shared.setVisibleDescription(false);
				}
				else
				{
					_bag_icon.setSprite("bag_icon_na");
					_bag_icon.visible = true;
					_iCont.visible = false;
					_uCont.visible = false;
					_hint_bg.visible = false;
					_ahtung.visible = false;
					_ahtung.text = String.Empty;
					minimized = true;
					StatBar.shared.setVisibleDescription(true);
					StatBar.shared.setVisibleHealth(true);
				}
				if(!GUIManager.root.haveChild(this))
					GUIManager.root.addChild(this);
				
			}
		}
		
		public void showCloser()
		{
			_closer.visible = true;
		}
		
		/// <summary>
		/// If the game-over bag is open, closing also hides it, stops the battle and opens the
		/// game-over window before hiding the panel.
		/// </summary>
		public void onCloseBtn(object sender)
		{
			if (!GameOverBag.shared.hidden)
	        {
	          GameOverBag.shared.hide();
	          Battle.shared.gamestop = true;
	          GameOverWindow.shared.open();
	        }
			hide();
		}
		
		/// <summary>
		/// Removes the panel from root, clears all phase flags and sets bvisible false, so no
		/// tutorial bubble appears until show() runs again.
		/// </summary>
		public void hide()
		{
			
			_iCont.visible = false;
			_uCont.visible = false;
			_ahtung.visible = false;
			_ahtung.text = string.Empty;
			_bag_icon.visible = false;
			_closer.visible = false;
			_hint_bg.visible = false;
			GUIManager.root.removeChild(this);
			
			battleStarted = false;
			troopDead = false;
			upgraesShown = false;
			
			if(_bubble != null)
			{
				_bubble.hide();
			}
			
			bvisible = false;
			StatBar.shared.setVisibleDescription(true);
			StatBar.shared.setVisibleHealth(true);
		}
		
		/// <summary>
		/// Unlike hide(), keeps the panel on root and the bag icon visible, swapped to the
		/// unavailable sprite. minimized is set even when enable is false.
		/// </summary>
		public void minimize()
		{
			minimized = true;
			if(enable)
			{
				_iCont.visible = false;
				_uCont.visible = false;
				_ahtung.visible = false;
				_ahtung.text = string.Empty;
				_hint_bg.visible = false;
				_bag_icon.setSprite("bag_icon_na");

				if(_bubble != null)
				{
					_bubble.hide();
				}

				bvisible = false;
				StatBar.shared.setVisibleDescription(true);
				StatBar.shared.setVisibleHealth(true);
			}
		}

		/// <summary>
		/// Each flag marks one tutorial bubble as shown so it does not appear again. toJSON and
		/// fromJSON carry these flags.
		/// </summary>
		private TutorBubble2 _bubble;
		private bool _startShown;
		private bool _deadShown;
		private bool _shopShown;
		/// <summary>
		/// Gates tutorial bubbles in updateState(). show() sets it, and hide() and minimize() clear
		/// it.
		/// </summary>
		private bool bvisible = true;

		/// <summary>
		/// Type 0, 1 or 2 picks the text and marks that bubble as shown, and any other type gives
		/// empty text. The bubble's bottom-right lands at (bx + 15, by), above and to the left of
		/// the item, after a delay of 1. It anchors to _icons[0], which exists whenever
		/// updateState() calls this.
		/// </summary>
		public void showBubble(int type, float bx, float by)
		{
			string text = string.Empty;
			int orientation = 2;
			switch(type)
			{
				case 0:
					text = Strings.getString("Используй зелья в начале битвы, чтобы усилить персонажа");
			    _startShown = true;
				break;
				
				case 1:
					text = Strings.getString("Используй сокровища, чтобы получить больше улучшений");
			    _shopShown = true;

				break;
				
				case 2:
					text = Strings.getString("Используй руны, чтобы изменить ход битвы");
			    _deadShown = true;

				break;
			}
			
			_bubble = new TutorBubble2(text);
			_bubble.setOrientation(orientation, this._icons[0]);
			_bubble.x = bx - _bubble.width + 15;
			_bubble.y = by - _bubble.height;
			_bubble.setDelay(1);

			Mainn.net.send_json();
		}

		public JsonObject toJSON()
	    {
	      JsonObject json = new JsonObject();
	      json.Add("start", _startShown);
	      json.Add("shop", _shopShown);
	      json.Add("dead", _deadShown);	      
	      return json;
	    }

    	/// <summary>
    	/// Casts each value straight to bool, so all three keys must be present and hold booleans.
    	/// </summary>
    	public void fromJSON(JsonObject json)
    	{			
		 			_startShown = (bool)json["start"];
		 			_shopShown = (bool)json["shop"];
		 			_deadShown = (bool)json["dead"]; 			
		}
		
	}
}

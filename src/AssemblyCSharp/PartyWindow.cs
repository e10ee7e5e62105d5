/*
 * Builds and runs the pre-battle team screen: eight troop slots in two rows of four, each with a
 * portrait button, a name and a buy/upgrade button, plus the mifril balance, a start button and a
 * column of promo buttons. Purchase and upgrade state lives in two decimal-digit masks on
 * GameDataCeeper.you. isBuyed and getCurUpgrade read those masks, buy and upgrade produce new
 * values, and setTroopButtons rebuilds every slot from them. Clicking portraits collects slot
 * indices in _selectedButtons; with four picked, the start button copies their current troop types
 * into _troops and hands them to InventoryWindow or a DifficultWindow. open calls updateState,
 * which rebuilds the slots and so clears any earlier selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Json = System.Json;
using UnityEngine.UI;

namespace AssemblyCSharp
{	
	public class PartyWindow : BaseWindow
	{
		/// <summary>
		/// Number of troop slots, and the length of _pre_troops, _troop_btns, _buy_btns and _names,
		/// which are all indexed by slot.
		/// </summary>
		private const int COUNT_OF_TROOPS = 8;
		/// <summary>
		/// Backing field for shared; the constructor also writes it, so the most recently
		/// constructed window becomes the shared one.
		/// </summary>
		private static PartyWindow _instance;
		private HoveringTextButton _go_btn;
		private TextField _m_count;
		private BaseGUiContainer _troopsContainer;
		private TroopButton _troop_btn;
		
		
		private TroopButton[] _troop_btns;
		private BuyButton[] _buy_btns;
		private CustomButton _closeButton;
		/// <summary>
		/// Slot indices (0..7) of picked portraits, in pick order; onGoBtn reads the first four,
		/// and undoing a pick shows the hint of the last remaining one.
		/// </summary>
		private List<int> _selectedButtons;
		/// <summary>
		/// The four troop types sent to battle, filled by onGoBtn from _pre_troops; -1 marks a
		/// position not yet chosen.
		/// </summary>
		private int[] _troops;
		/// <summary>
		/// Current troop type per slot: the base type from GameDataCeeper.getTroop(slot), replaced
		/// by the upgraded type once the slot is bought.
		/// </summary>
		private int[] _pre_troops;
		
		private CustomButton _actionButton;
		private CustomButton _freeStarButton;
		public LeftPanel leftPanel;
		public DownPanel downPanel;
		public bool needActionWindow = false;
		private TextField[] _names;
		private TextField _title;
		/// <summary>
		/// Cleared by the first open, so onFirstOpen runs once per window instance.
		/// </summary>
		private bool _notOpened = true;
		
		/// <summary>
		/// Promo buttons in the order added; their on-screen position depends on their order among
		/// the visible entries.
		/// </summary>
		public List<PromoButton> promos = new List<PromoButton>();
		
		public PartyWindow () : base()
		{
			_needbg = true;
			name = "partyWindow";
			needDestroy = false;
			_first_close = true;
			_instance = this;
			_selectedButtons = new List<int>();
			_troops = new int[4];
			for(int i = 0; i < 4; i++)
			{
				_troops[i] = -1;
			}
			_pre_troops = new int[COUNT_OF_TROOPS];
			for(int i = 0; i < COUNT_OF_TROOPS; i++)
			{
				_pre_troops[i] = -1;
			}
			_troop_btns = new TroopButton[COUNT_OF_TROOPS];
			_buy_btns = new BuyButton[COUNT_OF_TROOPS];
			_names = new TextField[COUNT_OF_TROOPS];
			_background = ImageSpriteStack.getImageSprite("party_bg");
			_background.image.type = Image.Type.Sliced;
			_background.width = 1875;
			_background.height = 1040;
			_background.mouseEnabled = true;
			width = _background.width;
			height = _background.height;
			addChild(_background, false);
			
			ImageSprite mifril_bg = ImageSpriteStack.getImageSprite();
			mifril_bg.setSprite("mifril_count_bg");
			mifril_bg.x = 53;
			mifril_bg.y = 888;
			addChild(mifril_bg, false);
			
			// Centres the 1875-wide background on a 1920-wide layout: x = (1920 - 1875) / 2 =
			// 22.5. All child positions are relative to this origin.
			x = (1920 - width) / 2;
			y = 60;
			
			_title = TextFieldStack.getTextField();
			_title.text = Strings.getString("ВЫБЕРИ КОМАНДУ");
			_title.size = 60;
			_title.x = 810 - _title.width / 2;
			_title.y = 20;
			addChild(_title, false);
	
			_m_count = TextFieldStack.getTextField();
			_m_count.text = GameDataCeeper.you.mifril.ToString();
			_m_count.color = TextField.WHITE;
			_m_count.size = 32;
			_m_count.fontStyle = FontStyle.Bold;
			_m_count.x = 130;
			_m_count.y = 925;
			addChild(_m_count, false);
			
			_go_btn = new HoveringTextButton(string.Empty, "start_btn");
			_go_btn.image.type = Image.Type.Sliced;
			_go_btn.isStatic = true;
			_go_btn.width = 418;
			_go_btn.height = 120;
			_go_btn.label.size = 36;
			_go_btn.setText(Strings.getString("НАЧАТЬ ИГРУ"));			
			_go_btn.x = 1412;
			_go_btn.y = 846;
			_go_btn.onClick += onGoBtn;
			_go_btn.enable = false;
			addChild(_go_btn, false);

			_troopsContainer =  new BaseGUiContainer(string.Empty);
			_troopsContainer.width = _background.width * 0.8f;
			_troopsContainer.height = _background.height * 0.7f;
			_troopsContainer.x = 312;
			_troopsContainer.y = _background.height * 0.15f;
			addChild(_troopsContainer, false);
			// Builds the eight slots now, which needs _go_btn and _troopsContainer above;
			// _start_hint is still null here, hence the null check inside setTroopButtons.
			setTroopButtons();
			
			_actionButton = new CustomButton();
			_actionButton.init("a_btn", string.Empty);
			_actionButton.name = "action_button";
			_actionButton.scale = 1.0f;
			_actionButton.onClick += onActionBtn;
			updateActionBtnPos();
			addChild(_actionButton, false);
			
			_freeStarButton = new CustomButton();
			_freeStarButton.init("freeStarBtn", string.Empty);
			_freeStarButton.name = "free_star_button";
			_freeStarButton.scale = 0.8f;
			updateFreeStarButtonPos();
			_freeStarButton.onClick += onFreeStarBtn;
			addChild(_freeStarButton, false);
			
			leftPanel = new LeftPanel();
			// Centres the panel in the screen margin left of the window; subtracting x converts
			// the screen position into window-local coordinates.
			leftPanel.x = (x - leftPanel.width)/2 - x;
			leftPanel.y = 95 + 47 + 2;
			addChild(leftPanel, false);
					
			downPanel = new DownPanel();
			
			_cross.visible = false;
			_cross.enable = false;
			ImageSprite line = ImageSpriteStack.getImageSprite();
			
			line.setSprite("vert_line");
			line.height = 895;
			line.x = 257;
			line.y = 56;
			addChild(line, false);

			line = ImageSpriteStack.getImageSprite();
			line.setSprite("vert_line");
			line.height = 895;
			line.x = 1354;
			line.y = 56;
			addChild(line, false);

			_start_hint = TextFieldStack.getTextField();
			_start_hint.size = 32;
			_start_hint.uitext.alignment = TextAnchor.UpperCenter;
			_start_hint.text = Strings.getString("Выберите героев");
			
			_start_hint.x = 1628 - _start_hint.width / 2;
			_start_hint.y = 171;
			addChild(_start_hint, false);
		}
		
		/// <summary>
		/// Lazily creates the window on first access.
		/// </summary>
		public static PartyWindow shared
		{
			get 
			{
				if(_instance == null)
				{
					_instance = new PartyWindow();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Places the button 40 units from the screen's left and bottom edges. Subtracting x and y
		/// turns screen coordinates into local ones, and height is multiplied by scale because the
		/// button is drawn at 0.8.
		/// </summary>
		private void updateFreeStarButtonPos()
		{
			float dx = 40f;
			_freeStarButton.x = dx - x;
			if (Mainn._fullscreen)
			{
				_freeStarButton.y = Screen.currentResolution.height - y - _freeStarButton.height * _freeStarButton.scale - 40;
			}
			else
			{
				_freeStarButton.y = GameDataCeeper.default_height - y - _freeStarButton.height * _freeStarButton.scale - 40;			
			}
		}
		
		/// <summary>
		/// Packs visible promos into consecutive slots so a hidden one leaves no gap: with A
		/// visible, B hidden and C visible, C moves to slot 1 at y = 665.
		/// </summary>
		private void updatePromosPos()
		{
			int index = 0;
			for (int i = 0; i < promos.Count; i++)
			{
				if (promos[i].visible )
				{
					updatePromoPos(promos[i], index);
					index++;
				}
			}
		}

		/// <summary>
		/// Slot pos maps to a fixed column at x = 1430 and y = 500 + 165 * pos, so slot 2 gives y =
		/// 830.
		/// </summary>
		private void updatePromoPos(PromoButton promo, int pos)
		{	
			int index = pos;
			promo.x = (1430);
			promo.y = 500 + pos * (165);
		}
		
		/// <summary>
		/// Positions by list index, counting hidden promos as well.
		/// </summary>
		private void updatePromoPos(PromoButton promo)
		{
			updatePromoPos(promo, promos.IndexOf(promo));
		}
				
		/// <summary>
		/// Anchors the button 40 units from the bottom-right corner, using the real resolution in
		/// full screen and a 1920 x default_height layout otherwise. Windowed example with x =
		/// 22.5, width 100 and scale 1: 1920 - 100 - 40 - 22.5 = 1757.5.
		/// </summary>
		private void updateActionBtnPos()
		{
			float dx = 40f;
			if (Mainn._fullscreen)
			{
				_actionButton.x = Screen.currentResolution.width - _actionButton.width * _actionButton.scale - dx - x;
				_actionButton.y = Screen.currentResolution.height - y - _actionButton.height * _actionButton.scale - 40;
			}
			else
			{
				_actionButton.x = 1920 - _actionButton.width * _actionButton.scale - dx - x;
				_actionButton.y = GameDataCeeper.default_height - y - _actionButton.height * _actionButton.scale - 40;
			}
		}
				
		/// <summary>
		/// Reads one decimal digit of buyMask: the mask is divided by 10 range times, and the slot
		/// counts as bought when the result is odd. Below 10 the value is the digit index itself,
		/// 11 to 99 uses the tens digit, and 100 or more uses digit 0. Example: buyMask 1001 gives
		/// true for 0 and 3 and false for 1 and 2.
		/// </summary>
		public bool isBuyed(int troopType)
		{
			bool buyed = false;
			
			int j = 0;
			int range = -1;
			int mask = GameDataCeeper.you.buyMask;
			if ((troopType > 10) && (troopType < 100))
			{
				range = troopType / 10;
			}			
			else if (troopType < 10)
			{
				range = troopType;
			}
			else if (troopType >= 100)
			{
				range = 0;
			}
			for(; j < range; j++)
			{
				mask /= 10;
			}
			
			if (mask % 2 == 1)
			{
				buyed = true;
			}
			else
			{
				buyed = false;
			}
			
			return buyed;
		}
		
		/// <summary>
		/// Returns the type a bought slot shows, from the digit of upMask at position pos. A zero
		/// digit returns pos itself; otherwise the result is pos * 10 + level, except slot 0, which
		/// uses 100 + level. Example: upMask 3020 gives 0, 12, 2 and 33 for pos 0 to 3.
		/// </summary>
		public int getCurUpgrade(int pos)
		{
			int result = 0;
			int j = 0;			
			int mask = GameDataCeeper.you.upMask;
			for(; j < pos; j++)
			{
				mask /= 10;
			}
			int level = mask % 10;
			int baseType = 0;
			if (j > 0)
			{
				baseType = j*10;
			}
			else
			{
				baseType = 100;
			}
			if (level > 0)
			{
				result = (baseType + level);
			}
			else
			{
				result = j;
			}	
			return result;
		}

		
		/// <summary>
		/// Rebuilds all eight slot widgets from the masks, empties the team pick and disables the
		/// start button, so every caller loses the current selection. The old slot indices are
		/// cleared together with the buttons they referred to.
		/// </summary>
		private void setTroopButtons()
		{
			while(_selectedButtons.Count > 0)
			{
				_selectedButtons.RemoveAt(0);
			}	
			if (_start_hint != null)
			{
				_start_hint.visible = true;
			}
			// Prefix for localised JSON keys such as name and buy_hint; Russian uses the bare
			// keys, and any language not listed falls back to English.
			string local = "en_";
			switch(Strings.language)
			{
				case "english":
					local = "en_";
					break;
				case "german":
					local = "de_";
					break;
				case "russian":
					local = string.Empty;
					break;
			}
			_go_btn.enable = false;
			_troopsContainer.removeAllChildren();
			int countBuyed = 0;
			for(int j = 0; j < COUNT_OF_TROOPS; j++)
			{
				BaseGUiContainer container = new BaseGUiContainer(string.Empty);
				container.name = ("troop_cont" + j);
				// Base data for slot j; its type stands as the slot's type unless the slot is
				// bought and an upgrade replaces it below.
				Json.JsonObject data = GameDataCeeper.getTroop(j);
				int type = (int)(data["type"]);
				_pre_troops[j] = type;
									
				TroopButton cap = new TroopButton(type);
				cap.x = 0;
				cap.y = 0;
				cap.onClick += onTroopBtn;
				cap.hint = new BuyHint((string)(data[local + "buy_hint"]));
				_troop_btns[j] = cap;
				container.addChild(cap, false);
				
				TextField name = TextFieldStack.getTextField();
				name.width = 1;
				name.font = TextField.defaultFont;
				name.color = TextField.WHITE;
				name.size = 32;
				name.text = (string)(data[local + "name"]);
				name.x = 0;
				name.y = cap.y + cap.height + 6;
				container.addChild(name, false);
				_names[j] = name;
				
				BuyButton buyBtn = new BuyButton();
				buyBtn.x = 0;
				buyBtn.y = cap.y + 280;
				buyBtn.onClick += onBuyBtn;				
				_buy_btns[j] = buyBtn;
				container.addChild(buyBtn, false);
				
				// The slot index, not the troop type, is passed, so digit j of buyMask decides
				// ownership.
				bool buyed = isBuyed(j);
				
				if (buyed)
				{			
					++countBuyed;				
					cap.enable = true;
					
					// Switches the portrait, name, hint and _pre_troops entry to the data of the
					// slot's current upgrade.
					int newType = getCurUpgrade(j);
					
					cap.setSprite(newType);					
					data = GameDataCeeper.getTroop(newType);
					type = (int)(data["type"]);
					_pre_troops[j] = type;
					name.text = (string)(data[local + "name"]);
								
					cap.hint = new BuyHint((string)(data[local + "buy_hint"]));
					
					// A troop whose upgrade_to is -1 or less is fully upgraded, so its buy button
					// is shown as already bought with no price.
					bool last = ((int)(data["upgrade_to"]) > -1) ? (false) : (true);
						 
					if (last)
					{
						buyBtn.onOver -= onUpBtnOver;
						buyBtn.onOut -= onUpBtnOut;
						buyBtn.setData(string.Empty, 0, true, "buy_btn");
						buyBtn.is_buyed = true;
						_pre_troops[j] = type;
					}
					else
					{
						int next = (int)(data["upgrade_to"]);
						if (next >= 0)
						{						
							buyBtn.setData(Strings.getString("Улучшить "), (int)(data["up_cost"]), true, "buy_btn");
							buyBtn.enable = true;
							buyBtn.buyhint = new BuyHint((string)(data[local + "up_hint"]));
						}
						else
						{
							buyBtn.setData(string.Empty, 0, true, "buy_btn");
							buyBtn.is_buyed = true;
						}
					}
				}
				else
				{					
					// Unbought slots show a disabled portrait and a dimmed name; hovering the buy
					// button previews them through onBuyBtnOver and onBuyBtnOut.
					cap.enable = false;
					name.color = new Color(TextField.LESS_WHITE.r, TextField.LESS_WHITE.g, TextField.LESS_WHITE.b, 0.45f);
					buyBtn.setData(Strings.getString("Купить  "), (int)(data["cost"]), true, "buy_btn");
					buyBtn.onOver -= onUpBtnOver;
					buyBtn.onOut -= onUpBtnOut;
					buyBtn.onOver += onBuyBtnOver;
					buyBtn.onOut += onBuyBtnOut;
					buyBtn.buyhint = new BuyHint((string)(data[local + "buy_hint"]));
					buyBtn.enable = true;
				}
				
				// Buy and upgrade buttons alike are disabled when their price exceeds the current
				// mifril.
				if (buyBtn.cost > GameDataCeeper.you.mifril)
				{
					buyBtn.enable = false;
				}
				
				// The last digit of the current type is its upgrade level, and base types below 10
				// count as level 0. Levels 4 and up stay locked until openDifficult reaches 1;
				// levels 8 and up stay locked until it reaches 2.
				int level = (type < 10) ? (0) : (type % 10);

				if (level >= 4 && GameDataCeeper.openDifficult < 1)
				{
					buyBtn.is_locked = true;
				}
				if (level >= 8 && GameDataCeeper.openDifficult < 2)
				{
					buyBtn.is_locked = true;
				}
				
				container.width = buyBtn.width;
				container.height = buyBtn.y + buyBtn.height;
				cap.x = (buyBtn.width - cap.width) / 2;
				name.x = (buyBtn.width - name.width) / 2 + 10;
				
				// Two rows of four, 260 apart with 430 between rows: slot 5 lands at x = 260, y =
				// 430.
				container.x = 260 * (j % 4); 
				container.y = (j < 4) ? (0) : (430);				
				_troopsContainer.addChild(container, false);
			}
			
			// Fires on any rebuild in which all eight slots are bought.
			if (countBuyed == COUNT_OF_TROOPS)
			{
				SteamAchievements.shared.setAchievement(Achievement.Types.ACH_OPEN_ALL_HEROES);
			}
		}
		
		/// <summary>
		/// Repositions the labels after the text changes, because their widths depend on the
		/// translated string.
		/// </summary>
		public void updateLanguage()
		{
			_title.text = Strings.getString("ВЫБЕРИ КОМАНДУ");
			_title.x = 810 - _title.width / 2;
			_title.y = 48;
			_start_hint.text = Strings.getString("Выберите героев");
			
			_start_hint.x = 1628 - _start_hint.width / 2;
			_go_btn.setText(Strings.getString("НАЧАТЬ ИГРУ"));			
			_go_btn.x = 1620 - _go_btn.width / 2;
			PromoManager.shared.refreshPromos();
			PromoManager.shared.updateStartedPromos();
		}
		
		/// <summary>
		/// Previews the next upgrade of the hovered slot on its portrait, starting from the slot's
		/// current type in _pre_troops.
		/// </summary>
		private void onUpBtnOver(object sender)
		{
			BuyButton button = sender as BuyButton;
			int index = -1;
			for(int j = 0; j < _buy_btns.Length; j++)
			{
				if (_buy_btns[j].Equals(button))
				{
					index = j;
				}
			}
			int type = _pre_troops[index];
			Json.JsonObject data = GameDataCeeper.getTroop(type);
			
			int nextType = (int)(data["upgrade_to"]);
			Json.JsonObject next = GameDataCeeper.getTroop(nextType);
			
			_troop_btns[index].setSprite((int)(next["type"]));
		}
		
		/// <summary>
		/// Restores the portrait to the slot's current type; a disabled portrait is switched on and
		/// off again so that it ends in the disabled state.
		/// </summary>
		private void onUpBtnOut(object sender)
		{
			BuyButton button = sender as BuyButton;
			int index = -1;
			for(int j = 0; j < _buy_btns.Length; j++)
			{
				if (_buy_btns[j].Equals(button))
				{
					index = j;
				}
			}
			int type = _pre_troops[index];
			Json.JsonObject data = GameDataCeeper.getTroop(type);
			_troop_btns[index].setSprite((int)(data["type"]));
			
			if (!_troop_btns[index].enable)
			{
				_troop_btns[index].enable = true;
				_troop_btns[index].enable = false;
			}
		}
		
		/// <summary>
		/// Hover preview for an unbought slot: lights up its portrait and name until onBuyBtnOut
		/// dims them back.
		/// </summary>
		private void onBuyBtnOver(object sender)
		{
			BuyButton button = sender as BuyButton;
			int index = -1;
			for(int j = 0; j < _buy_btns.Length; j++)
			{
				if (_buy_btns[j].Equals(button))
				{
					index = j;
				}
			}	
			_troop_btns[index].enable = true;
			_names[index].color = TextField.WHITE;
		}
		
		private void onBuyBtnOut(object sender)
		{
			BuyButton button = sender as BuyButton;
			int index = -1;
			for(int j = 0; j < _buy_btns.Length; j++)
			{
				if (_buy_btns[j].Equals(button))
				{
					index = j;
				}
			}
			_troop_btns[index].enable = false;
			_names[index].color = new Color(TextField.LESS_WHITE.r, TextField.LESS_WHITE.g, TextField.LESS_WHITE.b, 0.45f);
		}
		
		/// <summary>
		/// Closes the window, then sends data through Mainn.net.
		/// </summary>
		private void onCloseBtn(object sender)
		{
			close();
			Mainn.net.send_json();
		}
		
		/// <summary>
		/// True until the first close, which plays the heroes battle track; later closes pass an
		/// empty track name.
		/// </summary>
		private bool _first_close;
		private BuyButton _selected_buy_btn;
		private TextField _start_hint;
		
		/// <summary>
		/// Portrait whose hint is currently shown.
		/// </summary>
		private TroopButton _last_select_btn;
		
		/// <summary>
		/// Undoes what open and onOpen set up: hides the top panel and any hints, closes DownPanel,
		/// clears the fog, chooses the battle music and puts DeadCount back on the GUI root that
		/// open removed it from.
		/// </summary>
		public override void onClose()
		{
			TopPanel.shared.visible = false;
			if (_last_select_btn != null)
			{
				_last_select_btn.deselect();
				_last_select_btn.hint.hide();
			}
			if (_selected_buy_btn != null)
			{
				_selected_buy_btn.deselect();
				if (_selected_buy_btn.hint != null)
				{
					_selected_buy_btn.hint.hide();
				}
			}
			_selected_buy_btn = null;
			DownPanel.shared.close();
			Mainn.shared.setFog(0f);
			DownPanel.shared.close();
			if (_first_close)
			{
				MusicManager.playBattleMusic("drum_heroes128");
				_first_close = false;
			}
			else
			{
				MusicManager.playBattleMusic(string.Empty);
			}
			
			GUIManager.root.addChild(DeadCount.shared, false);
			WindowTutorial.shared.windowClose((int)BaseWindow.Types.PARTY);
		}
		
		/// <summary>
		/// Refreshes the left panel, the mifril count, the slot widgets and the action buttons;
		/// rebuilding the slots also clears the current team pick.
		/// </summary>
		public void updateState()
		{
			leftPanel.updateState();
			_m_count.text = GameDataCeeper.you.mifril.ToString();
			setTroopButtons();
			
			updateActions();
		}
		
		public void onFirstOpen()
		{
			Loger.shared.addString("GAME: <<<<<<<<<<<<<<<<<<<<<<<partyWindow first opened>>>>>>>>>>>>>>>>>>>>>>>");
			QuestManager.shared.onFirstOpen();
			SkillShop.shared.onFirstOpen();
		}
		
		/// <summary>
		/// Closes a posting window left open, runs onFirstOpen once, and switches to castle music.
		/// It then hides quest info and the battle bag, rebuilds the screen and lays out the left
		/// panel for the current screen mode.
		/// </summary>
		public override void open()
		{
			base.open();
			if (PostingWindow.shared.opened)
			{
				PostingWindow.shared.close();
			}
			if (_notOpened)
			{
				_notOpened = false;
				onFirstOpen();
			}
			GUIManager.root.removeChild(DeadCount.shared);
			MusicManager.unpause();
			MusicManager.playCastleMusic ("1st_05");
			if (QuestInfo.shared.visible)
			{
				QuestInfo.shared.hide();
			}
			BattleBag.shared.hide();
			updateState();
			Mainn.shared.setFog(0f);
			
			if (UnityEngine.Screen.fullScreen)
			{
				this.onFullScreen();
			}
			else
			{
				this.onNormalScreen();
			}
		}
		
		
		protected override void onOpen()
		{
			if(MusicManager.isOn)
			{
				MusicManager.volume = 1f;
			}			
			Mainn.removeSave();
			Battle.shared.hideUnitSelection();
			TopPanel.shared.visible = true;
			WindowTutorial.shared.windowOpen((int)BaseWindow.Types.PARTY);
			Loger.shared.addString("GAME: <<<<<<<<<<<<<<<<<<<<<<<partyWindow now opened>>>>>>>>>>>>>>>>>>>>>>>");
		}
		
		/// <summary>
		/// Both branches leave the action and free-star buttons hidden and disabled; the
		/// non-English branch still calls ActionManager.shared.showBonusBtn.
		/// </summary>
		private void updateActions()
		{
			if (Strings.language.Equals("english"))
			{ 
				_actionButton.visible = false;
				_actionButton.enable = false;
				_freeStarButton.visible = false;
				_freeStarButton.enable = false;
			}
			else
			{
				bool hasAction = ActionManager.shared.showBonusBtn();
				_actionButton.visible = false;
				_actionButton.enable = false;
				_freeStarButton.visible = false;
				_freeStarButton.enable = false;
			}
		}
		
		/// <summary>
		/// Acts only while the button is enabled, which onTroopBtn allows only with exactly four
		/// picks. Picks map to types in pick order: if slots 5, 0, 2 and 7 were chosen, _troops
		/// gets _pre_troops[5], [0], [2] and [7]. Without an opened difficulty the inventory opens
		/// directly; otherwise a DifficultWindow comes first.
		/// </summary>
		private void onGoBtn(object sender)
		{
			TopPanel.shared.visible = false;
			if (_go_btn.enable)
			{
				for(int j = 0; j < 4; j++)
				{
					int t = _selectedButtons[j];
					_troops[j] = _pre_troops[t];
				}
				InventoryWindow.shared.troops = _troops;
				if (GameDataCeeper.openDifficult < 1)
				{					
					InventoryWindow.shared.open(false);
				}
				else
				{
					DifficultWindow win = new DifficultWindow();
					win.open();
				}
				DownPanel.shared.close();
				
				Mainn.net.send_json();
			}
		}
		
		/// <summary>
		/// Returns buyMask plus 10^range, which sets the digit isBuyed reads. For types below 10
		/// the digit index is the type itself, and for 11 to 99 it is the tens digit. Example: type
		/// 3 adds 1000, so buyMask 1 becomes 1001.
		/// </summary>
		private int buy(int type)
		{
			int result = 0;
			int range = -1;
			if ((type > 10) && (type < 100))
			{
				range = type / 10;
			}
			else if (type < 10)
			{
				range = type;
			}
			else if (type > 100)
			{
				range = 0;
			}
			int k = 1;
			for(; range > 0; range--)
			{
				k *= 10;
			}
			result = GameDataCeeper.you.buyMask + k;
			return result;
		}
		
		/// <summary>
		/// Returns upMask with one added to the digit getCurUpgrade reads for the type's slot,
		/// raising its level by one. Example: type 12 adds 10, so slot 1 then shows 13. Base type 3
		/// adds 1000, giving 31, and type 101 adds 1, giving 102.
		/// </summary>
		private int upgrade(int type)
		{
			int result = 0;
			int range = -1;
			int level = -1;
			if ((type > 10) && (type < 100))
			{
				range = type / 10;
				level = type % 10;
			}			
			else if (type < 10)
			{
				range = type;
				level = 1;
			}
			else if (type > 100)
			{
				range = 0;
				level = type % 10;
			}
			
			int k = 1;
			for(; range > 0; range--)
			{
				k *= 10;
			}
			result = GameDataCeeper.you.upMask + k;
			
			return result;
		}

		/// <summary>
		/// Buying takes two clicks: the first click on a buy button selects it and returns. The
		/// second click, on a half-selected button, deselects it and then buys or upgrades if
		/// mifril covers the cost and the button is enabled. The slot's buyMask digit decides
		/// between upgrade and purchase.
		/// </summary>
		private void onBuyBtn(object sender)
		{
			BuyButton buyBtn = sender as BuyButton;
			if (_selected_buy_btn != null && buyBtn != _selected_buy_btn)
			{
				_selected_buy_btn.deselect();
			}
			if (_last_select_btn != null && _last_select_btn.hint.showed)
			{
				_last_select_btn.hint.hide();
			}
			_selected_buy_btn = buyBtn;
			_start_hint.visible = false;
			if (!buyBtn.half_select)
			{
				buyBtn.select();
				return;
			}
			else
			{
				buyBtn.deselect();
				if (_selectedButtons.Count == 0)
				{
					_start_hint.visible = true;
				}
				// Brings back the hint of the most recently picked portrait, which this click hid
				// above.
				if (_selectedButtons.Count > 0)
				{
					int n = _selectedButtons[_selectedButtons.Count - 1];
					TroopButton t = _troop_btns[n];
					
					t.hint.show();
					_last_select_btn = t;
				}
			}
			if (buyBtn.cost <= GameDataCeeper.you.mifril && buyBtn.enable)
			{
				int index = -1;
				for(int j = 0; j < _buy_btns.Length; j++)
				{
					if (_buy_btns[j].Equals(buyBtn))
					{
						index = j;
					}
				}
				if (index != -1)
				{
					bool buyed = isBuyed(index);
					if (buyed)
					{		
						int type = _pre_troops[index];
						// Raises the slot's level digit from its current type, deducts the cost
						// and sends the player through Mainn.net before the slots are rebuilt.
						GameDataCeeper.you.upMask = upgrade(_pre_troops[index]);
						GameDataCeeper.you.mifril -= buyBtn.cost;
						Mainn.net.send_player(GameDataCeeper.you);
						setTroopButtons();
						// Runs after setTroopButtons, so it reads the rebuilt portrait; type 3
						// opens no posting window.
						if (_troop_btns[index].type != 3)
						{
							PostingWindow.shared.setRankPic(_troop_btns[index].type.ToString());
							PostingWindow.shared.open();
						}
						int unitType = _troop_btns[index].type;
						QuestManager.shared.eventOccured(Quest.Types.unit, unitType);
					}
					else
					{
						GameDataCeeper.you.buyMask = buy(_pre_troops[index]);
						GameDataCeeper.you.mifril -= buyBtn.cost;
						Mainn.net.send_player(GameDataCeeper.you);
						if (_troop_btns[index].type != 3)
						{
							PostingWindow.shared.setHeroPic(_troop_btns[index].type.ToString());
							PostingWindow.shared.open();
						}
						int unitType = _troop_btns[index].type;
						QuestManager.shared.eventOccured(Quest.Types.unit, unitType);
					}
					
					_troop_btns[index].enable = true;
					MusicManager.minimizeVolumeOnTime(0.05f, 1200);
					SoundManager.playSound("buy_gold");
					SoundManager.playJingle("jingle_buy_hero");
					// Rebuilds the slots again with the new balance, which clears the team pick.
					updateState();
				}
			}
		}
		
		/// <summary>
		/// Toggles a portrait in or out of the team and keeps the pick at most four while the start
		/// button is available.
		/// </summary>
		private void onTroopBtn(object sender)
		{
			if (_selected_buy_btn != null)
			{
				_selected_buy_btn.deselect();
			}
			TroopButton button = sender as TroopButton;
			
			if (_last_select_btn == button)
			{
				
			}
			else if (_last_select_btn != null)
			{
				_last_select_btn.hint.hide();
			}
			_last_select_btn = button;
			int index = -1;
			button.hint.show();
			for(int j = 0; j < _troop_btns.Length; j++)
			{
				TroopButton t = _troop_btns[j];
				if (t.Equals(button))
				{
					index = j;
				}
			}
			if (button.isOn)
			{
				button.deselect();
				// Removes by value, meaning the slot index rather than a list position.
				_selectedButtons.Remove(index);
				if (_selectedButtons.Count == 0)
				{
					_start_hint.visible = true;
				}
				if (_selectedButtons.Count > 0)
				{					
					int n = _selectedButtons[_selectedButtons.Count - 1];
					TroopButton t = _troop_btns[n];
					
					t.hint.show();
					_last_select_btn = t;
				}
				
			}
			else
			{
				if (_last_select_btn != null && _last_select_btn != button)
				{
					_last_select_btn.hint.hide();
				}
				button.select();
				_last_select_btn = button;
				SoundManager.playSound("select_unit");
				_selectedButtons.Add(index);
				_start_hint.visible = false;
			}
			// Below four picks, every bought and unpicked portrait is clickable and the start
			// button is off. At exactly four, and only once quest 49 is complete, the start button
			// turns on and the unpicked portraits are disabled.
			if (_selectedButtons.Count < 4)
			{
				_go_btn.enable = false;
				for(int j = 0; j < COUNT_OF_TROOPS; j++)
				{
					if (!_troop_btns[j].isOn && isBuyed(j))
					{
						_troop_btns[j].enable = true;
					}
				}
			}
			else if (_selectedButtons.Count == 4 && QuestManager.shared.questIsComplete(49))
			{
				_go_btn.enable = true;
				for(int j = 0; j < COUNT_OF_TROOPS; j++)
				{
					if (!_troop_btns[j].isOn)
					{
						_troop_btns[j].enable = false;
					}
				}
			}
		}
		
		private void onActionBtn(object sender)
		{
			ActionWindow.shared.setDay(ActionManager.shared.bonusDay);
			ActionWindow.shared.open(true);
		}
		
		private void onFreeStarBtn(object sender)
		{
			FreeStarsWindow.shared.open();
		}
		
		/// <summary>
		/// Swaps the free button's sprite between the star and mifril variants.
		/// </summary>
		public void setFreeButtonType(bool isStar)
		{
			if (isStar)
			{
				_freeStarButton.init("freeStarBtn", string.Empty);
			}
			else
			{
				_freeStarButton.init("freeMifrilBtn", string.Empty);
			}
		}
		
		/// <summary>
		/// Creates a promo button, starts its timer and places it by its index in promos.
		/// </summary>
		public void addPromo(string button_bg, string button_ic, int id)
		{
			PromoButton promoBtn = new PromoButton(id);
			promoBtn.init(button_bg, button_ic);
			promoBtn.onClick += onPromoBtn;
			promoBtn.startTimer();
			promos.Add(promoBtn);
			
			updatePromoPos(promoBtn);	
			addChild(promoBtn, false);
		}
		
		private void onPromoBtn(object sender)
		{
			PromoButton btn = sender as PromoButton;
			PromoWindow.shared.init(btn.promoId);
			PromoWindow.shared.open();
		}
		
		/// <summary>
		/// Walks from the end so the remaining indices stay valid if an entry is removed during the
		/// loop.
		/// </summary>
		public void updatePromos()
		{
			if (promos.Count > 0)
			{
				for(int j = promos.Count - 1; j > -1; j--)
				{
					PromoButton promo = promos[j];
					promo.updateTimer();
				}
			}
		}
		
		/// <summary>
		/// Removes and destroys every promo with this id, repacks the rest, reports the finish to
		/// PromoManager and closes PromoWindow if it is open.
		/// </summary>
		public void deletePromo(int id)
		{
			for(int j = promos.Count - 1; j > -1; j--)
			{
				if (promos[j].promoId == id)
				{
					promos[j].visible = false;
					removeChild(promos[j]);
					promos[j].destroy();
					promos.RemoveAt(j);
				}
			}
			updatePromosPos();
			PromoManager.shared.finishPromo(id);
			if (PromoWindow.shared.opened)
			{
				PromoWindow.shared.close();
			}
		}
		
		/// <summary>
		/// Only toggles visibility; positions are not repacked here.
		/// </summary>
		public void showPromoBtn(int id)
		{
			for(int j = promos.Count - 1; j > -1; j--)
			{
				if (promos[j].promoId == id)
				{
					promos[j].visible = true;
				}
			}
		}
		
		public void hidePromoBtn(int id)
		{
			for(int j = promos.Count - 1; j > -1; j--)
			{
				if (promos[j].promoId == id)
				{
					promos[j].visible = false;
				}
			}
			updatePromosPos();
		}
		
		/// <summary>
		/// The id comparison matches every entry, so all promos are removed from the window and
		/// destroyed.
		/// </summary>
		public void clearPromos()
		{
			for(int j = promos.Count - 1; j > -1; j--)
			{
				if (promos[j].promoId == promos[j].promoId)
				{
					promos[j].visible = false;
					removeChild(promos[j]);
					promos[j].destroy();
					promos.RemoveAt(j);
				}
			}
			promos.Clear();
		}
		
		/// <summary>
		/// TopPanel is shown while this window is on top; onHide hides it again when the window is
		/// covered.
		/// </summary>
		protected override void onTop()
		{
			TopPanel.shared.visible = true;
		}
		
		protected override void onHide()
		{
			TopPanel.shared.visible = false;
		}
		
		/// <summary>
		/// Places the left panel 66 units from the screen's left edge and 55 below the window top;
		/// -x converts the screen position into local coordinates.
		/// </summary>
		public void onNormalScreen()
		{
			leftPanel.x = -x + 66;
			leftPanel.y = 55;
		}
		
		public void onFullScreen()
		{
		}
	}
}

/*
 * The left-hand menu: a column of image buttons that open the quest, inventory, skills and shop
 * windows or request ratings, with each action also closing DownPanel. A quest indicator on the
 * quest button shows a new-quest or completed icon and pulses through updateIndicator. show calls
 * updateState first, so buttons are enabled by GameDataCeeper.session before the panel is attached
 * to the root.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class LeftPanel : BaseGUiContainer
	{
		
		public ImageButton _questsBtn;
		public ImageButton _skillsBtn;
		public ImageButton _shopBtn;
		public ImageButton _pvpBtn;
		public ImageButton _ratingBtn;
		public ImageButton _inventoryBtn;
		
		private ImageSprite _info;
		
		private bool _new;
		private bool _complete;

		private const int SEC = 1000;
		private Color _infoColor;
		/// <summary>
		/// Countdown in the indicator's two-second pulse cycle, starting at its peak of 2000.
		/// </summary>
		private int _time = 2000;

		public LeftPanel () : base(string.Empty)
		{
			int GAP = 6;
			int ship_index = 0;
			int y_gap = 0;
			// Buttons are stacked 205 apart: quests 0, inventory 205, skills 410, shop 615, rating
			// 820, pvp 1025.
			_questsBtn = new ImageButton("lmenu_btn", "quest_btn");
			_questsBtn.isStatic = true;
			_questsBtn.width = 165;
			_questsBtn.height = 165;
			
			_questsBtn.y = y_gap;
			_questsBtn.onClick += new BaseGUiContainer.MethodContainer(onQuestBtn);
			addChild(_questsBtn);
			
			ship_index++;
			y_gap += 205;
			
			_inventoryBtn = new ImageButton("lmenu_btn", "inventory_btn");
			_inventoryBtn.isStatic = true;
			_inventoryBtn.width = 165;
			_inventoryBtn.height = 165;
			_inventoryBtn.y = y_gap;
			_inventoryBtn.onClick += new BaseGUiContainer.MethodContainer(onInventoryBtn);
			// Inventory starts disabled and is switched on only by updateState once the session
			// count reaches 3.
			_inventoryBtn.enable = false;
			addChild(_inventoryBtn);
			
			ship_index++;
			y_gap += 205;
			
			_skillsBtn = new ImageButton("lmenu_btn", "skill_btn");
			_skillsBtn.isStatic = true;
			_skillsBtn.width = 165;
			_skillsBtn.height = 165;
			_skillsBtn.y = y_gap;
			_skillsBtn.onClick += new BaseGUiContainer.MethodContainer(onSkillBtn);
			addChild(_skillsBtn);
			
			ship_index++;
			y_gap += 205;

			_shopBtn = new ImageButton("lmenu_btn", "shop_btn");
			_shopBtn.isStatic = true;
			_shopBtn.width = 165;
			_shopBtn.height = 165;
			_shopBtn.y = y_gap;
			_shopBtn.onClick += new BaseGUiContainer.MethodContainer(onShopBtn);
			addChild(_shopBtn);
			
			ship_index++;
			y_gap += 205;

			_ratingBtn = new ImageButton("lmenu_btn", "rating_btn");
			_ratingBtn.isStatic = true;
			_ratingBtn.width = 165;
			_ratingBtn.height = 165;
			_ratingBtn.y = y_gap;
			_ratingBtn.onClick += new BaseGUiContainer.MethodContainer(onRatingBtn);
			
			y_gap += 205;
			
			_pvpBtn = new ImageButton("lmenu_btn", "pvp_btn");
			_pvpBtn.isStatic = true;
			_pvpBtn.width = 165;
			_pvpBtn.height = 165;
			_pvpBtn.y = y_gap;
			_pvpBtn.onClick += new BaseGUiContainer.MethodContainer(onPvpBtn);
			_pvpBtn.enable = false;

			y_gap += 205;


			_info = ImageSpriteStack.getImageSprite("quest_c");
			_info.scale = 2;
			// The indicator is aligned to the quest button's top-right corner, using its width
			// times scale 2 as the drawn width.
			_info.x = _questsBtn.x + _questsBtn.width - _info.width * _info.scale;
			_info.y = _questsBtn.y;
			addChild(_info);
			
			// Assigning false to both flags hides the indicator and skips the tutorial calls,
			// which run only on true.
			qnew = false;
			qcomplete = false;
			// Baseline colour that updateIndicator copies, changing only its alpha.
			_infoColor = new Color(_info.image.color.r, _info.image.color.g, _info.image.color.b, _info.image.color.a);
		}
		
		public bool qnew
		{
			get {
				return _new;
			}
			set {
				_new = value;
				if(_new) {
					// A completed state takes priority, so a new quest does not replace the
					// "skill_get" icon.
					if(!_complete) {
						_info.setSprite("quest_n");
					}
					// Alpha is reset to 1 so the pulse restarts from full opacity.
					_infoColor = new Color(_info.image.color.r, _info.image.color.g, _info.image.color.b, 1);
					WindowTutorial.shared.newQuest(0);
				}
				// Visibility follows the last flag assigned, so setting qnew to false hides the
				// indicator even when qcomplete is true.
				_info.visible = value;
			}
		}
		
		public bool qcomplete
		{
			get {
				return _complete;
			}
			set {
				_complete = value;
				if(_complete) {
					_info.setSprite("skill_get");
					_infoColor = new Color(_info.image.color.r, _info.image.color.g, _info.image.color.b, 1);
					WindowTutorial.shared.completeQuest(0);
				}
				_info.visible = value;
			}
		}
		
		public void updateState()
		{
			// Unlocks are staged by session: skills from session 2, and shop, inventory and rating
			// from session 3. Below 3, inventory is not disabled here.
			if(GameDataCeeper.session < 2) {
				_skillsBtn.enable = false;
			} else {
				_skillsBtn.enable = true;
				WindowTutorial.shared.skillsEnabled(0);
			}
			
			if(GameDataCeeper.session < 3) {
				_shopBtn.enable = false;
				_pvpBtn.enable = false;
				_ratingBtn.enable = false;
			} else {
				_shopBtn.enable = true;
				_inventoryBtn.enable = true;
				_ratingBtn.enable = true;
				// The tutorial hooks are called on every updateState while the condition holds,
				// not only the first time.
				WindowTutorial.shared.shopEnabled(0);
			}
		}
		
		public void show()
		{
			updateState();
			// Refreshing state before attaching means a reopened panel reflects the current
			// session count.
			GUIManager.root.addChild(this);
		}
		
		public void hide()
		{
			GUIManager.root.removeChild(this);
		}
		
		private void onShopBtn(object sender)
		{
			ShopWindow.shared.open();
			DownPanel.shared.close();
		
		}
				
		private void onSkillBtn(object sender)
		{
			SkillWindow.shared.open();
			DownPanel.shared.close();
			
		}
		
		private void onQuestBtn(object sender)
		{		
			QuestWindow.shared.open(false);
			DownPanel.shared.close();
			
		}
		
		private void onInventoryBtn(object sender)
		{
			InventoryWindow.shared.open(true);
			DownPanel.shared.close();
			
		}
				
		private void onRatingBtn(object sender)
		{
			// The rating button only sends a friends or global rating request, chosen by
			// RaitingWindow.raiting_friends; no window is opened here.
			if(RaitingWindow.raiting_friends) {
				Mainn.net.get_raitingForFriends();
			} else { 
				Mainn.net.get_raiting();
			}
			
			DownPanel.shared.close();
		}
			
		private void onPvpBtn(object sender)
		{
			
		}
		
		/// <summary>
		/// Pulse over a 2000 cycle: from 2000 down to 1000, alpha = (_time - 1000)/1000 fades 1→0;
		/// from 1000 down to 0, alpha = (1000 - _time)/1000 rises 0→1. For example, 1500 gives 0.5
		/// and 250 gives 0.75. On reaching 0 the cycle refills by 2000 at full alpha. The countdown
		/// stands still while the indicator is hidden.
		/// </summary>
		public void updateIndicator(int delta)
		{
			if(_info.visible) {
				_time -= delta;
				if(_time <= 0) {
					_time += SEC * 2;
					float kalpha = 1;
					_info.image.color = new Color(_infoColor.r, _infoColor.g, _infoColor.b, kalpha);
			    } else if(_time <= SEC) { 
					float kalpha =  (SEC - (float)_time) / SEC;
			    	_info.image.color = new Color(_infoColor.r, _infoColor.g, _infoColor.b, kalpha);
				} else if(_time > SEC) {
					float kalpha =  ((float)_time - SEC) / SEC;
			    	_info.image.color = new Color(_infoColor.r, _infoColor.g, _infoColor.b, kalpha);
				}
			}
		}

	}
}

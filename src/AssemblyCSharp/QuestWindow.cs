/*
 * Shows the player's active quests as paged columns of buttons on the left, and the selected
 * quest's description, session progress and rewards on the right. open rebuilds the buttons from
 * QuestManager.shared.activeQuests through updateState and setBtns, then selects the first quest
 * through onQBtn, which fills the detail pane and calls setReward. The arrow handlers swap which
 * page container is attached, using _curList as the index into _qBtnsConts. Claiming a reward
 * hands the quest to QuestManager, refreshes the completion markers on the party panel and quest
 * info, and rebuilds the list; closing sends the player data over the network.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
	public class QuestWindow:  BaseWindow
	{
		/// <summary>
		/// Backing field for the lazily created instance returned by shared.
		/// </summary>
		private static QuestWindow _instance;
		private BaseGUiContainer    _btnsCont;
		private BaseGUiContainer  _rewardCont;

		/// <summary>
		/// Every quest button across all pages, in activeQuests order; onQBtn deselects all of them
		/// so only one stays selected.
		/// </summary>
		private List< QuestButton > _qBtns;
		private CheckableTextButton _rewardBtn;

		private TextField _description;
		private TextField _sessions;

		private Quest     _selectedQuest;
		/// <summary>
		/// When true, claiming a reward skips the tutorial steps in onRewardBtn.
		/// </summary>
		private bool      _inBattle = false;

		/// <summary>
		/// One container per page of up to four quest buttons; only the one at _curList is attached
		/// at a time.
		/// </summary>
		private List<BaseGUiContainer> _qBtnsConts;
		private CustomButton _lbtn;
		private CustomButton _rbtn;
		private HoveringTextButton _back;
		
		private TextField _title;
		private TextField _descriptionTitle;
		private TextField _rewardTitle;

		/// <summary>
		/// Index of the page currently shown, kept between 0 and _qBtnsConts.Count - 1 by the arrow
		/// handlers.
		/// </summary>
		private int          _curList;
		
		/// <summary>
		/// Set by onOpen when it hid the stat bar, so onClose restores the bar only in that case.
		/// </summary>
		public bool opened_stats_bar = false;

		private QuestWindow()
		{
			_background = ImageSpriteStack.getImageSprite ("quest_bg");
			_background.width = 1650;
			_background.height = 1025;
			_background.x = 0;
			_background.y = 0;
			addChild (_background);

			width = _background.width;
			height = _background.height;

			name = "questWindow";
			
			_qBtnsConts = new List<BaseGUiContainer>();

			_title = TextFieldStack.getTextField();
			_title.text = Strings.getString("КВЕСТЫ");
			_title.size = 60;
			
			// Centres the title on x = 395 using its width after the text is set; updateLanguage
			// repeats this after a language change.
			_title.x = 395  - _title.width/2;
			_title.y = 47;
			addChild(_title);

			_descriptionTitle = TextFieldStack.getTextField();
			_descriptionTitle.text = Strings.getString("ОПИСАНИЕ");
			_descriptionTitle.size = 60;
			
			_descriptionTitle.x = 1210  - _descriptionTitle.width/2;
			_descriptionTitle.y = 47;
			addChild(_descriptionTitle);

			_rewardTitle = TextFieldStack.getTextField();
			_rewardTitle.text = Strings.getString("НАГРАДА");
			_rewardTitle.size = 61;
			_rewardTitle.x = 1210 - _rewardTitle.width / 2;
			_rewardTitle.y = 510;
			addChild(_rewardTitle);

			_back = new HoveringTextButton(string.Empty,"start_btn");
			_back.label.size = 36;
			_back.staticsize = true;
			_back.stretched = true;
			_back.height = 100;
			_back.setText (Strings.getString("НАЗАД"));
			_back.x = 400 - _back.width / 2;
			_back.y = 860;
			_back.onClick+=onBackBtn;
			addChild(_back);
			
			_lbtn = new CustomButton();
			_lbtn.init ("arr_l", string.Empty);
			_lbtn.setToSize (64);
			// The list starts on its first page, so there is nothing to the left.
			_lbtn.enable = false;
			_lbtn.onClick+=onLQListBtn;
			addChild(_lbtn);
			_rbtn = new CustomButton();
			_rbtn.init ("arr_r", string.Empty);
			_rbtn.setToSize (64);
			_rbtn.onClick+=onRQListBtn;
			addChild(_rbtn);
			
			_lbtn.x = 85;
			_lbtn.y = _title.y + ( _title.height - _lbtn.height) / 2;
			_rbtn.x = 660;
			_rbtn.y = _title.y + ( _title.height - _rbtn.height) / 2;
			
			
			
			_qBtns = new List< QuestButton >();
			_qBtnsConts = new List<BaseGUiContainer>();
			_btnsCont = new BaseGUiContainer(string.Empty);
			_btnsCont.width = 371;
			_btnsCont.height = 341;
			_btnsCont.x = 0;
			_qBtnsConts.Add(_btnsCont);

			// setBtns toggles _lbtn and _rbtn, so both arrows must exist before this call; it also
			// discards the container made just above and builds fresh ones.
			setBtns ();

			addChild(_qBtnsConts[0]);
			_curList = 0;
			
			_rewardBtn = new CheckableTextButton(string.Empty,"start_btn");
			_rewardBtn.label.size = 36;
			_rewardBtn.staticsize = true;
			_rewardBtn.stretched = true;
			_rewardBtn.height = 100;
			_rewardBtn.setText (Strings.getString("ЗАБРАТЬ НАГРАДУ"));
			_rewardBtn.x = 1210 - _rewardBtn.width / 2;
			_rewardBtn.y = 860;
			_rewardBtn.onClick+=onRewardBtn;
			addChild( _rewardBtn );
			
			
			
			_description = TextFieldStack.getTextField();
			_description.size = 36;
			_description.fontStyle = FontStyle.Bold;
			_description.uitext.alignment = TextAnchor.MiddleCenter;
			_description.multiline = true;
			_description.text = string.Empty;
			_description.width = 670;
			_description.x = 865;
			_description.y = 180;
			addChild( _description );

			_sessions = TextFieldStack.getTextField();
			_sessions.size = 36;
			_sessions.fontStyle = FontStyle.Bold;
			_sessions.uitext.alignment = TextAnchor.MiddleCenter;
			_sessions.multiline = true;
			_sessions.text = string.Empty;
			_sessions.width = 334;
			_sessions.x = 1042;
			// Placed right under the description; onQBtn moves it again once the description text
			// changes its height.
			_sessions.y = _description.y + _description.height;
			addChild( _sessions );

			_rewardCont = new BaseGUiContainer( string.Empty );
			_rewardCont.x = 850;
			_rewardCont.y = 608;
			_rewardCont.width = 715;
			_rewardCont.height = 275;
			addChild( _rewardCont );
			
			_inBattle = false;
		}

		/// <summary>
		/// Created on first access and reused afterwards, so the window keeps its children between
		/// openings.
		/// </summary>
		public static QuestWindow shared{
			get{
				if (_instance == null)
					_instance = new QuestWindow ();
				return _instance;
			}
		}
		
		/// <summary>
		/// Each label is re-centred after its text changes because the new text can have a
		/// different width.
		/// </summary>
		public void updateLanguage(){
			_title.text = Strings.getString("КВЕСТЫ");
			_title.x = 395  - _title.width/2;
			_descriptionTitle.text = Strings.getString("ОПИСАНИЕ");
			_descriptionTitle.x = 1210  - _descriptionTitle.width/2;
			_rewardTitle.text = Strings.getString("НАГРАДА");
			_rewardTitle.x = 1210 - _rewardTitle.width / 2;
			_rewardBtn.setText(Strings.getString("ЗАБРАТЬ НАГРАДУ"));
			_rewardBtn.x = 1210 - _rewardBtn.width / 2;
			_back.setText (Strings.getString("НАЗАД"));
			_back.x = 400 - _back.width / 2;
		}
		
		/// <summary>
		/// Order matters: the list is rebuilt before the first quest is selected, so onQBtn works
		/// on fresh buttons. With no active quests nothing is selected and the detail pane stays
		/// empty.
		/// </summary>
		public void open( bool inBatle ){
			_inBattle = inBatle;
			updateState();
			if( _qBtns.Count > 0 )
				onQBtn( _qBtns[0] );

			PartyWindow.shared.leftPanel.qnew = false;
			QuestInfo.shared.qnew = false;

			PartyWindow.shared.leftPanel.qcomplete = PartyWindow.shared.leftPanel.qcomplete;
			QuestInfo.shared.qcomplete = QuestInfo.shared.qcomplete;
			open ();
		}

		/// <summary>
		/// Rebuilds all quest pages from the current active quests. Old pages are emptied, detached
		/// and destroyed first, then the view returns to page 0. With 10 quests: 10 / 4 = 2 with
		/// remainder 2, so 3 pages; quest index 9 lands on page 2 at y = 178 + 165 * (9 % 4) = 343.
		/// </summary>
		private void setBtns(){
			_qBtns.Clear();
			foreach(BaseGUiContainer c in _qBtnsConts )
			{
				c.removeAllChildren();
				removeChild(c);
				c.destroy();
			}
			
			
			_qBtnsConts.Clear();
			
			_curList = 0;
			_lbtn.enable = false;
			
			int itemsPerColumn = 4;
			// Four or fewer quests fit on one page, so the right arrow is disabled and buttons are
			// stacked 165 units apart from y = 178.
			if( QuestManager.shared.activeQuests.Count <= itemsPerColumn )
			{
				_rbtn.enable = false;
				float btnStep = 165;
				_btnsCont = new BaseGUiContainer(string.Empty);
				_btnsCont.width = 371;
				_btnsCont.height = 341;
				_btnsCont.x = 0;
				_qBtnsConts.Add(_btnsCont);
				for( int i = 0; i < QuestManager.shared.activeQuests.Count; i ++ )
				{
					Quest quest = QuestManager.shared.activeQuests[i];
					QuestButton btn = new QuestButton( quest );
					btn.x = 85;
					if( QuestManager.shared.activeQuests.Count > 1 )
						btn.y = 178 + btnStep * i;
					else
						btn.y = 178;
						
					btn.onClick+=onQBtn;
					if( quest.completed )
					{
						// Completed quests get a check mark sprite on their button.
						ImageSprite confirmedSign = ImageSpriteStack.getImageSprite("skill_get");
						confirmedSign.isStatic = true;
						confirmedSign.width = 64;
						confirmedSign.height = 64;
						btn.addChild(confirmedSign);
					}
					_qBtnsConts[0].addChild( btn );
					_qBtns.Add( btn );
				}
			}
			else
			{
				_rbtn.enable = true;
				// Rounds up so a partly filled last page still gets its own container.
				int listCount = QuestManager.shared.activeQuests.Count / itemsPerColumn;
				if( QuestManager.shared.activeQuests.Count % itemsPerColumn > 0 )
					listCount ++;
				for( int i = 0; i < listCount; i ++ )
				{
					int start = i * itemsPerColumn;
					
					float btnStep = 165;
					_btnsCont = new BaseGUiContainer(string.Empty);
					_btnsCont.width = 371;
					_btnsCont.height = 341;
					_btnsCont.x = 0;
					_qBtnsConts.Add(_btnsCont);
					// start carries on from i * 4 and stops at the page end or at the last quest,
					// whichever comes first.
					for(;start < (i+1) * itemsPerColumn && start < QuestManager.shared.activeQuests.Count; start ++ )
					{
						Quest quest = QuestManager.shared.activeQuests[start];
						QuestButton btn = new QuestButton( quest );
						btn.x = 85;
						if( QuestManager.shared.activeQuests.Count > 1 )
							btn.y = 178 + btnStep * (start % itemsPerColumn);
						else
							btn.y = 178;
						btn.onClick+=onQBtn;
						if( quest.completed )
						{
							ImageSprite confirmedSign = ImageSpriteStack.getImageSprite("skill_get");
							confirmedSign.isStatic = true;
							confirmedSign.width = 64;
							confirmedSign.height = 64;
							btn.addChild(confirmedSign);
						}
						_qBtnsConts[i].addChild( btn );
						_qBtns.Add( btn );
					}
				}
			}
			
			addChild( _qBtnsConts[0] );
			
		}
		
		/// <summary>
		/// Shows the previous page. All page containers are detached first so only one is attached
		/// after the step; reaching page 0 disables the left arrow, and the right arrow is enabled
		/// again.
		/// </summary>
		public void onLQListBtn( object sender )
		{
			CustomButton btn = sender as CustomButton;
			foreach( BaseGUiContainer c in _qBtnsConts )
				removeChild(c);
			
			_curList --;
			if( _curList <= 0 )
			{
				btn.enable = false;
				_curList = 0;
			}
			_rbtn.enable = true;
			addChild( _qBtnsConts[_curList] );
		}
		
		/// <summary>
		/// Shows the next page; landing on the last index disables the right arrow. Example with 3
		/// pages: from page 1, _curList becomes 2, which is &gt;= 3 - 1, so the arrow is disabled.
		/// </summary>
		public void onRQListBtn( object sender )
		{
			CustomButton btn = sender as CustomButton;
			foreach( BaseGUiContainer c in _qBtnsConts )
				removeChild(c);
			
			_curList ++;
			if( _curList >= _qBtnsConts.Count - 1 )
			{
				btn.enable = false;
				_curList = _qBtnsConts.Count-1;
			}
			_lbtn.enable = true;
			addChild( _qBtnsConts[_curList] );
		}

		/// <summary>
		/// Clicking the already selected button does nothing. Otherwise the selection moves here,
		/// the reward button is enabled only for a completed quest, the quest is marked as no
		/// longer fresh both on the button and in QuestManager, and the reward pane is rebuilt.
		/// </summary>
		public void onQBtn( object sender ){
			QuestButton btn = sender as QuestButton;
			if(btn.isOn)
				return;
			foreach( QuestButton b in _qBtns )
				b.deselect();
			btn.select();
			_selectedQuest = btn.quest;

			_rewardBtn.visible = true;
			if( btn.quest.completed )
				_rewardBtn.enable = true;
			else
				_rewardBtn.enable = false;

			_description.text = btn.quest.description;
			btn.fresh = false;
			QuestManager.shared.unfresh(btn.quest.id);
			// Session quests show progress as current sessions over the target value, e.g. "3/5",
			// and the field sits 5 units higher.
			if( btn.quest.type == Quest.Types.session )
			{
				_sessions.text = GameDataCeeper.session + "/" + btn.quest.value;
				_sessions.y = _description.y + _description.height - 5;
			}
			else
			{
				_sessions.text = string.Empty;
				_sessions.y = _description.y + _description.height;
			}

			setReward( btn.quest.rewardStars, btn.quest.rewardMifril, btn.quest.rewardItems );
		}
		
		/// <summary>
		/// Lays out rewards in equal-width slots across the 715-wide container: one slot for stars
		/// if stars &gt; 0, one for mifril if mifril &gt; 0, and one per item. Example with stars,
		/// no mifril and two items: 3 slots of about 238.3 each, so the stars centre in 0..238.3
		/// and the items in the next two slots.
		/// </summary>
		public void setReward( int stars, int mifril, List< Item> items ){
			_rewardCont.removeAllChildren();
			int slotCount = 0;
			int imageOffset = 20;
			
			BaseGUiContainer starCont = new BaseGUiContainer(string.Empty);
			if( stars > 0 )
			{
				ImageSprite image = ImageSpriteStack.getImageSprite ("super_star");
				image.y = imageOffset;
				// Scales the width by the same factor that brings the height to 100, so the icon
				// keeps its proportions.
				float imageScale = 100/image.height;
				image.height = 100;
				image.width *= imageScale;
				starCont.addChild(image);
				starCont.width = image.width * image.scale;
				
				TextField num = TextFieldStack.getTextField();
				num.size = 28;
				num.fontStyle = FontStyle.Bold;
				num.uitext.alignment = TextAnchor.MiddleCenter;
				num.text = string.Empty + stars;
				num.height = 36;
				num.x = (image.width * image.scale - num.width) / 2;
				num.y = 140;
				starCont.addChild( num );
				starCont.height = imageOffset + num.height;
				
				slotCount ++;
			}
			
			BaseGUiContainer mifrilCont = new BaseGUiContainer(string.Empty);
			if( mifril > 0 )
			{
				ImageSprite image = ImageSpriteStack.getImageSprite ("super_mifril");
				image.y = imageOffset;
				float imageScale = 100/image.height;
				image.height = 100;
				image.width *= imageScale;
				mifrilCont.addChild(image);
				mifrilCont.width = image.width * image.scale;
				
				TextField num = TextFieldStack.getTextField();
				num.size = 28;
				num.fontStyle = FontStyle.Bold;
				num.uitext.alignment = TextAnchor.MiddleCenter;
				// Mifril shows a leading plus sign, while stars show the bare number.
				num.text = "+" + mifril;
				num.height = 36;
				num.x = (image.width * image.scale - num.width) / 2;
				num.y = 140;
				mifrilCont.addChild( num );
				mifrilCont.height = imageOffset + num.height;
				
				slotCount ++;
			}
			
			// The slot count must be final before slotWidth is computed. usedSlots counts how many slots
			// are already used, so the next reward's x lands in the following slot.
			slotCount += items.Count;
			float slotWidth = _rewardCont.width / slotCount;
			int usedSlots = 0;
			if( stars > 0 )
			{
				_rewardCont.addChild( starCont );
				starCont.x = (slotWidth - starCont.width) / 2;
				usedSlots ++;
			}
			if( mifril > 0 )
			{
				_rewardCont.addChild( mifrilCont );
				mifrilCont.x = usedSlots * slotWidth + (slotWidth - mifrilCont.width) / 2;
				usedSlots ++;
			}
			
			if( items.Count > 0 )
			{
				foreach( Item item in items ){
					BaseGUiContainer itemCont = new BaseGUiContainer(string.Empty);
					
					ImageSprite image = ImageSpriteStack.getImageSprite (item.icon);
					image.y = imageOffset;
					float imageScale = 100/image.height;
					image.height = 100;
					image.width *= imageScale;
					itemCont.addChild(image);
					itemCont.width = image.width;
					
					TextField num = TextFieldStack.getTextField();
					num.size = 28;
					num.fontStyle = FontStyle.Bold;
					num.uitext.alignment = TextAnchor.UpperCenter;
					// Item names get a fixed 165-wide, multiline field centred under the icon, so
					// long names wrap instead of widening the slot.
					num.width = 165;
					num.multiline = true;
					num.text = string.Empty + item.name;
					num.height = 92;
					num.x = (image.width - num.width)/2;
					num.y = 140;
					itemCont.addChild( num );
					itemCont.height = imageOffset + num.height;
					
					slotCount ++;
					
					_rewardCont.addChild( itemCont );
					itemCont.x = usedSlots * slotWidth + (slotWidth - itemCont.width) / 2;
					usedSlots ++;
				}
			}
			
		}
		
		/// <summary>
		/// Claims the reward of the selected quest. After the claim, the completion flags on
		/// QuestInfo and the party panel are set from whether any active quest is still completed.
		/// </summary>
		public void onRewardBtn( object sender ){
			SoundManager.playSound ("button_take_award");
			QuestManager.shared.giveReward( _selectedQuest );
			if(_selectedQuest.id == 49)
				PartyWindow.shared.leftPanel._inventoryBtn.enable = true;
			
			bool hasCompleted = false;
			for( int i = 0; i < QuestManager.shared.activeQuests.Count; i ++ )
			{
				if (QuestManager.shared.activeQuests [i].completed)
				{
					hasCompleted = true;
					break;
				}
			}

			if( hasCompleted )
				QuestInfo.shared.qcomplete = true;
			else
				QuestInfo.shared.qcomplete = false;

			if( hasCompleted )
				PartyWindow.shared.leftPanel.qcomplete = true;
			else
				PartyWindow.shared.leftPanel.qcomplete = false;

			// Outside battle the tutorial is told a quest ended. For the quest with id 49 the
			// party window is opened and this window closes, returning before updateState runs.
			if( !_inBattle )
			{
				if(_selectedQuest.id == 49)
				{
					PartyWindow.shared.open();
					WindowTutorial.shared.questEnd(0);
					close();
					return;
				}
				WindowTutorial.shared.questEnd(0);
			}

			// Rebuilds the list so the claimed quest's button reflects QuestManager's new state,
			// and clears the detail pane.
			updateState();
		}

		public void onBackBtn( object sender ){
			close ();
		}

		/// <summary>
		/// Restores the stat bar only if onOpen hid it, refreshes the party window, then sends the
		/// player and JSON data over the network.
		/// </summary>
		public override void onClose ()
		{
			if( opened_stats_bar )
				StatBar.shared.visible = true;
			
			opened_stats_bar = false;

			PartyWindow.shared.updateState();

			Mainn.net.send_player(GameDataCeeper.you);
			Mainn.net.send_json();
		}
		
		protected override void onOpen ()
		{
			if( StatBar.shared.visible )
			{
				opened_stats_bar = true;
				StatBar.shared.visible = false;
			}
			else
				opened_stats_bar = false;

			base.onOpen ();
		}
		
		/// <summary>
		/// Leaves no quest shown in the detail pane; callers select one afterwards through onQBtn
		/// when needed.
		/// </summary>
		public void updateState(){
			setBtns();

			_rewardBtn.visible = false;
			_description.text = string.Empty;
			_sessions.text = string.Empty;
			_rewardCont.removeAllChildren();
		}
		
	}
}

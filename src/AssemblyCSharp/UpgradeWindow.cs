/*
 * Builds and lays out a shop, shown between battles, that offers random troop upgrades for gold.
 * open calls setUpgrades to draw new offers and build a grid of UpgradeContainer cells, then calls
 * updateState to refresh the text and enable only the buy buttons that are affordable and not yet
 * bought. _btns and _ups are filled in the same order, and onUp uses this to map a clicked button
 * back to its Upgrade before charging GameDataCeeper.goldCount. Closing restores the DeadCount
 * overlay and then either resumes an endless battle or returns to the map.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class UpgradeWindow:BaseWindow
	{
		private static UpgradeWindow _instance;

		private CustomButton _closeButton;
		private TextField _gold;
		private HoveringTextButton _go;

		private BaseGUiContainer _upgrades;
		private List<UpgradeButton> _btns;
		private Upgrade[] _ups;
		/// <summary>
		/// Buttons bought during this opening; updateState keeps them disabled even when the gold
		/// would cover them.
		/// </summary>
		private List<UpgradeButton> _buyed;

		private TextField _title;
		private ImageSprite _coin;
		private ImageSprite _line1;
		private ImageSprite _line2;
		private ImageSprite _descr_bg;

		public UpgradeWindow ()
		{
			_btns = new List<UpgradeButton>();
			_buyed = new List<UpgradeButton>();

			_background = ImageSpriteStack.getImageSprite("endless_bg");
			_background.mouseEnabled = true;
			_background.image.type = Image.Type.Sliced;
			addChild(_background, false);
			width = _background.width;
			height = _background.height+200;

			_descr_bg = ImageSpriteStack.getImageSprite("descr_bg");
			addChild(_descr_bg, false);

			_title = TextFieldStack.getTextField();
			_title.text = Strings.getString("МАГАЗИН УЛУЧШЕНИЙ");
			_title.size = 62;
			_title.y = 32;
			addChild(_title, false);


			_gold = TextFieldStack.getTextField();
			_gold.text = GameDataCeeper.goldCount.ToString();
			_gold.color = TextField.WHITE;
			_gold.size = 34;
			_gold.x = 70+ (60-_gold.width)/2;
			_gold.y = _background.height-28-(46-_gold.height)/2-_gold.height;
			addChild(_gold, false);

			_go = new HoveringTextButton(string.Empty, "start_btn");
			_go.stretched = true;
			_go.label.size = 60;
			_go.height = 100;
			_go.setText(Strings.getString("ГОТОВО"));
			_go.x = width-_go.width-32;
			_go.y = _background.height-(101-_go.height)/2-_go.height;
			_go.onClick += onCloseBtn;
			addChild(_go, false);

			_upgrades = new BaseGUiContainer(string.Empty);
			_upgrades.x = 30;
			_upgrades.y = 180;

			// The cross is rewired from onCross to onCloseBtn, so it leaves the shop the same way
			// the done button does.
			_cross.onClick -= onCross;
			_cross.onClick += onCloseBtn;

			_line1 = ImageSpriteStack.getImageSprite("hor_line");
			_line1.image.type = Image.Type.Sliced;
			_line1.width = 882;
			_line1.x = 43;
			_line1.y = 128;
			_background.addChild(_line1, false);

			_line2 = ImageSpriteStack.getImageSprite("hor_line");
			_line2.image.type = Image.Type.Sliced;
			_line2.width = 882;
			_line2.x = 62;
			_line2.y = 128;
			addChild(_line2, false);

			_coin = ImageSpriteStack.getImageSprite("coin");
			_coin.isStatic = true;
			_coin.mouseEnabled = false;
			_coin.width = 50;
			_coin.height = 46;
			_descr_bg.addChild(_coin, false);
			_coin.x = 25;
			_coin.y = 10;
		}

		public static UpgradeWindow shared {

			get{
				if(_instance == null){
					_instance = new UpgradeWindow();
				}
				return _instance;
			}

		}

		public void setUpgrades(){
			_upgrades.removeAllChildren();
			while(_btns.Count > 0)
				_btns.RemoveAt(0);
			while(_buyed.Count > 0)
				_buyed.RemoveAt(0);

			// The defaults apply at skill level 0 or any level above 3: two fully random offers in
			// two columns. Levels 1, 2 and 3 raise the offer count to 3, 4 or 6, with the first
			// three being fixed offers, and level 3 switches to three columns.
			int count = 2;
			int rand = 0;
			int columns = 2;
			switch(GameDataCeeper.you.getSkillLevel(Skill.Types.upgrades)){
				case 1:
					count = 3;
					rand = 3;
				break;
				case 2:
					count = 4;
					rand = 3;
				break;
				case 3:
					count = 6;
					rand = 3;
					columns = 3;
				break;
			}
			_ups = new Upgrade[count];
			// Fixed offers pass the loop index as the upgrade type, so they cover types 0, 1 and 2
			// in order, each on a random troop.
			for(int i=0; i < rand; i++){
				int trooppos = UnityEngine.Random.Range(0, Battle.shared.troops.Count);
				Troop trp = Battle.shared.troops[trooppos];
				_ups[i] = new Upgrade(i, trp);
			}

			for(int i=rand; i < _ups.Length; i++){
				int type = UnityEngine.Random.Range(0, 3);
				int trooppos = UnityEngine.Random.Range(0, Battle.shared.troops.Count);
				Troop trp = Battle.shared.troops[trooppos];
				bool unique = true;
				int iters = 0;
				// Redraws only while an offer unlike the earlier ones is left: with no fixed offers
				// each earlier offer takes up a troop, otherwise one of the troops' three types.
				do{
					unique = true;
					for(int j=0; j < i; j++){
						Upgrade up = _ups[j];
						if(rand==0){
							if((up.upgradeType == type)||(up.troop.Equals(trp))){
								unique = false;
							}
						}else{
							if((up.upgradeType == type)&&(up.troop.Equals(trp))){
								unique = false;
							}
						}
					}
					if(!unique){
						trooppos = UnityEngine.Random.Range(0, Battle.shared.troops.Count);
						trp = Battle.shared.troops[trooppos];
						iters++;
						// After every fourth failed troop redraw, the type is redrawn too, so the
						// search does not stay stuck on a single type.
						if(iters >= 4){
							iters = 0;
							type = UnityEngine.Random.Range(0, 3);
						}
					}
				}while(!unique && i < (rand==0 ? 1 : 3)*Battle.shared.troops.Count);
				_ups[i] = new Upgrade(type, trp);
			}

			float gridBottom = 0;
			float maxRight = 0;
			float bgy = 0;
			int j0;
			// Cells fill left to right, then wrap. With 2 columns, index 3 lands at x =
			// (width+35)*1 and y = (height+30)*1. j0 is declared outside the loop so the filler
			// below can use the next free index.
			for(j0=0; j0 < _ups.Length; j0++){
				BaseGUiContainer up = createUpContainer(_ups[j0]);
				up.x = (up.width+35)*(j0%columns);
				up.y = (j0<columns)?0:(up.height+30)*Mathf.FloorToInt((float)j0/(float)columns);
				_upgrades.addChild(up, false);
				gridBottom = up.y+up.height;

				if(maxRight < up.x+up.width+_upgrades.x)
					maxRight = up.x+up.width+_upgrades.x;
				bgy = up.y;
			}
			// Fills the empty cell in the last row when the offer count is not a multiple of
			// columns. For example, 3 offers in 2 columns put a 400x200 dummy at index 3, with x =
			// 430 and y = 271, and gridBottom becomes 512.
			if(_ups.Length%columns != 0){
				ImageSprite dummy = ImageSpriteStack.getImageSprite("dummy_upgrade");
				dummy.width = 400;
				dummy.height = 200;
				dummy.x = (dummy.width+30)*(j0%columns);
				dummy.y = (j0<columns)?0:(dummy.height+41+30)*Mathf.FloorToInt((float)j0/(float)columns);
				_upgrades.addChild(dummy, false);
				gridBottom = dummy.y+dummy.height+41;

				if(maxRight < dummy.x+dummy.width+_upgrades.x)
					maxRight = dummy.x+dummy.width+_upgrades.x;

				j0++;
			}
			// The background grows to fit the grid. The divider line, gold panel and done button
			// below are all placed relative to this new height.
			_background.height = _upgrades.y+gridBottom+164;
			_background.width = maxRight+25;
			height = _background.height+200;

			_gold.y = _background.height-28-(46-_gold.height)/2-_gold.height;
			_go.y = _background.height-_go.height-30;
			addChild(_upgrades, false);

			_go.x = width-_go.width-25;

			_title.x = (width-_title.width)/2;
			width = _background.width;
			_line1.width = width-70;
			_line2.width = _line1.width;


			_line2.y = _background.height-175;

			_descr_bg.y = _background.height-110;
			_descr_bg.x = 57;

			_gold.y = _descr_bg.y+14;
			_gold.x = _descr_bg.x+85;
		}

		private UpgradeContainer createUpContainer(Upgrade up){
			UpgradeContainer cont = new UpgradeContainer(up);
			_btns.Add(cont.buy);
			cont.buy.onClick += onUp;
			return cont;
		}

		public void updateState(){
			_title.text = Strings.getString("МАГАЗИН УЛУЧШЕНИЙ");
			_go.setText(Strings.getString("ГОТОВО"));
			_gold.text = GameDataCeeper.goldCount.ToString();
			_go.x = width-_go.width-30;
			_title.x = (width-_title.width)/2;
			_go.y = _background.height-_go.height-30;
			for(int i=0; i < _btns.Count; i++){
				// A button is disabled whenever gold is short, but re-enabled only if it has not
				// been bought, so a purchase stays locked when the gold total changes.
				if(GameDataCeeper.goldCount < _btns[i].cost){
					_btns[i].enable = false;
				}else{
					if(!_buyed.Contains(_btns[i]))
						_btns[i].enable = true;
				}
			}

			_descr_bg.y = _background.height-110;
			_descr_bg.x = 57;

			_gold.y = _descr_bg.y+14;
			_gold.x = _descr_bg.x+85;
		}

		public override void open ()
		{
			if(LevelCompleteWindow.shared != null)
				LevelCompleteWindow.shared.close();
			setUpgrades();
			updateState();
			_buyed.Clear();

			// DeadCount.shared is removed from the root while the shop is shown; close adds it
			// back.
			GUIManager.root.removeChild(DeadCount.shared);
			base.open ();
			if(Tutorial.shared.enable){
				Tutorial.shared.upgradeWindowOpen();
			}
		}

		protected override void onOpen ()
		{
			// From session 1 onward, the battle bag panel is shown with its battle flags reset;
			// close minimizes it again if it is still expanded.
			if(GameDataCeeper.session>0){
				BattleBag.shared.upgraesShown = true;
				BattleBag.shared.battleStarted=false;
				BattleBag.shared.troopDead = false;
				BattleBag.shared.show();
			}
		}

		public override void close ()
		{
			GUIManager.root.addChild(DeadCount.shared, false);
			base.close ();

			if(Tutorial.shared.message1.visible || Tutorial.shared.message2.visible)
				Tutorial.shared.hideTutor();

			if(!BattleBag.shared.minimized){
				BattleBag.shared.minimize();
				BattleBag.shared.upgraesShown = false;
			}
		}

		/// <summary>
		/// The index lookup works because _btns and _ups share the same order: createUpContainer
		/// appends each button as its Upgrade is laid out. The button is disabled and recorded
		/// before the gold is taken, so further clicks on it do nothing.
		/// </summary>
		private void onUp(object sender){
			UpgradeButton up = sender as UpgradeButton;
			if(up.enable){
				up.enable = false;
				_buyed.Add(up);
				int index = -1;
				for(int i=0; i < _btns.Count; i++){
					if(_btns[i].Equals(up))
						index = i;
				}
				_ups[index].applyToUnit();
				GameDataCeeper.goldCount -= up.cost;
				SoundManager.playSound("buy_gold");
				updateState();
			}
		}

		/// <summary>
		/// An endless battle resumes directly. Otherwise the quest window is closed if it is open,
		/// quest info is disabled, and the map opens on the current level's patch.
		/// </summary>
		private void onCloseBtn(object sender){
			close();
			if(Battle.shared.endless)
				Battle.shared.resumeBattle(true, false);
			else{
				if(QuestWindow.shared.opened)
					QuestWindow.shared.close();

				QuestInfo.shared.enable = false;
				MapWindow.shared.open();
				MapWindow.shared.openPatch(GameDataCeeper.currentLevel);
				LevelHintManager.shared.pushHint();
			}
		}
	}
}

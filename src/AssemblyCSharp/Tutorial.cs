/*
 * Scripts a step-by-step battle tutorial from JSON. tutorArray holds per-level entries with a
 * "level" number and an "actions" list, and levelInit picks the list for one level. Game code
 * reports events through the small wrapper methods, and eventOccured applies the current action
 * only when its "event" matches. Applying an action may set dead-count goals, spawn scripted
 * enemies and troops, show a bubble and the two messages, and limit which troops can be clicked.
 * update must be called with elapsed time; it shows the delayed second message, then advances to
 * the next action, and running past the last action completes the level.
 */
using System.Json;
using UnityEngine;

namespace AssemblyCSharp
{
	public class Tutorial
	{
		/// <summary>
		/// Created lazily by the shared getter; every caller works on this single instance.
		/// </summary>
		private static Tutorial  _instance; 

		/// <summary>
		/// Entries are objects with "level" and "actions" keys; getActions searches it by level,
		/// and the parameterless levelInit uses it directly as an action list.
		/// </summary>
		public JsonArray tutorArray;

		public bool enable;
		public bool deadCountOn;

		public TutorText message1;
		public TutorText message2;
		public TutorBubble2 bubble;
		public TutorArrow arrow1;
		public TutorArrow arrow2;

		/// <summary>
		/// Starts at -2 so that level -1 passes the curLevel &gt; completedLevel test in levelInit;
		/// completeLevel raises it by one each time.
		/// </summary>
		public int completedLevel = -2;
		public Troop highlitedTroop = null;
		public Troop prevHighlitedTroop = null;

		public bool firstClicked = true;

		public int turn = 0;
		private int _action = 0;
		private JsonObject _curAction;
		private JsonObject _startAction;
		private JsonArray _curLevel;
		private int[] _troops;
		private int _troopTime;
		private int _message2Time;
		private int _troopCount;
		private bool _troopCreating;
		private bool _message2Show;
		private bool _hidden;
		/// <summary>
		/// Two troop types taken from the action's "move" list: index 0 is made clickable first and
		/// index 1 second. setClickableAll resets both to -1.
		/// </summary>
		private int[] _move;
		/// <summary>
		/// These timings are in the same units as the delta passed to update.
		/// </summary>
		private const int PRE_TROOP_GENERATION_TIME = 1000;
		private const int NEXT_TROOP_GENERATION_TIME = 350;
		private const int PRE_ENEMY_GENERATION_TIME = 1500;
		private const int MESSAGE2_DELAY = 3000;
		public const int BUBBLE_STATS = 1;
		public const int BUBBLE_MAGIC = 2;
		public const int BUBBLE_DEADS = 3;
		public const int BUBBLE_HELP = 4;
		public const int BUBBLE_GRAPH = 5;
		public const int BUBBLE_QUEST = 6;
		
		private const int EVENT_NEXT_TURN = 0;
		private const int EVENT_UPGRADE_WINDOW_OPEN = 1;
		private const int EVENT_UPGRADE_WINDOW_CLOSE = 3;
		private const int EVENT_TROOPS_ROTATE = 5;
		private const int EVENT_START_LEVEL = 6;
		private const int EVENT_TROOPS_CREATE = 7;
		private const int EVENT_QUEST_INFO_SHOWN = 8;

		public int lvl;

		

		private bool _onTop;
		public const int  MESSAGE2_Y = 80;


		/// <summary>
		/// Set to true once a troop-creation action has been applied.
		/// </summary>
		public bool needNextAction = false;

		public GameObject fireObj;
		public GameObject wispsObj;
		public GameObject fogObj;
		public GameObject fog2Obj;
		public GameObject lightsObj;

		
		private Tutorial ()
		{
			this.message1 = new TutorText();
			this.message2 = new TutorText();
			// Puts message2 20 below message1 or at MESSAGE2_Y, whichever is lower. For example,
			// with message1 at y 18 and height 30, 68 is below 80, so 80 is used.
			this.message2.y = message1.y + message1.height + 20 > MESSAGE2_Y ? message1.y + message1.height + 20 : MESSAGE2_Y;
			this.bubble = new TutorBubble2(string.Empty);
			this.bubble.visible = false;
			this._move = new int[2];
			this.arrow1 = new TutorArrow();
			this._hidden = false;
			this.completedLevel = -2;
			this.needNextAction = false;
		}

		public static Tutorial shared
		{
			get
			{
				if(  _instance == null )
				{			
					 _instance = new Tutorial();	
				}
				
				return   _instance;
			}
		} 

		/// <summary>
		/// Scans entries in order and returns the "actions" of the first entry whose "level" equals
		/// curLevel, also storing that level in lvl; it returns null if no entry matches. The loop
		/// ends on a match because levelActions becomes non-null while i stays put.
		/// </summary>
		public JsonArray getActions(int curLevel)
		{
			int i = 0;
			JsonArray levelActions = null;
			while(i<this.tutorArray.Count && levelActions==null)
			{
				if((int)this.tutorArray[i]["level"] == curLevel)
				{
					levelActions = this.tutorArray[i]["actions"] as JsonArray;
					lvl = (int)this.tutorArray[i]["level"];
				}
				else
				{
					i++;
				}
			}
			return levelActions;
		}

		public void levelInit(int curLevel)
		{
			// Level -1 is the entry point, so the loading window is closed here.
			if(curLevel==-1)
			{
				LoadingWindow.shared.close();
			}
			_action = 0;
			// Only levels below Count-1 run a tutorial: with 5 entries, level 3 qualifies and
			// level 4 does not. A level at or below completedLevel is also skipped.
			if(curLevel < tutorArray.Count-1)
			{
				if(curLevel > completedLevel )
				{
					_curLevel = getActions(curLevel);
					_curAction = _curLevel[_action] as JsonObject;
					this.enable = true;
				}
				else
				{
					this.enable = false;
				}
			}
			else
			{
				this.enable = false;
			}
		}

		/// <summary>
		/// Treats the whole tutorArray as one action list and prepares four troop slots for the
		/// timed creation in update.
		/// </summary>
		public void levelInit()
		{
			_action = 0;
			_curAction = tutorArray[_action] as JsonObject;
			_troops = new int[4];
		}

		//START LEVEL
		public void startLevel()
		{
			Loger.shared.addString("TUTOR: EVENT_START_LEVEL occured");
			this.eventOccured(EVENT_START_LEVEL);
		}

		//NEXT TURN
		public void nextTurn()
		{
			Loger.shared.addString("TUTOR: EVENT_NEXT_TURN occured");
			this.eventOccured(Tutorial.EVENT_NEXT_TURN);
		}

		//OPEN UPGRADE WINDOW
		public void upgradeWindowOpen()
		{
			Loger.shared.addString("TUTOR: EVENT_UPGRADE_WINDOW_OPEN occured");
			this.eventOccured(Tutorial.EVENT_UPGRADE_WINDOW_OPEN);
		}

		//CLOSE UPGRADE WINDOW
		public void upgradeWindowClose()
		{
			Loger.shared.addString("TUTOR: EVENT_UPGRADE_WINDOW_CLOSE occured");
			this.eventOccured(Tutorial.EVENT_UPGRADE_WINDOW_CLOSE);
		}

		//TROOPS ROTATE
		public void troopsRotate()
		{
			Loger.shared.addString("TUTOR: EVENT_TROOPS_ROTATE occured");
			this.eventOccured(Tutorial.EVENT_TROOPS_ROTATE);
		}
		
		//TROOPS CREATE
		public void troopsCreation()
		{
			Loger.shared.addString("TUTOR: EVENT_TROOPS_CREATE occured");
			this.eventOccured(Tutorial.EVENT_TROOPS_CREATE);
		}
		
		//QUEST INFO SHOW
		public void questInfoShow()
		{
			Loger.shared.addString("TUTOR: EVENT_QUEST_INFO_SHOWN occured");
			this.eventOccured(Tutorial.EVENT_QUEST_INFO_SHOWN);
		}
		
		/// <summary>
		/// Does nothing while disabled or when no action is loaded. EVENT_UPGRADE_WINDOW_CLOSE and
		/// EVENT_TROOPS_ROTATE have no case below, so a matching action of those types changes
		/// nothing.
		/// </summary>
		public void eventOccured(int curEvent)
		{
			if( enable == false)
			return;
			
			if( _curAction == null)
			return;
			
			int event_type = (int)_curAction["event"];
			// On a mismatched next-turn event the battle still gets its normal enemies, so the
			// turn is not left empty; other mismatched events are ignored.
			if(event_type!=curEvent)
			{
				if(curEvent == EVENT_NEXT_TURN) 
				{
					Battle.shared.generateNewTurnEnemies();
				}
			}
			else
			{
				switch(curEvent)
				{
				case EVENT_TROOPS_CREATE:
					Loger.shared.addString("TUTOR: EVENT_TROOPS_CREATE execute");
					// A positive "dead" value sets the kill goal on Battle and turns the dead
					// counter on; zero or less turns it off.
					int dead_count = (int)_curAction["dead"];
					if(dead_count>0)
					{
						Battle.shared.deadsForLevelUp = dead_count;
						deadCountOn = true;
					}
					else
					{
						deadCountOn = false;
					}
					
					// Replaces Battle's troop types with the action's "troops" list; an empty list
					// leaves the current types in place.
					if(_curAction["troops"].Count>0)
					{
						Battle.shared.troopTypes = new int[_curAction["troops"].Count];
						for(int i=0;i<_curAction["troops"].Count;i++)
						{
							Battle.shared.troopTypes[i] = (int)_curAction["troops"][i];
						}
						
					}
					needNextAction = true;
					break;
					
				case EVENT_START_LEVEL:
					Loger.shared.addString("TUTOR: EVENT_START_LEVEL execute");
					dead_count = (int)_curAction["dead"];
					if(dead_count>0)
					{
						Battle.shared.deadsForLevelUp = dead_count;
						deadCountOn = true;
					}
					else
					{
						deadCountOn = false;
					}
					useTurn(_curAction);
					break;
					
				case EVENT_NEXT_TURN:
					Loger.shared.addString("TUTOR: EVENT_NEXT_TURN execute");
					dead_count = (int)_curAction["dead"];
					if(dead_count>0)
					{
						Battle.shared.deadsForLevelUp = dead_count;
						deadCountOn = true;
					}
					else
					{
						deadCountOn = false;
					}
					useTurn(_curAction);
					break;
					
				case EVENT_UPGRADE_WINDOW_OPEN:
					Loger.shared.addString("TUTOR: EVENT_UPGRADE_WINDOW_OPEN execute");
					// Passing false places the messages beside the upgrade window rather than at
					// the top of the screen.
					setTutor(_curAction, false);
					break;
					
				case EVENT_QUEST_INFO_SHOWN:
					Loger.shared.addString("TUTOR: EVENT_QUEST_INFO_SHOWN execute");
					activateBubble(_curAction);
					break;
				}
			}
		}
		
		public void goNextAction()
		{
			Loger.shared.addString("TUTOR: go to next action");
			// When this runs past the last action, _curAction keeps the last action, but
			// completeLevel sets enable to false, so eventOccured stops using it.
			_action++;
			if(_action < _curLevel.Count)
			{
				_curAction = _curLevel[_action] as JsonObject;
			}
			else
			{
				completeLevel();
			}
		}
		
		public void completeLevel()
		{
			this.enable = false;
			this.setClickableAll();
			// The first completion moves -2 to -1, which is not stored; from -1 onward, for
			// example 0, the value is saved to the player data and sent.
			this.completedLevel++;
			if( this.completedLevel>-1)
			{
				GameDataCeeper.you.tutor = this.completedLevel;
				Mainn.net.send_json();
			}
		}

		/// <summary>
		/// Hides every tutorial widget, shows both stat bar parts and lets all units be clicked. It
		/// leaves enable and the action index unchanged.
		/// </summary>
		public void resetTutor()
		{
			if(message1 != null)
			{
				this.message1.hide();
			}
			if(message2 != null)
			{
				this.message2.hide();
			}
			if(arrow1 != null)
			{
				this.arrow1.hide();
			}
			if(arrow2 != null)
			{
				this.arrow2.hide();
			}
			if(bubble != null)
			{
				this.bubble.hide();
			}
			StatBar.shared.setVisibleHealth(true);
			StatBar.shared.setVisibleDescription(true);
			setClickableAll();
		}
		
		public void update(int delta)
		{

			if(_message2Show)
			{
				// Subtracting the delay rather than zeroing keeps any extra time. With delta 400,
				// the message appears on the eighth call, with 200 left over.
				_message2Time += delta;
				if(_message2Time >= MESSAGE2_DELAY)
				{
					_message2Time -= MESSAGE2_DELAY;
					_message2Show = false;
					if(!_hidden)
					{
						message2.show();
						// While the quest window covers the screen, a side-placed message is shown
						// but kept invisible.
						if(QuestWindow.shared.opened && !_onTop)
							message2.visible = false;
					}
					goNextAction();
				}
			}
			if(_troopCreating)
			{
				_troopTime += delta;
				// The first troop waits 1000, each of the next three waits 350, and after the
				// fourth troop a wait of 1500 starts the battle.
				if(_troopCount == 0)
				{
					if(_troopTime >= PRE_TROOP_GENERATION_TIME)
					{
						_troopTime -= PRE_TROOP_GENERATION_TIME;
						// Troops 0 to 2 use their own index as corner and face left; troop 3 uses
						// corner 1 and not left.
						int corner = _troopCount<3?_troopCount:1;
						int dirLeft = _troopCount<3?1:0;
						Battle.shared.tutorCreateTroop(_troops[_troopCount], corner, dirLeft);
						_troopCount++;
					}
				}
				else if(_troopCount < 4)
				{
					if(_troopTime >= NEXT_TROOP_GENERATION_TIME)
					{
						_troopTime -= NEXT_TROOP_GENERATION_TIME;
						int corner = _troopCount<3?_troopCount:1;
						int dirLeft = _troopCount<3?1:0;
						Battle.shared.tutorCreateTroop(_troops[_troopCount], corner, dirLeft);
						_troopCount++;
					}
				}
				else if(_troopTime >= PRE_ENEMY_GENERATION_TIME)
				{
					_troopTime -= PRE_ENEMY_GENERATION_TIME;
					_troopCreating = false;
					Battle.shared.startBattle();
					int tutorTurn = (int)_startAction["turn"];
					// Runs the stored start action once the troops are on the field.
					useTurn(_startAction);
				}
			}
		}

		private void setFirstArrow()
		{
			// A non-empty "move" list must hold at least two entries. With no moves, every unit
			// becomes clickable only when lvl is above -1; at level -1 clickability is left as it
			// is.
			if(_curAction["move"].Count>0)
			{
				this._move[0] = (int)_curAction["move"][0];
				this._move[1] = (int)_curAction["move"][1];
				this.setClickable(true);
			}
			else if( this.lvl > -1)
			{				
				this.setClickableAll();
			}
		}
		
		/// <summary>
		/// Applies an action only when its "turn" equals the tutorial's current turn; otherwise it
		/// falls back to normal enemy generation chosen by the action's event. Every applied action
		/// must carry "bubble", the four stat strings, "send_gameover", "troops" and both message
		/// keys.
		/// </summary>
		public void useTurn(JsonObject curAction)
		{
			Loger.shared.addString("TUTOR:  use turn");
			int tutorTurn = (int)curAction["turn"];
			Loger.shared.addString("TUTOR:  current action turn = "+tutorTurn+" current tutor turn = "+turn);
			if(this.turn == tutorTurn)
			{
				Loger.shared.addString("TUTOR:  need to do action on this turn");
				this.generateTutorEnemies(curAction);
				this.activateBubble(curAction);
				this.showStats(curAction);
				
				bool sendGameOver = (bool) curAction["send_gameover"];
				if(sendGameOver)
				{
					Battle.shared.gameOver();
				}
			
				// Troop types are read from _curAction, which is the same object as curAction when
				// this is called from eventOccured.
				int ttamount = curAction["troops"].Count;
			
				if(ttamount >0)
				{
					Battle.shared.troopTypes = new int[ttamount];
					for(int i = 0;i<ttamount;i++)
					{
						// The last two troops use corner 1 and not left, and the others use their
						// index and left. For 4 troops, i = 0 and 1 give corners 0 and 1, and i =
						// 2 and 3 give corner 1. A negative type leaves its slot empty.
						int corner = i<ttamount-2?i:1;
						int dirLeft = i<ttamount-2?1:0;
						int type = (int)_curAction["troops"][i];
						if(type>=0)
						{
							Battle.shared.createTroop(type, corner, dirLeft);
						}
					}
				}
				// Only on level 0, the scenery effects switch on by turn: lights on 1, fog on 2
				// (only when quality is 0), wisps on 3 and fire on 5.
				if(lvl == 0)
				{ 
					if(turn == 3 && wispsObj != null)
					{
						wispsObj.SetActive(true);
						ParticleSystem wisps = wispsObj.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
						wisps.enableEmission = true;
					}
					
					if(turn == 2 && GameDataCeeper.you.quality == 0)
					{
						if(fogObj!=null)
						{
							fogObj.SetActive(true);
							ParticleSystem fog = fogObj.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
							fog.enableEmission = true;
						}
						if(fog2Obj!=null)
						{
							fog2Obj.SetActive(true);
							ParticleSystem fog2 = fog2Obj.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
							fog2.enableEmission = true;
							Battle.shared.applyLightmap(1);
						}
					}
					
					if(turn == 1 && lightsObj != null)
					{
						lightsObj.SetActive(true);
						ParticleSystem lights =lightsObj.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
						lights.enableEmission = true;
					}
					if(turn == 5 && fireObj != null)
					{
						fireObj.SetActive(true);
						ParticleSystem fire = fireObj.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
						fire.enableEmission = true;
					}
				}
				
	
				// Messages are set last, after enemies, troops and the bubble exist, so
				// setFirstArrow can find the troops to highlight.
				this.setTutor(curAction, true);
			}
			else
			{
				int event_type = (int)curAction["event"];
				if(event_type==EVENT_START_LEVEL)
				{
					Battle.shared.generateEnemies();
				}
				else
				{
					Battle.shared.generateNewTurnEnemies();
				}
			}
		}
		
		/// <summary>
		/// Each of the four keys is trimmed and lower-cased and acts only on "on" or "off", so " ON
		/// " turns its part on; an empty string or any other value leaves that part as it is.
		/// </summary>
		public void showStats(JsonObject action)
		{
			string health = (string)action["health"];
			health = health.Trim();
			health = health.ToLower();
			
			string description = (string)action["description"];
			description = description.Trim();
			description = description.ToLower();
			
			string deadcount = (string)action["deadcount"];
			deadcount = deadcount.Trim();
			deadcount = deadcount.ToLower();

			string highlight = (string)action["highlight"];
			highlight = highlight.Trim();
			highlight = highlight.ToLower();
			
			if(health.Length>0)
			{
				if(health.Equals("on"))
				{
					StatBar.shared.setVisibleHealth(true);
				}
				if(health.Equals("off"))
				{
					StatBar.shared.setVisibleHealth(false);
				}
			}
			if(description.Length>0)
			{
				if(description.Equals("on"))
				{
					StatBar.shared.setVisibleDescription(true);
				}
				if(description.Equals("off"))
				{
					StatBar.shared.setVisibleDescription(false);
				}
			}
			if(deadcount.Length>0)
			{
				if(deadcount.Equals("on"))
				{
					GUIManager.root.addChild(DeadCount.shared, false);
				}
				if(deadcount.Equals("off"))
				{
					GUIManager.root.removeChild(DeadCount.shared);
				}
			}
			
			if(highlight.Length>0)
			{
				if(highlight.Equals("on"))
				{
					Battle.shared.enableHighlight(true);
				}
				if(highlight.Equals("off"))
				{
					Battle.shared.enableHighlight(false);
				}
			}
		}
		
		public void activateBubble(JsonObject tutorTurn)
		{
			Loger.shared.addString("TUTOR:  activate bubble");
			JsonObject bubbleData = tutorTurn["bubble"] as JsonObject;
			int bubbleType = (int)bubbleData["type"];
			
			// The prefix selects the localized key: "en_message", "de_message" or plain "message"
			// for Russian.
			string appendString = "en";
			
			switch(Strings.language)
			{
			case "english":
				appendString = "en_";
				break;
			case "german":
				appendString = "de_";
				break;
			case "russian":
				appendString = "";
				break;
			}
			
			string message = (string)bubbleData[appendString+"message"];
			
			float curWidth = Mainn.CUR_WIDTH;
			float curHeight = Mainn.CUR_HEIGHT;
			
			float ratio = Mainn.ratio;
			
			
			// A new bubble replaces the previous one on every call.
			this.bubble = new TutorBubble2(message);
			this.bubble.btype = bubbleType;
			switch(bubbleType)
			{
			case Tutorial.BUBBLE_STATS:
				
				
				bubble.x = (curWidth - bubble.width)/2-120;
				// Both stat bubbles sit 97*ratio above the bottom edge, made of 67 and 30 scaled,
				// with their full height above that.
				bubble.y = curHeight-67*ratio-30*ratio-bubble.height;
				bubble.setOrientation(5,StatBar.shared._h_Container);
				break;
			case Tutorial.BUBBLE_MAGIC:
				bubble.x = (curWidth - bubble.width)/2+150;
				bubble.y = curHeight-67*ratio-30*ratio-bubble.height;
				bubble.setOrientation(5,StatBar.shared._d_Container);
				break;
			case Tutorial.BUBBLE_DEADS:
				bubble.x = DeadCount.shared.x+5;
				bubble.y = DeadCount.shared.y+DeadCount.shared.height;
				
				bubble.setOrientation(1, DeadCount.shared);

				bubble.setDelay(1);
				bubble.visible = true;
				
				break;
			case Tutorial.BUBBLE_HELP:
				TopPanel.shared._help_button.visible = true;
				bubble.x = 1750;
				bubble.y = 48;
				bubble.setOrientation(0, TopPanel.shared._help_button);
				
				bubble.setDelay(1);
				bubble.visible = true;
				// The help, graph and quest cases add the bubble's handler to the target's
				// onClick, and every call adds another handler.
				TopPanel.shared._help_button.onClick += bubble.onPClick;
				break;
			case Tutorial.BUBBLE_GRAPH:

				bubble.x = 980*ratio-bubble.width;
				bubble.y = 48*ratio;
				bubble.setOrientation(0, TopPanel.shared.gear);
				bubble.setDelay(1);
				bubble.visible = true;
				TopPanel.shared.gear.onClick += bubble.onPClick;
				break;
				
			case Tutorial.BUBBLE_QUEST:

				bubble.x = QuestInfo.shared.x+QuestInfo.shared.width/2-10;
				bubble.y = QuestInfo.shared.y-bubble.height;
				bubble.setOrientation(3, QuestInfo.shared);
				// The quest bubble becomes visible only when there is quest info to point at,
				// though its click handler is always attached.
				if(QuestInfo.shared.haveInfo)
				{
					bubble.setDelay(1);
					bubble.visible = true;
				}
				QuestInfo.shared.onClick += bubble.onPClick;
				break;
			default:
				bubble = null;
				break;
			}
		
		}
		
		public void hideTutor()
		{
			Loger.shared.addString("TUTOR:  hide tutor");
			// Setting _hidden stops update from showing a pending message2; arrows and the bubble
			// stay as they are.
			_hidden = true;
			if(message1 != null)
			{
				this.message1.hide();
			}
			if(message2 != null)
			{
				this.message2.hide();
			}
		}
		
		/// <summary>
		/// Shows only messages that have text; it does not clear _hidden.
		/// </summary>
		public void showTutor()
		{
			Loger.shared.addString("TUTOR:  show tutor");
			if(message1!=null && message1.text!=string.Empty)
			{
				this.message1.show();
			}
			if(message2!=null && message2.text!=string.Empty)
			{
				this.message2.show();
			}
		}
		
		/// <summary>
		/// onTop true centres 600-wide messages at the top of a 1920-wide layout; false places
		/// 400-wide messages on either side of the upgrade window. If both messages exist, message2
		/// waits for update and the action advances there; otherwise the action advances here.
		/// </summary>
		public void setTutor(JsonObject tutorTurn, bool onTop)
		{			
			_onTop = onTop;
			Loger.shared.addString("TUTOR:  set tutor");
			_hidden = false;
			string appendString = string.Empty;
			
			switch(Strings.language)
			{
			case "english":
				appendString = "en_";
				break;
			case "german":
				appendString = "de_";
				break;
			case "russian":
				appendString = "";
				break;
			}
			
			string message1string = (string)tutorTurn[appendString+"message1"];
			string message2string = (string)tutorTurn[appendString+"message2"];
			
			bool message1complete = false;
			
			if(message1string.Length>0)
			{
				this.message1.setText(message1string);				
				if(onTop)
				{
					this.message1.setWidth(600);
					this.message1.x = (1920-this.message1.width)/2;
					this.message1.y = 18;
				}
				else
				{
					this.message1.setWidth(400);
					// Centres message1 in the left margin. With a width of 1920 and an upgrade
					// window of 1000, the margin is 460, its centre is 230, and x = 230 - 200 =
					// 30.
					this.message1.x = (GameDataCeeper.current_width - UpgradeWindow.shared.width)/4 - this.message1.width/2;
					this.message1.y = (GameDataCeeper.current_height - this.message1.height)/2;
				}
				this.message1.show();
				if(QuestWindow.shared.opened && !onTop)
					message1.visible = false;

				message1complete = true;
			}
			else
			{
				this.message1.hide();
			}
			if(message2string.Length>0)
			{
				this.message2.setText(message2string);
				if(onTop)
				{
					this.message2.setWidth(600);
					this.message2.x = (1920-this.message2.width)/2;
					
					
					if(this.message1.visible)
					{
						if(this.message1.y + this.message1.height + 20 > MESSAGE2_Y)
						{
							this.message2.y = this.message1.y + this.message1.height + 20;
						}
						else
						{
							this.message2.y = MESSAGE2_Y; 
						}
					}
					else
					{
						this.message2.y = 18;
					}
				}
				else
				{
					this.message2.setWidth(400);
					// Mirrors the left placement in the right margin of a 1920-wide layout. With
					// window 1000 and widths 400, (460-400)/2 = 30, so x = 1920-400-30 = 1490.
					this.message2.x = 1920 - this.message2.width - ((1920-UpgradeWindow.shared.width)/2-message1.width)/2;
					this.message2.y = (GameDataCeeper.current_height - this.message2.height)/2;
				}
				if(message1complete)
				{
					_message2Show = true;
					if(!_hidden)
					{
						this.setFirstArrow();
					}
				}
				else
				{
					this.message2.show();
					if(QuestWindow.shared.opened && !onTop)
						message2.visible = false;

					this.setFirstArrow();
					this.goNextAction();
				}
			}
			else
			{
				this.message2.hide();
				// Here the action advances first, so setFirstArrow reads "move" from the following
				// action, or from the last one if the level has just completed.
				this.goNextAction();
				this.setFirstArrow();
			}
		}

		
		
		/// <summary>
		/// Resets the move pair to -1 and makes every troop and enemy clickable.
		/// </summary>
		public void setClickableAll()
		{
			Loger.shared.addString("TUTOR:  set clickable all");
			this._move[0] = -1;
			this._move[1] = -1;
			for(int i=0;i<Battle.shared.troops.Count;i++)
			{
				Battle.shared.troops[i].clicable = true;
			}
			for(int i=0;i<Battle.shared.enemies.Count;i++)
			{
				Battle.shared.enemies[i].clicable = true;
			}
			firstClicked = true;
		}

		/// <summary>
		/// Frees the enemies and clears the highlight pair without changing troop clickability.
		/// </summary>
		public void endRotation()
		{
			Loger.shared.addString("TUTOR:  end rotation");
			for(int i=0;i<Battle.shared.enemies.Count;i++)
			{
				Battle.shared.enemies[i].clicable = true;
			}

			shared.highlitedTroop = null;
			shared.prevHighlitedTroop = null;

			if(shared.arrow1 != null)
			{
				this.arrow1.hide();
			}
		}
		
		/// <summary>
		/// Locks all units, then unlocks and highlights each troop whose type equals _move[0]
		/// (first step) or _move[1] (second step). With several matches, the arrow ends over the
		/// last one and prevHighlitedTroop holds the one before it. With no match, nothing stays
		/// clickable.
		/// </summary>
		public void setClickable(bool isFirst)
		{
			int troopType = -1;
			Loger.shared.addString("TUTOR:  set clickable");
			if(isFirst)
			{
				for(int i=0;i<Battle.shared.troops.Count;i++)
				{
					Battle.shared.troops[i].clicable = false;
					if(Battle.shared.troops[i].inRotation)
					{
						// Any troop still flagged inRotation is passed to Battle.setRotating
						// before selection is cleared.
						Battle.shared.setRotating(Battle.shared.troops[i]);
					}
				}
				Battle.shared.deselectTroop();
				troopType = this._move[0];
				firstClicked = true;
			}
			else
			{
				for(int i=0;i<Battle.shared.troops.Count;i++)
				{
					Battle.shared.troops[i].clicable = false;
				}
				troopType = this._move[1];
				firstClicked = false;
			}
							
			for(int i=0;i<Battle.shared.enemies.Count;i++)
			{
				Battle.shared.enemies[i].clicable = false;
			}
			for(int i=0;i<Battle.shared.troops.Count;i++)
			{
				Troop t = Battle.shared.troops[i];
				if(t.type == troopType)
				{
					prevHighlitedTroop = highlitedTroop;
					highlitedTroop = t;
					t.clicable = true;
					t.hightlight = true;
					Vector3 pos = t.getGuiPosition();
					// Centres the arrow horizontally on the troop and places its scaled height
					// above the troop's screen position.
					this.arrow1.x = pos.x - this.arrow1.width*this.arrow1.scale/2;
					this.arrow1.y = pos.y - this.arrow1.height*this.arrow1.scale;
					this.arrow1.show();
				}
			}			
		}
		
		public void generateTutorEnemies(JsonObject tutorTurn)
		{
			Loger.shared.addString("TUTOR:  generate tutor enemies");
			// Entries with a non-negative type are spawned at (x, y, y), recorded in battleField
			// at the position spawn gave them, and added to the enemy list. Any negative type
			// instead requests normal generation once after the loop, however many such entries
			// there are.
			JsonArray enemies = tutorTurn["enemies"] as JsonArray;
			
			int event_type = (int)tutorTurn["event"];
			bool generateNormal = false;
			for(int i=0;i<enemies.Count;i++)
			{
				JsonObject enemy = enemies[i] as JsonObject;
				
				
				int type = (int)enemy["type"];
				int x = (int)enemy["x"];
				int y = (int)enemy["y"];
				if(type>-1)
				{			
					Enemy e = new Enemy(type);
					Vector3 position = new Vector3((float)x,(float)y,(float)y);
			
					Battle.shared.spawn(e, position);				
				
					Battle.shared.battleField[(int)e.bf_position.x, (int)e.bf_position.y]=e;
		
					Battle.shared.enemies.Add(e);	
				}
				else
				{
					generateNormal = true;
				}
				
			}
			if(generateNormal)
			{
				
				if(event_type==EVENT_START_LEVEL)
				{
					Battle.shared.generateEnemies();
				}
				else
				{
					Battle.shared.generateNewTurnEnemies();
				}
			}
		}
	}
}

/*
 * Runs scripted tutorial steps for each window. tutorArray holds entries that each name a window
 * and list its actions in order. Callers report events through the public wrappers, and
 * eventOccured checks only the window's next pending action: if its event and session match,
 * useAction shows its message and bubble, progress is recorded and sent through Mainn.net, and the
 * next action may be chained. Progress lives in two 8-slot arrays indexed by window id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Json;

namespace AssemblyCSharp
{
	public class WindowTutorial
	{
		private static WindowTutorial _instance;

		public JsonArray tutorArray;
		//wnd
		public const int PARTY_WINDOW = 0;
		/// <summary>
		/// Window ids also index _completedActions and _finished, which have 8 slots, so every id
		/// must stay within 0 to 7.
		/// </summary>
		public const int INVENTORY_WINDOW = 1;
		public const int SHOP_WINDOW = 2;
		public const int SKILL_WINDOW = 3;
		public const int BONUS_WINDOW = 4;
		public const int FREE_STAR_WINDOW = 5;
		public const int BATTLE_BAG_WINDOW = 6;
		public const int QUEST_WINDOW = 7;

		//event types
		const int EVENT_WINDOW_OPEN = 0;
		/// <summary>
		/// These codes are compared with each action's event field. EVENT_NEXT_ACTION has no public
		/// wrapper and is raised only internally to chain actions.
		/// </summary>
		const int EVENT_WINDOW_CLOSE = 1;
		const int EVENT_NEW_QUEST = 2;
		const int EVENT_SKILLS_ENABLE = 3;
		const int EVENT_SHOP_ENABLE = 4;
		const int EVENT_NEXT_ACTION = 5;
		const int EVENT_START_ITEMS = 6;
		const int EVENT_DEAD_ITEMS = 7;
		const int EVENT_SHOP_ITEMS = 8;
		const int EVENT_COMPLETE_QUEST = 9;
		const int EVENT_QUEST_END = 10;


		/// <summary>
		/// Holds the index of the last completed action for each window. -1 means none yet, so the
		/// action tried next is this value plus one.
		/// </summary>
		int[] _completedActions;

		bool[] _finished;

		WTMessage _message;
		public WTBubble bubble;

		List<WTBubble> _bubbles;

		private static Dictionary<string, int> dic;

		private static Dictionary<string, int> windows;

		/// <summary>
		/// When false, every event is dropped and progress is left untouched.
		/// </summary>
		public bool enable = true;

		private WindowTutorial()
		{
			_completedActions = new int[8];
			for(int i = 0; i < _completedActions.Length; i++){
				_completedActions[i] = -1;
			}
			_finished = new bool[8];
			for(int i = 0; i < _finished.Length; i++){
				_finished[i] = false;
			}
			_message = new WTMessage();
			_bubbles = new List<WTBubble>();
		}

		public static WindowTutorial shared{
			get{
				if(_instance == null){
					_instance = new WindowTutorial();
				}
				return _instance;
			}
		}

		public void clearWindowTutor(){
			for(int i = 0; i < _completedActions.Length; i++){
				_completedActions[i] = -1;
			}
			for(int i = 0; i < _finished.Length; i++){
				_finished[i] = false;
			}
			_bubbles.Clear();
			_message.destroy();
			_message = null;
			_message = new WTMessage();
		}

		public void windowOpen(int window){
			eventOccured(EVENT_WINDOW_OPEN, window);
		}

		public void windowClose(int window){
			eventOccured(EVENT_WINDOW_CLOSE, window);
		}
		public void shopEnabled(int window){
			eventOccured(EVENT_SHOP_ENABLE, window);
		}
		public void skillsEnabled(int window){
			eventOccured(EVENT_SKILLS_ENABLE, window);
		}
		public void newQuest(int window){
			eventOccured(EVENT_NEW_QUEST, window);
		}
		public void completeQuest(int window){
			eventOccured(EVENT_COMPLETE_QUEST, window);
		}
		public void questEnd(int window){
			eventOccured(EVENT_QUEST_END, window);
		}
		public void startItems(int window){
			eventOccured(EVENT_START_ITEMS, window);
		}
		public void deadItems(int window){
			eventOccured(EVENT_DEAD_ITEMS, window);
		}
		public void sshopItems(int window){
			eventOccured(EVENT_SHOP_ITEMS, window);
		}

		/// <summary>
		/// An event that does not match the next action is dropped, not queued. A session of -1 or
		/// lower matches any session. For example, with _completedActions[1] = 2 and action 3
		/// having event 0, session -1 and next 1, windowOpen(1) runs action 3, stores 3, then
		/// raises EVENT_NEXT_ACTION, which runs action 4 only if its event is 5.
		/// </summary>
		void eventOccured(int curEvent, int window){
			if(!enable){
				return;
			}
			if(_finished[window]){
				return;
			}
			JsonArray actions = getActions(window);
			if(actions == null){
				return;
			}

			int next = _completedActions[window]+1;
			if(next < actions.Count){
				JsonObject action = actions[next] as JsonObject;
				int actEvent = (int) action["event"];
				int session = (int) action["session"];
				if(curEvent == actEvent){
					if(session > -1){
						if(session == GameDataCeeper.session){
							useAction(action, window);
							_completedActions[window] = next;
							//refresh curActions
							Mainn.net.send_json();
							// A positive next field chains straight into the following action.
							int jump = (int) action["next"];
							if( jump > 0){
								eventOccured(EVENT_NEXT_ACTION, window);
							}

						}
					} else {
						useAction(action, window);
						_completedActions[window] = next;
						//refresh curActions
						Mainn.net.send_json();
						int jump = (int) action["next"];
						if( jump > 0){
							eventOccured(EVENT_NEXT_ACTION, window);
						}
					}

				}
			} else {
				//completed all actions
				_finished[window] = true;
				// A window is marked finished on the first event after its last action has run,
				// not when that last action runs.
				Mainn.net.send_json();
			}

		}

		/// <summary>
		/// Matches names case-insensitively. An unknown name returns -1, which matches no window
		/// id.
		/// </summary>
		public int getWindowId(string name){
			int windowId = -1;
			switch (name.ToLower ()) {
			case "party":
				windowId = PARTY_WINDOW;
				break;
			case "inventory":
				windowId = INVENTORY_WINDOW;
				break;
			case "shop":
				windowId = SHOP_WINDOW;
				break;
			case "skill":
				windowId = SKILL_WINDOW;
				break;
			case "quest":
				windowId = QUEST_WINDOW;
				break;
			case "bonus":
				windowId = BONUS_WINDOW;
				break;
			case "star":
				windowId = FREE_STAR_WINDOW;
				break;
			case "battlebag":
				windowId = BATTLE_BAG_WINDOW;
				break;
			}
			return windowId;
		}

		/// <summary>
		/// Returns the actions of the first entry whose window name maps to this id, or null if
		/// none does. tutorArray must be set before any event is reported.
		/// </summary>
		public JsonArray getActions(int window){
			int i = 0;
			JsonArray actions = null;
			while(i < tutorArray.Count && actions == null){
				string windowName = (string) tutorArray[i]["window"];
				int windowId = getWindowId(windowName);
				if(windowId == window){
					actions = tutorArray[i]["actions"] as JsonArray;
				} else {
					i++;
				}
			}
			return actions;
		}

		/// <summary>
		/// The language selects the key prefix, for example en_message for English. Russian and any
		/// unlisted language read the unprefixed message key.
		/// </summary>
		public void useAction(JsonObject action, int window){
			string prefix = string.Empty;
			switch (Strings.language) {
			case "english":
				prefix = "en_";
				break;
			case "german":
				prefix = "de_";
				break;
			case "russian":
				prefix = string.Empty;
				break;
			}
			string mess = (string) action[prefix+"message"];
			if(mess.Length > 0){
				_message.setText(mess);
				_message.window = getWindow(window);
				// Centres the message on a 1920-wide screen in window-relative coordinates. For
				// example, width 600 and window x 100 give x = 560. The party window instead sets
				// width 1000 and centres the message within the window's own width.
				_message.x = (1920 - _message.width)/2 - _message.window.x;
				if(window == PARTY_WINDOW){
					_message.y = -15.0f;
					_message.setWidth(1000.0f);
					_message.x = (_message.window.width - _message.width)/2;
				} else {
					_message.y = 18.0f - _message.window.y;
				}
				_message.show();
			}

			JsonObject bubInfo = action["bubble"] as JsonObject;
			string bubblemsg = (string) bubInfo[prefix+"message"];
			int x = (int) bubInfo["x"];
			int y = (int) bubInfo["y"];
			int delay = (int) bubInfo["delay"];
			string marker = (string) bubInfo["orientation"];
			int orientation = -1;
			switch(marker){
			case "ul":
				orientation = 1;
				break;
			case "dr":
				orientation = 2;
				break;
			case "dl":
				orientation = 3;
				break;
			case "um":
				orientation = 4;
				break;
			case "dm":
				orientation = 5;
				break;
			case "mr":
				orientation = 6;
				break;
			case "ml":
				orientation = 7;
				break;
			default:
				orientation = 0;
				break;
			}

			BaseGUiContainer parent = null;
			// Only parent ids 0 to 4 map to a control, and those controls are buttons or
			// containers rather than the windows the constants name. Any other id leaves parent
			// null, so a bubble message needs parentId 0 to 4.
			int parentId = (int) bubInfo["parent"];

			float offset = 0.0f;
			float offsetY = 0.0f;
			switch(parentId){
			case PARTY_WINDOW:
				parent = PartyWindow.shared.leftPanel._questsBtn;
				break;
			case INVENTORY_WINDOW:
				parent = PartyWindow.shared.leftPanel._skillsBtn;
				break;
			case SHOP_WINDOW:
				parent = PartyWindow.shared.leftPanel._shopBtn;
				break;
			case SKILL_WINDOW:
				parent = InventoryWindow.shared._iCont;
				offsetY = 180.0f;
				offset = 70.0f;
				break;
			case BONUS_WINDOW:
				parent = InventoryWindow.shared._bCont;
				offsetY = 180.0f;
				offset = 0.0f;
				break;
			}
			// Each new bubble replaces the public bubble field, subscribes to the parent's onClick
			// and is kept in _bubbles.
			if(bubblemsg.Length > 0){
				bubble = new WTBubble(bubblemsg);
				bubble.window = getWindow(window);
				parent.updateScreenRect();
				bubble.x = 0.0f;
				bubble.y = 0.0f;
				bubble.setOrientation(orientation, parent);
				bubble.shiftY += offsetY;
				bubble.shiftX += offset;
				bubble.setDelay(delay);
				parent.onClick += bubble.onPClick;
				_bubbles.Add(bubble);
			}
		}

		public JsonObject toJSON(){
			JsonObject json = new JsonObject();
			JsonArray finishArray = new JsonArray();
			for(int i = 0; i < _finished.Length; i++){
				finishArray.Add(_finished[i]);
			}
			JsonArray compArray = new JsonArray();
			for(int i = 0; i < _completedActions.Length; i++){
				compArray.Add(_completedActions[i]);
			}
			json.Add("finished", finishArray);
			json.Add("complete", compArray);
			return json;
		}

		/// <summary>
		/// Copies entries by position. Shorter arrays leave the remaining windows unchanged, and an
		/// array longer than 8 throws.
		/// </summary>
		public void fromJSON(JsonObject json){
			JsonArray fConv = json["finished"] as JsonArray;
			for(int i = 0; i < fConv.Count; i++){
				_finished[i] = (bool) fConv[i];
			}
			JsonArray cConv = json["complete"] as JsonArray;
			for(int i = 0; i < cConv.Count; i++){
				_completedActions[i] =  (int) cConv[i];
			}
		}

		BaseGUiContainer getWindow(int id){
			BaseGUiContainer b = null;
			switch(id){
			case(PARTY_WINDOW):
				b = PartyWindow.shared;
				break;
			case(INVENTORY_WINDOW):
				b = InventoryWindow.shared;
				break;
			case(SHOP_WINDOW):
				b = ShopWindow.shared;
				break;
			case(SKILL_WINDOW):
				b = SkillWindow.shared;
				break;
			case(QUEST_WINDOW):
				b = QuestWindow.shared;
				break;
			case(BONUS_WINDOW):
				b = ActionWindow.shared;
				break;
			case(FREE_STAR_WINDOW):
				b = FreeStarsWindow.shared;
				break;
			case(BATTLE_BAG_WINDOW):
				b = BattleBag.shared;
				break;
			}
			return b;
		}

		public void update(int delta){
		}
	}
}

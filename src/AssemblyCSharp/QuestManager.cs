/*
 * Tracks quest progress as three lists: every known quest, the ones currently active, and the ones
 * finished. Game events come in through eventOccured, which marks matching active quests
 * completed. giveReward then pays out, moves the quest from active to completed and activates its
 * follow-ups. toJSON and fromJSON save and restore progress by quest id. Loading looks every id up
 * in the master list, so that list must already be filled. Most changes end by pushing state
 * through Mainn.net.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;




namespace AssemblyCSharp
{
	public class QuestManager
	{
		private static QuestManager _instance;

		/// <summary>
		/// Master list of all quests; activation and loading resolve ids only against this list, so
		/// an id absent here is ignored.
		/// </summary>
		public List<Quest> quests;
		public List<Quest> activeQuests;
		/// <summary>
		/// Activation skips any id found here, so a finished quest is not reactivated.
		/// </summary>
		public List<Quest> completed_quests;

		
		private QuestManager () {
			quests = new List<Quest>();
			activeQuests = new List<Quest>();
			completed_quests = new List<Quest>();
		}
		
		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		public static QuestManager shared {
			get {
				if (_instance == null) {
					_instance = new QuestManager();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Returns the first quest with the id, or null when none matches.
		/// </summary>
		public Quest getQuest(List<Quest> qList, int id) {
			Quest found = null;
			int index = 0;
			while (found == null && index < qList.Count) {
				if (qList[index].id == id) {
					found = qList[index];
				}
				else index++;
			}
			return found;
		}

		/// <summary>
		/// Steps keyed on the player's updated counter; the first block runs first, so with quest
		/// 14 completed and updated at 3, it sets updated to 5 and the second block (which needs
		/// below 4) is then skipped.
		/// </summary>
		public void onFirstOpen()
		{
			if (contains(completed_quests, 14) && GameDataCeeper.you.updated < 5)
			{
				Quest q = getQuest(quests, 14);
				activateQuests(q);
				GameDataCeeper.openDifficult = 0;
				GameDataCeeper.you.updated = 5;
				Mainn.net.send_json();
			}
			if (GameDataCeeper.you.updated < 4)
			{
				if (contains(completed_quests, 55))
				{
					Quest q = getQuest(quests, 55);
					activateQuests(q);
				}
				if (contains(completed_quests, 106))
				{
					Quest q = getQuest(quests, 106);
					activateQuests(q);
				}
				if (GameDataCeeper.you.level > 5)
				{
					GameDataCeeper.openDifficult = 1;
				}
				GameDataCeeper.you.updated = 4;
				Mainn.net.send_json();
			}
		}
		
		public void giveReward(Quest quest) {
			GameDataCeeper.goldCount += quest.rewardGold;
			GameDataCeeper.you.mifril += quest.rewardMifril;
			GameDataCeeper.you.mifrilTotal += quest.rewardMifril;
			GameDataCeeper.you.starsTotal += quest.rewardStars;
			GameDataCeeper.you.stars += quest.rewardStars;
			
			foreach (Item item in quest.rewardItems) {
				GameDataCeeper.you.inventory.addItem(item, 1);
			}
			
			foreach (Item item in quest.rewardShop) {
				Shop.shared.addItem(item);
			}
			
			// Walks backwards so RemoveAt does not shift entries still to be checked. A quest that
			// is not active is not added to completed, yet the rewards above are still paid.
			for (int i = activeQuests.Count - 1; i > -1; i--)
				if (activeQuests[i].Equals(quest)) {
					activeQuests.RemoveAt(i);
					completed_quests.Add(quest);
				}
			
			activateQuests(quest);
			
			for (int i = 0; i < quest.promos.Length; i++)
				PromoManager.shared.addPromo(quest.promos[i]);
			
			Mainn.net.send_player(GameDataCeeper.you);
			Mainn.net.send_json();
		}
		
		/// <summary>
		/// Returns early on repeat calls, so the sound and UI flags fire once; this only flags the
		/// quest, and payment happens in giveReward.
		/// </summary>
		public void questComplete(Quest quest) {
			if (quest.completed) return;
			
			SoundManager.playSound("quest_complete");
			
			quest.completed = true;
			QuestInfo.shared.qcomplete = true;
			PartyWindow.shared.leftPanel.qcomplete = true;
			Mainn.net.send_json();
		}
		
		/// <summary>
		/// A negative difficulty counts as 0. A level event runs checkLevel once per active quest,
		/// whatever that quest's type.
		/// </summary>
		public void eventOccured(Quest.Types qEvent, int value) {
			int diff = GameDataCeeper.you.difficult;
			if (diff < 0) diff = 0;
			foreach (Quest quest in activeQuests) {
				if (qEvent.Equals(Quest.Types.level))
					checkLevel(value);
				else if (quest.type.Equals(qEvent) && quest.difficult == diff) {
					if (quest.type.Equals(Quest.Types.unit)) {
						// Tens digits give the slot and the last digit the required upgrade level.
						// For value 34, pos is 3 and needLevel is 4, so digit 3 of buyMask must be
						// 1 and digit 3 of upMask at least 4. A value of 7 becomes 70, meaning
						// slot 7 at level 0. A slot above 9, as from 123, falls back to 0.
						int requestValue = quest.value;
						if (requestValue < 10) requestValue *= 10;
						int pos = requestValue / 10;
						int needLevel = requestValue % 10;
						if (pos > 9) pos = 0;
						int buyMask = GameDataCeeper.you.buyMask;
						int upMask = GameDataCeeper.you.upMask;
						for (int i = 0; i < pos; i++) {
							buyMask /= 10;
							upMask /= 10;
						}
						buyMask %= 10;
						upMask %= 10;
						if (buyMask == 1 && upMask >= needLevel) questComplete(quest);
					}
					else if (quest.type.Equals(Quest.Types.item)) {
						if (quest.value == value) questComplete(quest);
					}
					else if (quest.type.Equals(Quest.Types.session)) {
						if (quest.value <= value) questComplete(quest);
					}
					else if (quest.value < value) questComplete(quest);
				}
			}
		}
		
		private void checkLevel(int value) {
			foreach (Quest quest in activeQuests) {
				if (quest.type.Equals(Quest.Types.level) && !quest.completed) {
					// The needed level grows by 10 per difficulty step: value 5 at difficulty 2
					// needs level 25.
					int needValue = quest.value + quest.difficult * 10;
					if (needValue <= value)
						questComplete(quest);
				}
			}
		}
		
		/// <summary>
		/// Returns true for any quest not yet completed, even one already active; that case still
		/// resets startSession and fresh. Session, unit and level quests are checked straight away,
		/// so they can complete at once.
		/// </summary>
		public bool activateQuest(Quest quest) {
			bool qnew = false;
			if (!contains(completed_quests, quest.id)) {
				quest.startSession = GameDataCeeper.session;
				quest.fresh = true;
				if (!contains(activeQuests, quest.id)) activeQuests.Add(quest);
				qnew = true;
				
				if (quest.type.Equals(Quest.Types.session)) {
					eventOccured(quest.type, GameDataCeeper.session);
				}
				if (quest.type.Equals(Quest.Types.unit)) {
					eventOccured(quest.type, quest.value);
				}
				if (quest.type.Equals(Quest.Types.level)) {
					checkLevel(GameDataCeeper.you.maxLevel);
				}
			}
			return qnew;
		}
		
		/// <summary>
		/// Activates quests whose ids appear in next. The UI's new flags are raised only if at
		/// least one activation returned true.
		/// </summary>
		public void activateQuests(List<int> next) {
			bool qnew = false;
			for (int i = 0; i < next.Count; i++)
				for (int j = quests.Count-1; j > -1; j--) {
					Quest q = quests[j];
					if (q.id == next[i]) {
						qnew |= activateQuest(q);
					}
				}
			
			if (qnew) {
				QuestInfo.shared.qnew = true;
				PartyWindow.shared.leftPanel.qnew = true;
			}
		}
		
		/// <summary>
		/// Same as the id-list overload, using the quest's own next ids.
		/// </summary>
		public void activateQuests(Quest q) {
			bool qnew = false;
			for (int i = 0; i < q.next.Length; i++)
				for (int j = quests.Count-1; j > -1; j--) {
					Quest qt = quests[j];
					if (qt.id == q.next[i]) {
						qnew |= activateQuest(qt);
					}
				}
			
			if (qnew) {
				QuestInfo.shared.qnew = true;
				PartyWindow.shared.leftPanel.qnew = true;
			}
		}
		
		/// <summary>
		/// Activates every quest whose activateSession equals the given session.
		/// </summary>
		public void activateQuests(int session) {
			bool qnew = false;
			for (int j = quests.Count-1; j > -1; j--) {
				Quest qt = quests[j];
				if (qt.activateSession == session) {
					qnew |= activateQuest(qt);
				}
			}
			
			if (qnew) {
				QuestInfo.shared.qnew = true;
				PartyWindow.shared.leftPanel.qnew = true;
			}
		}
		
		public void unfresh(int id) {
			for (int i = 0; i < activeQuests.Count; i++)
				if (activeQuests[i].id == id) activeQuests[i].fresh = false;
		}
		
		/// <summary>
		/// Keeps the master list and its quests' flags; only progress lists are emptied.
		/// </summary>
		public void clear() {
			activeQuests.Clear();
			completed_quests.Clear();
		}
		
		/// <summary>
		/// Active quests also present in completed are left out; completed quests are stored as
		/// bare ids.
		/// </summary>
		public JsonObject toJSON() {
			JsonObject General = new JsonObject();
			
			JsonArray a_quests = new JsonArray();
			foreach (Quest q in activeQuests)
				if (!contains(completed_quests, q.id)) {	
					JsonObject jsonQuest = new JsonObject();
					jsonQuest.Add("id", q.id);
					jsonQuest.Add("start", q.startSession);
					jsonQuest.Add("completed", q.completed);
					jsonQuest.Add("fresh", q.fresh);
					a_quests.Add(jsonQuest);
				}
			General.Add("a_quests", a_quests);
			
			a_quests = new JsonArray();
			foreach (Quest q in completed_quests) {
				a_quests.Add(q.id);
			}
			General.Add("c_quests", a_quests);
			
			return General;
		}

		public bool contains(List<Quest> quests, int id)
		{
			bool rez = false;
			foreach (Quest q in quests)
			{
				if (q.id == id)
					rez = true;
			}
			return rez;
		}

		public bool questIsComplete(int quest_id)
		{
			for (int i = 0; i < completed_quests.Count; i++)
			{
				if (completed_quests[i].id == quest_id)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Reads the shape toJSON writes. A missing fresh defaults to true and a missing completed
		/// to false, and any loaded completed quest raises the UI complete flags.
		/// </summary>
		public void fromJSON(JsonObject json) {
			JsonArray a_quests = json["a_quests"] as JsonArray;
			activeQuests.Clear();
			for (int i = 0; i < a_quests.Count; i++) {
				JsonObject q = a_quests[i] as JsonObject;
				for (int j = quests.Count-1; j > -1; j--) {
					Quest quest = quests[j];
					if (quest.id == (int)q["id"]) {
						quest.startSession = (int) q["start"];
						if (q.ContainsKey("fresh"))
							quest.fresh = (bool)q["fresh"]; else quest.fresh = true;
						if (q.ContainsKey("completed")){
							quest.completed = (bool)q["completed"];
						} else quest.completed = false;
						
						if (quest.completed) {
							QuestInfo.shared.qcomplete = true;
							PartyWindow.shared.leftPanel.qcomplete = true;
						}
						activeQuests.Add(quest);
					}
				}
			}
			
			// Removes duplicate ids, keeping the earliest entry.
			for (int j = activeQuests.Count-1; j > -1; j--)
				for (int i = activeQuests.Count - 1; i > j; i--)
					if (activeQuests[j].id == activeQuests[i].id)
						activeQuests.RemoveAt(i);
			
			a_quests = json["c_quests"] as JsonArray;
			completed_quests.Clear();
			List<int> nSet = new List<int>();
			for (int i = 0; i < a_quests.Count; i++) {
				nSet.Add((int)a_quests[i]);
			}
			
			// Each completed id is resolved from the master list, and an active quest with that id
			// is moved out of the active list.
			foreach (int id in nSet) {
				for (int j = 0; j < quests.Count; j++)
					if (quests[j].id == id&& !contains(completed_quests, id))
						completed_quests.Add(quests[j]);
				for (int i = 0; i < activeQuests.Count; i++)
					if (activeQuests[i].id == id) {
						if (!contains(completed_quests, id))
							completed_quests.Add(activeQuests[i]);
						activeQuests.RemoveAt(i);
					}
			}
		}
		
	}
}

/*
 * Drives two day-based rewards, a daily login bonus held in an EveryDayBonus and a periodic free
 * star held in a FreeStar, through one lazily created shared instance. showBonus and showFreeStar
 * compare GameDataCeeper.curDay with stored days, advance or restart a cycle, and open the
 * matching windows. The grant methods credit GameDataCeeper.you and send the player and state
 * through Mainn.net.
 */
using System;
using System.Json;
using UnityEngine;

namespace AssemblyCSharp
{
	public class ActionManager
	{
		private static ActionManager _instance;

		EveryDayBonus _bonus;
		FreeStar _fstar;
		public JsonArray rewards;

		public ActionManager ()
		{
			rewards = new JsonArray ();
			_bonus = new EveryDayBonus ();
			_fstar = new FreeStar ();
		}

		public int bonusDay {
			get {
				return _bonus.day;
			}
		}

		public static ActionManager shared {
			get {
				if (_instance == null) {
					_instance = new ActionManager ();
				}
				return _instance;
			}
		}

		public int ultimateBonusDay;

		/// <summary>
		/// Scans all rewards and returns the last entry whose day matches. If nothing matches, it
		/// returns a new empty object without type or value keys.
		/// </summary>
		public JsonObject getRewardInfo(int day){
			var rInfo = new JsonObject ();

			for(int i = 0; i < rewards.Count; i++){
				if((int)rewards[i]["day"] == day){
					rInfo = rewards[i] as JsonObject;
				}
			}
			return rInfo;
		}

		/// <summary>
		/// Acts only when no cycle is running. Setting lastBonusDay to yesterday makes the next
		/// showBonus see a gap of exactly 1. For example, curDay 20 gives start 20, lastBonusDay 19
		/// and day 0.
		/// </summary>
		public void startBonus(){
			if (!_bonus.started) {
				_bonus.started = true;
				_bonus.finished = false;
				_bonus.finish = 0;
				_bonus.start = GameDataCeeper.curDay;
				GameDataCeeper.lastBonusDay = GameDataCeeper.curDay - 1;
				_bonus.day = 0;
				Mainn.net.send_json();
			}
		}

		/// <summary>
		/// Type mifril or star adds value to both the spendable and the total counter. Type item
		/// uses value as an item id and adds one copy. Any other type grants nothing.
		/// </summary>
		public void addReward(){
			var r = getRewardInfo(_bonus.day);
			string rewardType = (string) r["type"];
			int value = (int) r["value"];
			if (rewardType.Equals("mifril")) {
				GameDataCeeper.you.mifril += value;
				GameDataCeeper.you.mifrilTotal += value;
			}
			if (rewardType.Equals("star")) {
				GameDataCeeper.you.stars += value;
				GameDataCeeper.you.starsTotal += value;
			}
			if (rewardType.Equals("item")) {
				var it = GameDataCeeper.getItem(value);
				Item i = new Item(it);
				GameDataCeeper.you.inventory.addItem(i, 1);
			}
		}

		public void getBonus(){
			addReward();
			Mainn.net.get_bonus ();
			GameDataCeeper.lastBonusDay = GameDataCeeper.curDay;
			Mainn.net.send_player (GameDataCeeper.you);
			Mainn.net.send_json ();
		}

		/// <summary>
		/// With a running cycle, a one-day gap moves _bonus.day to the next day and opens it if the
		/// day is within ultimateBonusDay. Passing that limit, or a gap over one day, restarts the
		/// cycle and recurses; the recursion reaches the one-day branch because startBonus set
		/// lastBonusDay to yesterday. A gap of 0 returns false.
		/// </summary>
		public bool showBonus(){
			bool show = false;
			if (ActionWindow.shared.opened) {
				show = true;
			} else {
				if (_bonus.started && !_bonus.finished) {
					int diff = GameDataCeeper.curDay - GameDataCeeper.lastBonusDay;
					if (diff == 1) {
						_bonus.day++;
						if (_bonus.day <= ultimateBonusDay) {
							ActionWindow.shared.setDay (_bonus.day);
							ActionWindow.shared.open (false);
							show = true;
						} else {
							_bonus.start = 0;
							_bonus.started = false;
							startBonus ();
							show = showBonus ();
						}
					} else if (diff > 1) {
						_bonus.started = false;
						startBonus ();
						show = showBonus ();
					} else if (diff == 0) { //already daily bonus

					}
				} else if (_bonus.finished) {
					_bonus.start = 0;
					_bonus.started = false;
					startBonus();
					show = showBonus();
				}
			}
			return show;
		}

		public bool showBonusBtn(){
			bool show = false;
			if (_bonus.started && !_bonus.finished) {
				show = true;
			}
			return show;
		}

		public void getFreeStar(bool star){
			if (star) {
				GameDataCeeper.you.starsTotal++;
				GameDataCeeper.you.stars++;
			} else {
				GameDataCeeper.you.mifril += 50;
				GameDataCeeper.you.mifrilTotal += 50;
			}
			_fstar.get = true;
			_fstar.getDay = GameDataCeeper.curDay;
			Mainn.net.send_player(GameDataCeeper.you);
			Mainn.net.send_json ();
			PartyWindow.shared.updateState();
		}

		/// <summary>
		/// The offer begins only once GameDataCeeper.session reaches 4. After a claim, it reappears
		/// with the cycle number raised once curDay minus getDay reaches FreeStar.cicleLength.
		/// Cycle 1 sets the window and button type to true, and later cycles set it to false.
		/// </summary>
		public bool showFreeStar(){
			bool show = false;
			if (_fstar.started && !_fstar.finished) {
				if (_fstar.get) {
					int diff = GameDataCeeper.curDay - _fstar.getDay;
					if (diff >= FreeStar.cicleLength) {
						_fstar.cicle++;
						_fstar.get = false;
						show = showFreeStar();
					}
				} else {
					if (_fstar.cicle == 1) {
						FreeStarsWindow.shared.setType(true);
						PartyWindow.shared.setFreeButtonType(true);
					} else {
						FreeStarsWindow.shared.setType(false);
						PartyWindow.shared.setFreeButtonType(false);
					}
					show = true;
				}
			} else if (!_fstar.started && GameDataCeeper.session >= 4) {
				if (_fstar.cicle == 0) {
					_fstar.get = false;
					_fstar.cicle = 1;
					_fstar.started = true;
					_fstar.start = GameDataCeeper.curDay;
				}
				show = showFreeStar ();
			}
			return show;
		}

		public JsonObject toJSON(){
			JsonObject o = new JsonObject ();
			JsonObject b = _bonus.toJSON ();
			o.Add ("every_day_bonus", b);
			JsonObject f = _fstar.toJSON ();
			o.Add ("free_star", f);
			return o;
		}

		public void fromJSON(JsonObject json){
			JsonObject bonus = json ["every_day_bonus"] as JsonObject;
			_bonus.fromJSON (bonus);
			JsonObject fstar = json ["free_star"] as JsonObject;
			_fstar.fromJSON (fstar);
		}
	}

}

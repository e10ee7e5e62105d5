/*
 * Builds a quest from one config JsonObject in the constructor: localized texts and numbers are
 * read directly, id lists become int arrays through toInts, and item id lists become new Item
 * objects through toItems.
 */
using System;
using System.Collections.Generic;
using System.Json;

namespace AssemblyCSharp
{
	// One quest from the quests config; startSession, fresh and completed are run-time state.
	public class Quest
	{
		public enum Types { item, level, session, unit }

		public int id;
		public Types type;
		public string name;
		public string description;
		public int value;
		public int difficult;
		public bool completed;
		public bool fresh;
		public int startSession;
		public int activateSession;
		public int[] next;
		public int[] promos;
		public int rewardGold;
		public int rewardMifril;
		public int rewardStars;
		public List<Item> rewardItems;
		public List<Item> rewardShop;

		public Quest (JsonObject json)
		{
			// Same prefixes as Item.init: "de_" for german, none for russian, "en_" otherwise.
			string lang = "en_";
			switch(Strings.language){
				case "english": lang = "en_"; break;
				case "german": lang = "de_"; break;
				case "russian": lang = ""; break;
			}
			id = (int)json["id"];
			type = (Types)(int)json["type"];
			name = (string)json[lang+"name"];
			description = (string)json[lang+"description"];
			value = (int)json["value"];
			difficult = (int)json["difficult"];
			// The config key "session" fills activateSession; completed, fresh and startSession
			// are left false and 0.
			activateSession = (int)json["session"];
			next = toInts(json["next"] as JsonArray);
			promos = toInts(json["promos"] as JsonArray);
			rewardGold = (int)json["gold"];
			rewardMifril = (int)json["mifril"];
			rewardStars = (int)json["stars"];
			rewardItems = toItems(json["items"] as JsonArray);
			rewardShop = toItems(json["shop"] as JsonArray);
		}

		private static int[] toInts(JsonArray arr){
			int[] res = new int[arr.Count];
			for(int i=0; i < arr.Count; i++){
				res[i] = (int)arr[i];
			}
			return res;
		}

		private static List<Item> toItems(JsonArray arr){
			List<Item> res = new List<Item>();
			for(int i=0; i < arr.Count; i++){
				// Each entry is an item id; a new Item is built from the JsonObject that
				// GameDataCeeper.getItem returns, so no two quests share Item objects.
				res.Add(new Item(GameDataCeeper.getItem((int)arr[i])));
			}
			return res;
		}
	}
}

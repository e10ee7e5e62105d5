/*
 * Builds an item from a config JsonObject or from explicit values; use passes its type and a troop
 * to Battle.shared.useItem.
 */
using System;
using System.Json;

namespace AssemblyCSharp
{
	// One item: display data and prices from the items config; count and posInBag are used by Bag.
	public class Item
	{
		public enum Types { dmg5, dmg10, hp20, hp40, neh1, neh2, gold100, gold250, refresh, restart, undo, resurrection }

		public Types type;
		public string name = string.Empty;
		public string description = string.Empty;
		public string icon = string.Empty;
		public int count = 1;
		public int mifrilCost;
		public int vkCost;
		public int posInBag = -1;

		public Item ()
		{
		}

		public Item (JsonObject json)
		{
			init(json);
		}

		public void init(JsonObject json){
			// Picks the key prefix for localized text: german reads "de_name", russian plain
			// "name", english and any other language "en_name".
			string lang = "en_";
			switch(Strings.language){
				case "english": lang = "en_"; break;
				case "german": lang = "de_"; break;
				case "russian": lang = ""; break;
			}
			// The type is stored as its index in Types, e.g. 2 is hp20; count and posInBag keep
			// their defaults 1 and -1.
			type = (Types)(int)json["type"];
			icon = (string)json["icon"];
			name = (string)json[lang+"name"];
			description = (string)json[lang+"description"];
			mifrilCost = (int)json["mifril_cost"];
			vkCost = (int)json["vk_cost"];
		}

		public void init(Types type, string name, string description, int count, int mifrilCost, int vkCost, int posInBag){
			this.type = type;
			this.name = name;
			this.description = description;
			this.count = count;
			this.mifrilCost = mifrilCost;
			this.vkCost = vkCost;
			this.posInBag = posInBag;
		}

		public void use(Troop troop){
			Battle.shared.useItem(type, troop);
		}
	}
}

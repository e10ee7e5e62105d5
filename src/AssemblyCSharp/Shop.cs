using System.Collections.Generic;
using System.Json;
using UnityEngine;

namespace AssemblyCSharp
{
	// Items unlocked for sale (quest rewards). Saved as {"items":[type,...]}.
	public class Shop
	{
		private static Shop _instance;

		private List<Item> _items;

		private Shop ()
		{
			_items = new List<Item>();
		}

		public static Shop shared {
			get {
				if (_instance == null) {
					_instance = new Shop();
				}
				return _instance;
			}
		}

		public int count{
			get{
				return _items.Count;
			}
		}

		public Item getItem(int pos){
			return _items[pos];
		}

		public void addItem(Item item){
			_items.Add(item);
		}

		/// <summary>
		/// Mifril buys go straight to the inventory. Money buys only ask the page for the order;
		/// Mainn.onItemBuy (product = type + 8, type 11 as 48) grants the item when it reports back.
		/// </summary>
		public void buyItem(Item item, bool isMifril){
			if(isMifril){
				GameDataCeeper.you.mifril -= item.mifrilCost;
				GameDataCeeper.you.inventory.addItem(item);
				QuestManager.shared.eventOccured(Quest.Types.item, (int)item.type);
			}else{
				int id = (int)item.type + 8;
				if(id == 19) id = 48;
				Application.ExternalCall("order", id);
			}
		}

		public void clear(){
			_items.Clear();
		}

		public JsonObject toJSON(){
			JsonArray jitems = new JsonArray();
			for(int i=0; i < _items.Count; i++){
				jitems.Add((int)_items[i].type);
			}
			JsonObject json = new JsonObject();
			json.Add("items", jitems);
			return json;
		}

		public void fromJSON(JsonObject json){
			JsonArray jitems = json["items"] as JsonArray;
			_items.Clear();
			for(int i=0; i < jitems.Count; i++){
				_items.Add(new Item(GameDataCeeper.getItem((int)jitems[i])));
			}
		}
	}
}

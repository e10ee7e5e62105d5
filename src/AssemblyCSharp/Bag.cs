/*
 * Holds a slot-limited list of Item objects, filled through addItem from raw type ids
 * (refreshBag), from saved JSON (fromJSON) or directly, and written back out by toJSON. Each
 * stored item keeps its list index in posInBag, which removeItem relies on and rewrites after a
 * removal. maxCount is the stack limit checked when merging same-type items.
 */
using System;
using System.Collections.Generic;
using System.Json;

namespace AssemblyCSharp
{
	public class Bag
	{
		public int slots;
		private List<Item> _items;
		public int maxCount;

		public Bag (int slots)
		{
			this.slots = slots;
			_items = new List<Item>();
			maxCount = 1;
		}

		public int count{
			get{
				return _items.Count;
			}
		}

		/// <summary>
		/// Replaces the contents. slots is set first so that addItem checks the new limit. Each id
		/// is resolved through GameDataCeeper.getItem, and any item that addItem rejects is
		/// dropped.
		/// </summary>
		public void refreshBag(int _slots, int[] jItems){
			slots = _slots;
			_items.Clear();
			for(int i=0; i < jItems.Length; i++){
				Item it = new Item();
				it.init(GameDataCeeper.getItem(jItems[i]));
				addItem(it);
			}
		}

		public Item getItem(int pos){
			return _items[pos];
		}

		/// <summary>
		/// Stacks onto the first same-type entry below maxCount, else takes a free slot; returns
		/// false when full. An empty bag always accepts, even with 0 slots. A stacked item adds its
		/// count and is not stored itself.
		/// </summary>
		public bool addItem(Item item){
			bool okai = false;
			if(_items.Count > 0){
				for(int i=0; i < _items.Count; i++){
					if(!okai){
						if((_items[i].type.Equals(item.type))&&(_items[i].count < maxCount)){
							_items[i].count += item.count;
							okai = true;
						}
					}
				}
				if(!okai){
					if(_items.Count < slots){
						item.posInBag = _items.Count;
						_items.Add(item);
						okai = true;
					}
				}
			}else{
				item.posInBag = _items.Count;
				_items.Add(item);
				okai = true;
			}
			return okai;
		}

		/// <summary>
		/// Finds the entry by posInBag. A count above 1 is decremented in place; otherwise the item
		/// is removed and every remaining item's posInBag is renumbered to its new index. A
		/// negative posInBag does nothing.
		/// </summary>
		public void removeItem(Item item){
			int pos = item.posInBag;
			if(pos >= 0){
				if(_items[pos].count > 1){
					_items[pos].count--;
				}else{
					_items.Remove(item);
					for (int i=0; i < _items.Count; i++) {
						_items[i].posInBag = i;
					}
				}

			}

		}

		public JsonObject toJSON(){
			JsonArray jitems = new JsonArray();
			for(int i=0; i < count; i++){
				Item it = getItem(i);
				JsonObject obj = new JsonObject();
				obj.Add("type", (int)it.type);
				obj.Add("count", it.count);
				jitems.Add(obj);
			}
			JsonObject json = new JsonObject();

			json.Add("slots", slots);
			json.Add("items", jitems);
			return json;
		}

		/// <summary>
		/// Accepts each entry either as an object with type and count or as a bare type number
		/// meaning count 1. Current contents are not cleared, so loaded entries merge through
		/// addItem.
		/// </summary>
		public void fromJSON(JsonObject json){
			slots = (int)json["slots"];
			JsonArray jitems = json["items"] as JsonArray;
			for(int i=0; i < jitems.Count; i++){
				if(jitems[i] is JsonObject){
					JsonObject jitem = jitems[i] as JsonObject;
					int type = (int)jitem["type"];
					int count = (int)jitem["count"];

					Item item = new Item();
					item.init(GameDataCeeper.getItem(type));
					item.count = count;
					addItem(item);
				}else{
					int type = (int)jitems[i];
					Item item = new Item();
					item.init(GameDataCeeper.getItem(type));
					item.count = 1;
					addItem(item);
				}
			}
		}

		public void clear(){
			_items.Clear();
			slots = 2;
			maxCount = 1;
		}
	}
}

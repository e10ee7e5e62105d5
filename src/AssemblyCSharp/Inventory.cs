/*
 * Counts items per Item.Types in a dictionary rather than storing Item objects. Every add, remove
 * and count overload works on the type alone, and toJSON and fromJSON turn the map into an array
 * of type/count objects and back.
 */
using System;
using System.Collections.Generic;
using System.Json;

namespace AssemblyCSharp
{
	public class Inventory
	{
		protected Dictionary<Item.Types, int> _items;

		public Inventory ()
		{
			_items = new Dictionary<Item.Types, int>();
		}

		public Dictionary<Item.Types, int> items{
			get{
				return _items;
			}
		}

		public void addItem(Item item, int count = 1){
			if(_items.ContainsKey(item.type)){
				int c = _items[item.type];
				c+= count;
				_items[item.type] = c;
			}else{
				_items.Add(item.type, count);
			}
		}
		public void addItem(Item.Types type, int count = 1){
			if(_items.ContainsKey(type)){
				int c = _items[type];
				c+= count;
				_items[type] = c;
			}else{
				_items.Add(type, count);
			}
		}

		/// <summary>
		/// Acts only on types that Enum.GetName recognises. The count drops by one, and the key is
		/// deleted once it reaches 0 or below, so a later getItemCount returns -1.
		/// </summary>
		public void removeItem(Item item){
			string name = Enum.GetName(typeof(Item.Types), item.type);
			if( name != null && !name.Equals(string.Empty)){
				if(_items.ContainsKey(item.type)){
					_items[item.type]--;
					if(_items[item.type] <= 0){
						items.Remove(item.type);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the Item overload, this keeps the key and clamps the count at 0, so getItemCount
		/// then returns 0 rather than -1.
		/// </summary>
		public void removeItem(Item.Types type){
			string name = Enum.GetName(typeof(Item.Types), type);
			if( name != null && !name.Equals(string.Empty)){
				if(_items.ContainsKey(type)){
					_items[type]--;
					if(_items[type] < 0){
						_items[type] = 0;
					}
				}
			}
		}

		/// <summary>
		/// Returns -1 when the type was never added or has been removed, which separates an absent
		/// type from a count of 0.
		/// </summary>
		public int getItemCount(Item item){
			if(_items.ContainsKey(item.type)){
				return _items[item.type];
			}else{
				return -1;
			}
		}
		public int getItemCount(Item.Types type){
			if(_items.ContainsKey(type)){
				return _items[type];
			}else{
				return -1;
			}
		}

		public JsonObject toJSON(){
			JsonArray jitems = new JsonArray();
			foreach(Item.Types item in items.Keys){
				JsonObject jitem = new JsonObject();
				jitem.Add("type", (int)item);
				jitem.Add("count", items[item]);
				jitems.Add(jitem);
			}
			JsonObject json = new JsonObject();
			json.Add("items", jitems);

			return json;
		}

		/// <summary>
		/// Clears first, then re-adds each entry through addItem; a type that appears twice in the
		/// array has its counts summed.
		/// </summary>
		public void fromJSON(JsonObject json){
			JsonArray jitems = json["items"] as JsonArray;
			_items.Clear();
			for(int i=0; i < jitems.Count; i++){
				JsonObject jitem = jitems[i] as JsonObject;
				int type = (int)jitem["type"];
				addItem((Item.Types)type, (int)jitem["count"]);
			}
		}

		public void clear(){
			_items.Clear();
		}
	}
}

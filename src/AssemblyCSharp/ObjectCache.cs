/*
 * Pools game objects by name in a static dictionary of lists, so the constructor must run before
 * any static call. addToCache appends, and getObject takes the oldest entry or null. clearCache
 * passes each pooled object to Mainn.removeGameObject and empties the lists but keeps the keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	public class ObjectCache
	{
		public static Dictionary<string, CacheList> cache;
		public ObjectCache ()
		{
			cache = new Dictionary<string, CacheList>();
		}
		public static void addToCache(GameObject obj){
			if (!cache.ContainsKey(obj.name)) {
				CacheList l = new CacheList();
				l.list.Add(obj);
				cache.Add(obj.name, l);
			}else{
				CacheList l = cache[obj.name];
				l.list.Add(obj);
			}
		}
		public static GameObject getObject(string s){
			if (!cache.ContainsKey(s)) {
				return null;
			}
			CacheList list = cache [s];
			if(list.list.Count <= 0){
				return null;
			}
			// An entry that is not a GameObject yields null here but is still removed.
			GameObject obj = list.list[0] as GameObject;
			list.list.RemoveAt(0);
			return obj;
		}
		public static void clearCache(){
			foreach (string key in cache.Keys) {
				CacheList l = cache[key];
				emptyCacheList(l);
				l.list.Clear();
			}
		}
		public static void emptyCacheList(CacheList l){
			for(int i = 0; i < l.list.Count; ++i){
				Mainn.shared.removeGameObject(l.list[i] as GameObject);
			}
		}
	}
}

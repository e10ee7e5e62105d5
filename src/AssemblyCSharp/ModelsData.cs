/*
 * Loads a shared table of model descriptions once. The constructor resets the static state and
 * starts the request; static update, polled by the caller, parses the reply into a name-keyed
 * dictionary when it is done. getData is usable only after that.
 */
using UnityEngine;
using System.Json;
using System.Collections.Generic;

namespace AssemblyCSharp {
	public class ModelsData {
		
		static bool _complete = false;
		static WWW _loader = null;
		static Dictionary<string, JsonObject> models;
		
		public ModelsData (){
			_complete = false;
			models = new Dictionary<string, JsonObject> ();
			_loader = new WWW ("https://assets.example/"+Config.server+"/models_data.txt?a"+((int)(UnityEngine.Random.value*1000)).ToString());
		}
		public static void update(){
				if(_loader == null && !_complete){
					return;
				}
				if(!_complete && _loader.isDone){
					onLoad();
					_complete = true;
				} 
		}
		private static void onLoad(){
			string responce = _loader.text;
			JsonObject model_data = JsonValue.Parse(responce) as JsonObject;
			
			JsonArray data = model_data["models"] as JsonArray;
			for (int i = 0; i < data.Count; i ++) {
				JsonObject single_data = data[i] as JsonObject;
				// Add throws if two entries share a name.
				models.Add((string)single_data["name"], single_data);
			};
			
			_loader = null;
		}
		public static JsonObject getData(string name){
			return models[name];
		}
	}
}

/*
 * Shows a centered loading screen and loads a level's models one at a time. The constructor
 * requests the level's model list. Once that list arrives, update, called each frame, parses it
 * and drives one CustomLoader per model, registering each finished bundle. Models whose prefab is
 * already registered are skipped. After the last model it waits until 2000 ms of frame deltas have
 * passed, clears the fog and fires onComplete.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Json;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class LevelLoader
	{
		private ImageSprite _text;
		private ImageSprite _bg;
		private ImageSprite _runes;
		private float _end_width;
		private float _start_height;
		private ImageBar _progress;
		private float _loader_progress;

		public BaseGUiContainer container;
		
		private int _index;
		private JsonArray _mdl_data;
		
		private CustomLoader _current_loader;
		private List<CustomLoader> _loaders;
		private List<CustomLoader> _complete;
		
		/// <summary>
		/// Minimum display time in ms, reduced by Mainn.delta on every update; it can go negative.
		/// </summary>
		public int _elapsed;
		public bool load_complete;
		/// <summary>
		/// Set when every model is done but _elapsed is still positive; update then only retries
		/// loadModel each frame.
		/// </summary>
		private bool _wait_elapsed;
		
		private bool _load_started;
		private bool _text_load_complete;
		private WWW _www;
		
		public delegate void MethodContainer(object sender);
		public event MethodContainer onComplete;
		
		public LevelLoader (string url)
		{
			_index = 0;
			
			_bg = ImageSpriteStack.getImageSprite("load_bg");
			_bg.image.type = Image.Type.Tiled;
			if(Mainn._fullscreen){
				_bg.width = Screen.currentResolution.width;
				_bg.height = Screen.currentResolution.height;
			}else{
				_bg.width = 1920;
				_bg.height = GameDataCeeper.default_height;
			}
			_bg.mouseEnabled = true;
			
			container = new BaseGUiContainer ("");
			container.width = _bg.width;
			container.height = _bg.height;
			
			_runes = ImageSpriteStack.getImageSprite ("loadrect");
			_runes.x = (_bg.width - _runes.width)/2;
			_runes.y = (_bg.height-_runes.height)/2;
			container.addChild (_runes, false);
			
			_progress = new ImageBar();
			_progress.init("levelload_bar");
			_progress.width = 144;
			_progress.x = (_bg.width-_progress.width)/2;
			_progress.y = (_bg.height-_progress.height)/2;
			container.addChild(_progress, false);
			
			_text = ImageSpriteStack.getImageSprite ("loading_txt");
			_text.x = (_bg.width - _text.width)/2;
			_text.y = _runes.y - _text.height - 20;
			container.addChild (_text, false);
			
			GUIManager.topLayer.addChild (container, false);
			
			load_complete = false;
			_text_load_complete = false;
			
			_elapsed = 2000;
			_wait_elapsed = false;
			// A random number is appended as a query so repeated requests usually use different
			// URLs.
			_www = new WWW("http://assets2.example/"+Config.server+"/models/" + url+".txt?a"+(int)(UnityEngine.Random.value*1000));
		}
		public void onFullScreen(){
			_bg.width = Screen.currentResolution.width;
			_bg.height = Screen.currentResolution.height;
			_progress.x = (_bg.width-_progress.width)/2;
			_progress.y = (_bg.height-_progress.height)/2;
			
			_text.x = (_bg.width - _text.width)/2;
			_text.y = (_bg.height-_runes.height)/2 - _text.height - 20;
			
			_runes.x = (_bg.width - _runes.width)/2;
			_runes.y = (_bg.height-_runes.height)/2;
			
			container.width = _bg.width;
			container.height = _bg.height;
		}
		public void onNormalScreen(){
			_bg.width = 1920;
			_bg.height = GameDataCeeper.default_height;
			_progress.x = (_bg.width-_progress.width)/2;
			_progress.y = (_bg.height-_progress.height)/2;
			
			_text.x = (_bg.width - _text.width)/2;
			_text.y = (_bg.height-_runes.height)/2 - _text.height - 20;
			
			_runes.x = (_bg.width - _runes.width)/2;
			_runes.y = (_bg.height-_runes.height)/2;
			
			container.width = _bg.width;
			container.height = _bg.height;
		}
		public void update(){
			_elapsed -= Mainn.delta;
			if(_wait_elapsed){
				loadModel();
				return;
			}
			// The model list must arrive before any bundle loads; startLoadResources runs only
			// once, and not on a failed request.
			if(!_text_load_complete && _www.isDone && _www.error == null){
				_text_load_complete = true;
				startLoadResources();
			}
			if(_text_load_complete){
				if(load_complete){
					return;
				}
				_current_loader.update();
				_loader_progress = _current_loader._www.progress;
				// Finished models plus the current one's fraction, over the total; e.g. index 2 of
				// 4 with the current bundle at 0.5 gives (0.5+2)/4 = 0.625.
				_progress.persent = (_loader_progress+_index)/_mdl_data.Count;
				
				// _index is not advanced here; loadModel moves past an entry only when
				// ResMan.havePrefub finds models/ plus its name, the same key registered here.
				if(_current_loader.complete){
					_complete.Add(_current_loader);
					ResMan.registerPrefab("models/"+_current_loader.name, _current_loader._www.assetBundle);
					loadModel();
				}
			}
		}

		private void startLoadResources(){
			_loaders = new List<CustomLoader> ();
			_complete = new List<CustomLoader>();
			
			Loger.shared.addString("GAME: ^^^^^^^^^^^^^^^^^^^^^^^^^^"+_www.url);
			Loger.shared.addString ("GAME: ^^^^^^^^^^^^^^^^^^^^^^^^^^^^"+_www.text);
			
			// The reply must be a JSON object whose models array holds model names, each looked up
			// in ModelsData.
			JsonObject modelList = JsonValue.Parse (_www.text) as JsonObject;
			_mdl_data = modelList ["models"] as JsonArray;
			
			loadModel ();
		}
		private void loadModel(){
			// Past the last entry: if display time remains, flag waiting so update retries;
			// otherwise finish.
			if (_index >= _mdl_data.Count) {
				if(_elapsed > 0){
					_wait_elapsed = true;
					return;
				}
				Mainn.shared.setFog(0);
				_wait_elapsed = false;
				load_complete = true;
				// update returns on load_complete before it would read _progress again.
				_runes=null;
				_progress = null;
				onComplete(this);
				return;
			}
			// ModelsData must have finished loading, since getData indexes its dictionary
			// directly.
			JsonObject model_data = ModelsData.getData((string)_mdl_data[_index]);
			// Registered models are skipped by recursion, one stack frame per consecutive skipped
			// entry.
			if (ResMan.havePrefub ("models/" + (string)model_data["name"])) {
				_index ++;
				loadModel ();
				return;
			}
			
			_current_loader = new CustomLoader ((string)model_data["url"], (string)model_data["name"], (int)model_data["v"]);
		}
		
		private void onModelLoaded(){
			loadModel ();
		}
	}
}

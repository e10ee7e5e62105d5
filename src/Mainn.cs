/*
 * Root MonoBehaviour of the scene. Start sets the shared static state: the singleton managers,
 * screen-scaling values, the named cameras, the loading text and the fog overlay. Update builds
 * the menu windows one stage per frame through loadingGui, then runs per-frame work: log saving,
 * sound, the fog fade, mouse and key input, a network tick while logged in, and battle updates
 * once `_config_loaded` is set. The public methods take string callbacks (launch parameters,
 * purchases, friends, photos), start the network or apply rewards, and pass the results to Net,
 * Server and the windows. setFullscreen moves every dependent panel between the two layouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;


public class Mainn: MonoBehaviour {

	public const string socialNetwork = "VK";
	public static string PLATFORM = Application.platform.ToString();
	public const int PORT = 3342;
	private bool _in_vk;

	public const string SERVER = "game-server.example";
	public const string IP = "203.0.113.10";
	public const string USER = "0000000";

	public const bool IN_VK = false;
	public const bool offlineVersion = true;

	/// <summary>
	/// Length in seconds of each frame-counting window that Update uses to work out
	/// `GameDataCeeper.lastFramerate`.
	/// </summary>
	private float refreshTime = 10f;
	public Transform enemy;
	public Transform troop;
	private GameObject tr_prefab;

	public static Mainn shared;
	public static Net net;
	public PartyWindow pw;
	public static Camera main_camera;
	public static Camera cam_3dgui;
	public static Camera orto_camera;
	public static Camera glow_camera;
	public static Camera camera2;
	public static GUIManager guim;

	public float fog_speed = 0.001f;
	private bool _fogging;
	private float _fog_val;
	/// <summary>
	/// Screen width divided by the 1920-pixel layout width; CUR_WIDTH and CUR_HEIGHT give the
	/// screen size in layout units.
	/// </summary>
	public static float ratio;
	private float _screenHeight;

	private FlyCamera _flyCamera;

	public static int CUR_WIDTH;
	public static int CUR_HEIGHT;
	/// <summary>
	/// Half of the layout height above 1080, or zero when the layout is 1080 or shorter.
	/// </summary>
	public static int height_border;

	public delegate void LogCallback(string logString, string stackTrace, LogType type);

	private string log;
	public LightmapData lightdatas;

	private Vector3 _cam_default_pos;
	private BlurOptimized _blur;
	private Quaternion _cam_default_rotate;
	private BaseGUiContainer _obbLoader_container;
	private PreloaderObb _obbLoader;
	protected Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_GameOverlayActivated;
	private Steamworks.CallResult<Steamworks.NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers;
	private int _blured;
	private TextField _loading_text;
	/// <summary>
	/// Next stage of loadingGui to run; any value above 4 means every stage is done.
	/// </summary>
	private int _loading_gui_step;

	/// <summary>
	/// Only while this is true does Update drive Battle, GameDataCeeper and GameOverWindow;
	/// onConfigLoaded or the parameter and viewer-info callbacks set it.
	/// </summary>
	private bool _config_loaded;

	private static string api_id;
	private static string user_id;
	private static string access_token;
	private static string _user_name;
	

	private static bool isLogin;
	public static int delta;
	private float timeCounter = 0.0f;
	private int second;

	public bool _obb_loaded;
	private bool _mouseDown;
	private int _second;

	/// <summary>
	/// Set by setFullscreen so that the lifebars are rebuilt on the next Update, after the new
	/// layout is in place.
	/// </summary>
	private bool needUpdateLifeBars;

	/// <summary>
	/// Mode last requested through setFullscreen; Update compares it with Screen.fullScreen to
	/// notice when fullscreen was left from outside.
	/// </summary>
	public static bool _fullscreen;
	private ImageSprite _fog;

	void Start () {	
		_fullscreen = false;
		new ObjectCache();
		Screen.SetResolution (Screen.width, Screen.height, false);

		Strings.prepareLanguage();
		Strings.language = "russian";

		GameDataCeeper.automove = false;

		// The error log starts with the prefix "1.140 "; HandleLog then appends errors and
		// exceptions to it.
		log = ((float)1.14).ToString("0.000") + " ";

		net = gameObject.GetComponent(typeof(Net)) as Net;
		Application.logMessageReceived += HandleLog;

		_in_vk = false;

		Mainn.shared = this;
		_config_loaded = false;
		_fogging = false;

		fog_speed = 0.001f;
		_screenHeight = Screen.height;

		// Example for a 960x600 screen: ratio 0.5, CUR_WIDTH 960, CUR_HEIGHT 600/0.5+5 = 1205,
		// border (1205-1080)*0.5 = 62.5, which truncates to 62.
		ratio = (float)Screen.width / (float)1920.0;

		CUR_WIDTH = (int)(1920 * ratio);
		CUR_HEIGHT = (int)(Screen.height / ratio) + 5;
		height_border = CUR_HEIGHT - 1080;
		if (height_border < 0) height_border = 0;
		height_border = (int)(height_border * 0.5);

		GameDataCeeper.init ();

		// These managers are constructed before the loading text and fog are added to
		// GUIManager.topLayer below.
		new ResMan();
		new MusicManager();
		new SoundManager();
		new GUIManager();
		new SocialDirector();

		BaseWindow.createWindowBg();

		_loading_text = TextFieldStack.getTextField();
		_loading_text.color = Color.white;
		_loading_text.size = 32;
		GUIManager.topLayer.addChild(_loading_text);
		// Centres the text horizontally, using its measured width.
		_loading_text.x = ((float)Screen.width - _loading_text.width) / 2f;
		_loading_text.y = 680f;

		_loading_gui_step = 0;

		_fog = ImageSpriteStack.getImageSprite("load_bg");
		_fog.name = "fog";
		_fog.image.type = Image.Type.Tiled;
		_fog.visible = false;
		_fog.width = 1920f;
		_fog.height = 1600f;
		// Fog starts hidden, with a target alpha of 0; Update then fades it toward whatever setFog
		// later asks for.
		setFog(0);
		GUIManager.topLayer.addChild(_fog);

		main_camera = Camera.main;

		// Cameras are found only by scene name; any name that is absent leaves its static field
		// null.
		for (int i = 0; i< Camera.allCameras.Length;i++)
		{
			if (Camera.allCameras[i].name == "ortocam") orto_camera = Camera.allCameras[i];
			if (Camera.allCameras[i].name == "3dguicam") cam_3dgui = Camera.allCameras[i];
			if (Camera.allCameras[i].name == "GlowCam") glow_camera = Camera.allCameras[i];
			if (Camera.allCameras[i].name == "vert_cam") camera2 = Camera.allCameras[i];
		}

		// The vertical camera and its listener are turned off so that only the main camera renders
		// and listens until switchCam swaps them.
		if (camera2 != null)
		{
			AudioListener listener = camera2.GetComponentInParent(typeof(AudioListener)) as AudioListener;
			listener.enabled = false;
			camera2.enabled = false;
		}

		_flyCamera = Camera.main.gameObject.GetComponent(typeof(FlyCamera)) as FlyCamera;
		_blur = Camera.main.gameObject.GetComponent(typeof(BlurOptimized)) as BlurOptimized;
		// Saved so that the Z key can put the main camera back after free flight.
		_cam_default_pos = main_camera.transform.localPosition;
		_cam_default_rotate = main_camera.transform.localRotation;

		Security.PrefetchSocketPolicy(IP, PORT);

		TextButton fullscreen_btn = new TextButton(string.Empty, "win_bg");
		fullscreen_btn.stretched = true;
		fullscreen_btn.setText("fullscreen");
		fullscreen_btn.onClick+=onFullscreenBtn;

		_second = 0;
	}

	protected void onLevelCompleteBtn(object sender)
	{
		Battle.shared.levelComplete();
	}

	public void onObbLoaded()
	{
		_obb_loaded = true;
	}

	void OnEnable()
	{
	}

	void OnGameOverlayActivated(Steamworks.GameOverlayActivated_t pCallback)
	{
		if (pCallback.m_bActive != 0)
		{
			Loger.shared.addString("Steam Overlay has been activated");
		}
		else
		{
			Loger.shared.addString("Steam Overlay has been closed");
		}
	}

	void OnNumberOfCurrentPlayers(Steamworks.NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
	{
		if (pCallback.m_bSuccess != 1 || bIOFailure)
		{
			Loger.shared.addString("There was an error retrieving the NumberOfCurrentPlayers.");
			return;
		}

		Loger.shared.addString("The number of players playing your game: " + pCallback.m_cPlayers);
	}

	public void showBlur()
	{
		_blured = 1;
		_blur.enabled = true;
	}

	public void hideBlur()
	{
		_blured = 2;
	}

	public void sendFakeData(object sender)
	{
		net.send_json();
	}

    public void onFullscreenBtn(object sender)
    {
        setFullscreen(!Screen.fullScreen);
    }

	/// <summary>
	/// Runs one stage per Update call, spreading window construction over five frames. Case 4
	/// advances the step an extra time, so the step ends at 6 and every later call returns at once.
	/// </summary>
	private void loadingGui()
	{
		if (_loading_gui_step > 4) return;
		switch (_loading_gui_step)
		{
		case 0:
				// StartWindow is opened in the first stage, before the other windows exist.
				new Config();

				GUIManager.topLayer.addChild(_loading_text);

				new TopPanel();

				StartWindow.shared.open();
				
			break;
		case 1:
				setLoadingText(Strings.getString("ЗАГРУЗКА МЕНЮ..."));
				new ModelsData();

				new MapWindow();
				new LoadingWindow();
			break;

		case 2:
				new DownPanel();
				new RaitingWindow();
			break;

		case 3:
				new DonateWindow();
				new GameOverWindow();
				new WinWindow();
			break;

		// Config.shared.load starts loading; Update calls Config.shared.update while it is
		// loading, and onConfigLoaded follows.
		case 4:
				setLoadingText(Strings.getString("ЗАГРУЗКА НАСТРОЕК..."));
				_loading_gui_step++;

				Config.shared.load();
				
			break;

		}
		_loading_gui_step++;
	}

	/// <summary>
	/// Maps an x from the 1920-wide layout to the current resolution. Points in the right half keep
	/// their distance from the right edge: x=1800 on a 2560-wide display gives 2560-120 = 2440.
	/// Points at 960 or less are returned unchanged.
	/// </summary>
	public static float getFullScreenX(float x)
	{
		if (x > 960)
		{
			return Screen.currentResolution.width - (1920f - x);
		}
		else
		{
			return x;
		}
	}

	/// <summary>
	/// Same mapping for y, using half of `GameDataCeeper.default_height` as the split and the
	/// current resolution height as the target.
	/// </summary>
	public static float getFullScreenY(float y)
	{
		if (y > GameDataCeeper.default_height / 2)
		{
			return Screen.currentResolution.height - (GameDataCeeper.default_height - y);
		}
		else
		{
			return y;
		}
	}

	/// <summary>
	/// Only errors and exceptions are added to `log`, each followed by its stack trace.
	/// </summary>
	void HandleLog (string logString, string stackTrace, LogType type)
	{
		if (type == LogType.Exception || type == LogType.Error) {
			log += logString + "\n\r" + stackTrace + "\n\r";
		} else {
			logString = string.Empty;
			stackTrace = string.Empty;
		}
	}

	/// <summary>
	/// Sends at most the last 2048 characters of the log to the page's sendlog function, so the
	/// newest entries are the ones kept.
	/// </summary>
	public void pleaseGiveLog()
	{
		if (log.Length > 2048)
		{
			Application.ExternalCall("sendlog", log.Substring(log.Length - 2048, 2048));
		} else {
			Application.ExternalCall("sendlog", log);
		}
	}

	public void onWallPost()
	{

	}

	/// <summary>
	/// Purchase callback: sends the player, closes the donate window, restores resources for the
	/// current server id and adds 200 to mifrilTotal.
	/// </summary>
	public void onDonate()
	{
		Mainn.net.send_player(GameDataCeeper.you);
		DonateWindow.shared.hideDonate();
		new Ded();
		Server.shared.restoreResurses(Server.shared.curId);
        GameDataCeeper.you.mifrilTotal += 200;
	}

	public void onLifeBuy()
	{
		// Does nothing when no lives remain, so the count never goes below zero.
		if (GameDataCeeper.lifes_count <= 0) return;
		GameDataCeeper.lifes_count --;
		Mainn.net.send_player(GameDataCeeper.you);
		Server.shared.restoreResurses(Server.shared.curId);
	}

	public void onItemBuy(int id)
	{
		Mainn.net.send_player(GameDataCeeper.you);
		// Incoming ids are offset by 8 from item ids; id 48 gives 40, which is remapped to item
		// 11.
		int item_id = id - 8;
		if (item_id == 40) item_id = 11;
		Item item = new Item(GameDataCeeper.getItem(item_id));
		GameDataCeeper.you.inventory.addItem(item);
		ShopWindow.shared.updateState();
		QuestManager.shared.eventOccured(Quest.Types.item, (int)item.type);
	}

	public void onStarBuy()
	{
		GameDataCeeper.you.stars++;
		GameDataCeeper.you.starsTotal++;
		GameDataCeeper.you.starsCanBuy--;
		Mainn.net.send_player(GameDataCeeper.you);
		SkillWindow.shared.updateState();
		BuyStarsWindow.shared.updateState();
	}

	public void onPromoBuy(int id)
	{
		// Promo ids are the purchase id minus 19; for example 21 gives promo 2.
		int promo_id = id - 19;
		Mainn.net.send_player(GameDataCeeper.you);
		PromoManager.shared.getReward(promo_id);
		Server.shared.restoreResurses(Server.shared.curId);
		Loger.shared.addString("GAME: promo " + promo_id + " buyed");
	}

	public void onPromoFail(int id)
	{
		int promo_id = id - 19;
		PartyWindow.shared.showPromoBtn(promo_id);
	}

	public  void onConfigLoaded()
	{
		hideLoadingText();
		_config_loaded = true;
		StartWindow.shared.afterLoad();
	}

	/// <summary>
	/// Fallback when no launch parameters arrive: builds a query string with a random viewer id
	/// from 10000 to 20000 and parses it through OnGetParams, so startup goes on in the same way.
	/// </summary>
	public void OnErrorGetParams(string paramData)
	{
		_in_vk = false;
		int uid = (int)(10000f + UnityEngine.Random.value * 10000f);
		OnGetParams("api_url=http://api.vk.com/api.php&api_id=APP_ID&api_settings=0&viewer_id="+uid.ToString()+"&viewer_type=2&sid=SID_PLACEHOLDER&secret=SECRET_PLACEHOLDER&access_token=ACCESS_TOKEN_PLACEHOLDER&user_id=10000001&group_id=0&is_app_user=1&auth_key=AUTH_KEY_PLACEHOLDER&language=0&parent_language=0&ad_info=AD_INFO_PLACEHOLDER&is_secure=0&ads_app_id=ADS_APP_ID_PLACEHOLDER&api_result=%7B%22response%22%3A%5B%7B%22uid%22%3A10000001%2C%22first_name%22%3A%22Player%22%2C%22last_name%22%3A%22Test%22%2C%22sex%22%3A2%2C%22bdate%22%3A%221.1.2000%22%2C%22city%22%3A105%2C%22country%22%3A1%7D%5D%7D&referrer=unknown&lc_name=LC_NAME_PLACEHOLDER&hash=");
	}

	public void getUsersPhotos(JsonArray users)
	{
		Application.ExternalCall("getUsersPhotos", users.ToString());
	}

	public void onUsersPhotos(string users)
	{
		JsonArray arr = JsonValue.Parse(users) as JsonArray;
		RaitingWindow.shared.setPhotos(arr);
	}

	/// <summary>
	/// Parses "key=value" pairs split on '?' and '&amp;'. A piece without exactly one '=' is
	/// skipped. A repeated key makes Dictionary.Add throw, and a missing api_id, viewer_id or sid
	/// makes the lookups below throw.
	/// </summary>
	public void OnGetParams(string paramData) 
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		string[] pairs = paramData.Split(new char[]{'?', '&'});
		for (int i = 0; i < pairs.Length; i++) {
			string[] pair = pairs[i].Split(new char[]{'='});
			if (pair.Length == 2) {
				parameters.Add(pair[0], pair[1]);
			}
		}
		
		api_id = parameters["api_id"];
		user_id = parameters["viewer_id"];
		net.sid = parameters["sid"];
		_user_name = "-";
        net.vk_id = user_id;
        net.user_name = "first_name";

		// Inside the social network, the user's name is requested first and onGetViewerInfo starts
		// the network. Otherwise the network starts straight away.
		if (_in_vk)
			GetUserInfo ();
		else
		{
			_config_loaded = true;
			setLoadingText ("СОЕДИНЕНИЕ С СЕРВЕРОМ...");
			net.StartNet();
		}
	}

    /// <summary>
    /// Same startup path as OnGetParams, but only a user id is given.
    /// </summary>
    public void OnOKGetParams(string uid)
    {
        user_id = uid;
        _user_name = "-";
        net.vk_id = user_id;
        net.user_name = "first_name";

        if (_in_vk)
            GetUserInfo();
        else
        {
            _config_loaded = true;
            setLoadingText("СОЕДИНЕНИЕ С СЕРВЕРОМ...");
            net.StartNet();
        }
    }

	public void checkActionComplete(int mask)
	{
		FreeStarsWindow.shared.checkMask (mask);
	}

	public void getReferrer(string referrer)
	{
		GameDataCeeper.referrer = referrer;
		Loger.shared.addString("GAME: referrer = " + referrer);
	}

	private void GetUserInfo()
	{
		Application.ExternalCall("GetUserInfoVK");
	}

	/// <summary>
	/// Expects a JSON object with first_name and last_name; the joined name is set before the
	/// network starts.
	/// </summary>
	public void onGetViewerInfo(string respond)
	{
		JsonObject result = JsonValue.Parse(respond) as JsonObject;
		net.user_name = (string)result["first_name"] + " " + (string)result["last_name"];
        setLoadingText("СОЕДИНЕНИЕ С СЕРВЕРОМ...");
		net.StartNet();
		_config_loaded = true;
	}

    public void onOKGetViewerInfo(string name)
    {
        net.user_name = name;
        setLoadingText("СОЕДИНЕНИЕ С СЕРВЕРОМ...");
        net.StartNet();
        _config_loaded = true;
    }

	/// <summary>
	/// Swaps the main and vertical cameras with their audio listeners, so exactly one camera and
	/// one listener stay enabled. camera2 must be non-null, which holds only if a "vert_cam" was
	/// found in Start.
	/// </summary>
	public static void switchCam()
	{
		Camera tmp_cam = main_camera;
		Vector3 tmp_pos = camera2.transform.localPosition;
		main_camera = camera2;
		camera2 = tmp_cam;
		AudioListener mainListener = main_camera.GetComponentInParent(typeof(AudioListener)) as AudioListener;
		AudioListener otherListener = camera2.GetComponentInParent(typeof(AudioListener)) as AudioListener;
		camera2.enabled = false;
		otherListener.enabled = false;
		
		main_camera.enabled = true;
		mainListener.enabled = true;

		Battle.shared.updateLifebars();
	}

	private void Update () 
	{
		loadingGui ();

		// Frame time in whole milliseconds. The counter below saves the log about once per second.
		delta = (int)(Time.deltaTime * 1000);
		second += delta;
		if (second > 1000)
		{
			Loger.shared.save();
			second = 0;
		}

		if (needUpdateLifeBars)
		{
			Battle.shared.updateLifebars();
			needUpdateLifeBars = false;
		}

		BaseWindow.updateTime();

		WindowTutorial.shared.update(delta);

		if (WinWindow.shared.opened) WinWindow.shared.update();

		// Counts frames for refreshTime seconds, then stores frames per second; for example, 600
		// frames over 10.02 s gives about 59.9. The menu is refreshed at the same interval.
		if( timeCounter < refreshTime )
		{
			timeCounter += Time.deltaTime;
			GameDataCeeper.frameCounter ++;
		}
		else
		{
			GameDataCeeper.lastFramerate = GameDataCeeper.frameCounter / timeCounter;
			GameDataCeeper.frameCounter = 0;
			timeCounter = 0f;

			MenuWindow.shared.Update();
		}

		GUIManager.update();

		// Moves the fog alpha toward `_fog_val` by fog_speed per millisecond; at 0.001, a full
		// fade takes about 1000 ms. When the target is reached or passed, the alpha is snapped to
		// it exactly and fading stops.
		if(_fogging){
			Color c = _fog.image.color;
			if(_fog_val > _fog.image.color.a){
				c.a += fog_speed * delta;
				_fog.image.color = c;
				if(_fog_val <= _fog.image.color.a) {
					_fogging = false;
					setFogAlpha(_fog_val);
				}
			} else {
				c.a -= fog_speed * delta;
				_fog.image.color = c;
				if(_fog_val >= _fog.image.color.a) {
					_fogging = false;
					setFogAlpha(_fog_val);
				}
				// The fog is hidden once a fade-out is almost transparent, even if fading is still
				// under way.
				if(_fog.image.color.a <= 0.01f) {
					_fog.visible = false;
				}
			}
		}

		// Fullscreen was requested but the screen is no longer fullscreen, so the normal-screen
		// layout is applied to match.
		if (_fullscreen != Screen.fullScreen && _fullscreen) setFullscreen(Screen.fullScreen);

		SoundManager.update (delta);
		MusicManager.update (delta);

		if(Input.GetKey (KeyCode.X)) 
		{
			_flyCamera.enabled = !_flyCamera.enabled;
			if (_flyCamera.enabled)
			{
				Cursor.lockState = CursorLockMode.Locked;
			} else {
				Cursor.lockState = CursorLockMode.None;
			}
		}
		if(Input.GetKey (KeyCode.Z)) 
		{
			Camera.main.transform.localPosition = _cam_default_pos;
			Camera.main.transform.localRotation = _cam_default_rotate;
			_flyCamera.enabled = false;
		}
		
		// A click is a button-down followed by a button-up; mouseUp ignores an up that has no
		// matching down.
		if(Input.GetMouseButtonDown(0)) //mouseDown
		{
			mouseDown ();
		} 
		
		if(Input.GetMouseButtonUp(0)) //mouseUp
		{ 
			mouseUp();
		}
		
		if(Config.shared != null && Config.shared._loading)
		{
			Config.shared.update();
		}
		
		// While logged in, net.sendRandom runs about every 250 ms.
		if(GameDataCeeper.isLogined)
		{
			_second += delta;
			if( _second > 250)
			{
				net.sendRandom();
				_second = 0;
			}
		}
		
		if(_config_loaded)
		{
			Battle.shared.Update();
			GameDataCeeper.update();
			GameOverWindow.updateTime();
		}
	}

	/// <summary>
	/// Troops are saved and game time is frozen while the application is paused; resuming sets the
	/// time scale back to 1.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			Battle.shared.saveTroops();
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	public void hideLoadingText()
	{
		GUIManager.topLayer.addChild(_loading_text);
		_loading_text.remove ();
	}
	
	/// <summary>
	/// Re-centres the text after it changes, because its width depends on the text.
	/// </summary>
	public void setLoadingText(string t)
	{
		_loading_text.text = t;
		GUIManager.topLayer.addChild(_loading_text);
		_loading_text.x = ((float)Screen.width - _loading_text.width) / 2f;
	}
	
	/// <summary>
	/// Only sets the target; Update animates the alpha. A value above 1 sets the alpha to 1 at
	/// once, and any positive value shows the fog.
	/// </summary>
	public void setFog(float val)
	{
		_fogging = true;
		_fog_val = val;
		if(_fog_val > 0) _fog.visible = true;
		if(_fog_val > 1) _fog.image.color = new Color(_fog.image.color.r, _fog.image.color.g, _fog.image.color.b, 1f);
	}
	
	public AnimationObject addAnimationObject (string asset_name)
	{
		AnimationObject ao = new AnimationObject();
		ao.init (asset_name);
		return ao;
	}
	
	/// <summary>
	/// Reuses a cached instance named by asset_name and reactivates it when one exists. Otherwise
	/// it instantiates the ResMan prefab and names the copy after the asset.
	/// </summary>
	public GameObject addGameObject (string asset_name)
	{
		GameObject new_prefab = ObjectCache.getObject (asset_name);
		if ( new_prefab == null ) {
			new_prefab = GameObject.Instantiate (ResMan.getPrefub (asset_name)) as GameObject;
			new_prefab.name = asset_name;
		} else {
			new_prefab.SetActive (true);
		}
		return new_prefab;
	}

	public void removeGameObject(GameObject go)
	{
		GameObject.Destroy (go);
	}

	/// <summary>
	/// Returns an object to the cache deactivated and moved to x=-1000.
	/// </summary>
	public void AddToCache (GameObject go) {
		ObjectCache.addToCache (go);
		go.SetActive (false);
		go.transform.localPosition = new Vector3 (-1000, 0f, 0f);
	}
	
	protected virtual void mouseDown()
	{
		if(_mouseDown) return;
		_mouseDown = true;
	}
	
	protected virtual void mouseUp()
	{
		if(!_mouseDown) return;
		_mouseDown = false;
		GUIManager.stageUp();
		mouseClick();
	}

	/// <summary>
	/// The GUI gets the click first; only clicks it did not take are passed to
	/// Battle.shared.onDown.
	/// </summary>
	protected virtual void mouseClick()
	{
		GUIManager.checkClick();
		if(GUIManager.hasClick)
		{
			GUIManager.hasClick = false;
			GUIManager.stopClick = false;
		} 
		else 
		{
			Battle.shared.onDown();
		}
	}

	private void setFogAlpha(float val)
	{
		Color c = _fog.image.color;
		c.a = val;
		_fog.image.color = c;
	}

	public void onGetAppFriends(string data)
	{
		JsonArray respond = JsonValue.Parse(data) as JsonArray;
		SocialDirector.shared.setFriends(respond);
	}

	public void onMifrilBuy(int itemId)
	{
		net.send_player(GameDataCeeper.you);
		Server.shared.restoreResurses(Server.shared.curId);
		// Maps package ids to amounts: 1 adds 150, 2 adds 600, 3 adds 1800. Any other id adds
		// nothing, but the player is still sent and resources are still restored.
		switch (itemId)
		{
		case 1:
			GameDataCeeper.you.mifrilTotal += 150;
			break;
		case 2:
			GameDataCeeper.you.mifrilTotal += 600;
			break;
		case 3:
			GameDataCeeper.you.mifrilTotal += 1800;
			break;
		}
		PartyWindow.shared.updateState();
	}

	/// <summary>
	/// Any string other than "false" turns fullscreen on.
	/// </summary>
	public void setFullscreen(string s)
	{
		if (s == "false")
		{
			setFullscreen(false);
		}
		else
		{
			setFullscreen(true);
		}
	}

	public void setFullscreen(bool value)
	{
		// Does nothing when the requested mode is already the recorded one, so repeated calls do
		// not lay the panels out again.
		if (value != _fullscreen)
		{
			_fullscreen = value;
			if (_fullscreen)
			{
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);

				BaseWindow.onFullScreen();
				PartyWindow.shared.onFullScreen();
				StatBar.shared.onFullScreen();
				WinWindow.shared.onFullScreen();
				QuestInfo.shared.y = Screen.currentResolution.height - QuestInfo.shared.height - 20;
				BattleBag.shared.x = 1920 - BattleBag.shared.width - 20;
				BattleBag.shared.y = GameDataCeeper.current_height - BattleBag.shared.height - 20;
				_fog.width = Screen.currentResolution.width;
				_fog.height = 1600;
				LevelHint.shared.updatePos();
				GameOverBag.shared.onFullScreen();
				Battle.shared.onFullScreen();
			}
			else
			{
				// Leaving fullscreen returns to the 1920-wide window at
				// `GameDataCeeper.default_height`.
				Screen.SetResolution(1920, (int)GameDataCeeper.default_height, false);

				BaseWindow.onNormalScreen();
				PartyWindow.shared.onNormalScreen();
				StatBar.shared.onNormalScreen();
				WinWindow.shared.onNormalScreen();
				QuestInfo.shared.y = GameDataCeeper.current_height - QuestInfo.shared.height - 20;
				BattleBag.shared.x = 1920 - BattleBag.shared.width - 20;
				BattleBag.shared.y = GameDataCeeper.current_height - BattleBag.shared.height - 20;
				_fog.width = 1920;
				_fog.height = 1600;
				LevelHint.shared.updatePos();
				GameOverBag.shared.onNormalScreen();
				Battle.shared.onNormalScreen();
			}
			needUpdateLifeBars = true;
		}
	}
	
	
	/// <summary>
	/// Makes sure the battle save file exists, then overwrites it with {"saved":false}.
	/// File.CreateText needs the Saves directory to exist already.
	/// </summary>
	public static void removeSave()
	{
		if (!File.Exists(Application.persistentDataPath + "/Saves/battledata.txt"))
		{
			File.CreateText(Application.persistentDataPath + "/Saves/battledata.txt").Close();
		}
		
		JsonObject json = new JsonObject();
		json.Add("saved", false);
		
		Server.shared.overwriteFile("battledata", json.ToString());
	}
}

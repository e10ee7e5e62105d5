/*
 * Shows a victory panel with the finished level number, the kill count, the elapsed time and a
 * mifril count, then fades in a titles strip along the bottom of the screen. open refreshes these
 * figures, pauses the music for a jingle, and moves the titles sprite and two side fillers onto
 * GUIManager.topLayer, hidden. Repeated update calls then run a 1500 ms delay followed by a 4000
 * ms alpha fade. onClose puts the three sprites back into the scaled container. The go button
 * leads on to the endless game window and the posting window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class WinWindow:BaseWindow
	{
		public HoveringTextButton _go_btn;
		public ImageSprite _mifril_container;
		private static WinWindow _instance;

		private TextField _m_count;
		private TextField _label;
		private ImageSprite _titles;

		private BaseGUiContainer container;

		private TextField _time_text;
		private TextField post_text;
		private TextField _deadCount;
		private TextField _level;

		/// <summary>
		/// _onDelay and _onFade form a two-step sequence driven by update. _delta is the shared
		/// millisecond counter for both steps and is reset between them.
		/// </summary>
		private bool _onDelay;
		private bool _onFade;
		private const int DELAY_TIME = 1500;
		private const int FADE_TIME = 4000;
		private int _delta;
		private float _alpha;
		private ImageSprite _titles_left;
		private ImageSprite _titles_right;

		private bool _need_wall_post;

		public WinWindow ()
		{
			// The constructor sets itself as the shared instance, so once any WinWindow is built,
			// the shared getter returns that object instead of constructing another.
			_instance = this;
			_background = ImageSpriteStack.getImageSprite("descr_bg");
			_background.image.type = Image.Type.Sliced;
			_background.width = 770;
			_background.height = 560;
			_background.mouseEnabled = true;
			addChild(_background, false);


			container = new BaseGUiContainer(string.Empty);
			container.scale = 2;

			container.x = 12;
			container.y = 57;
			addChild(container, false);

			ImageSprite bg = ImageSpriteStack.getImageSprite("win_window");
			bg.x = 23;
			bg.y = 50;
			addChild(bg, false);
			container.addChild(bg, false);

			width = _background.width;
			height = _background.height;

			_level = TextFieldStack.getTextField();
			_level.text = string.Empty;
			_level.size = 24;
			_level.x = 67-_level.width/2;
			_level.y = 132;
			_level.fontStyle = FontStyle.Bold;
			container.addChild(_level, false);

			_label = TextFieldStack.getTextField();
			_label.multiline = true;
			_label.width = _background.width-40;
			_label.uitext.alignment = TextAnchor.UpperCenter;
			_label.text = Strings.getString("ПОЗДРАВЛЯЕМ!\n\rВЫ ПОБЕДИЛИ!");
			_label.fontStyle = FontStyle.Bold;
			_label.size = 60;
			_label.x = (width-_label.width)/2;
			_label.y = 23;
			addChild(_label, false);


			_deadCount = TextFieldStack.getTextField();
			_deadCount.size = 24;
			_deadCount.fontStyle = FontStyle.Bold;
			_deadCount.text = GameDataCeeper.you.kills.ToString();
			_deadCount.x = 135-_deadCount.width*0.5f;
			_deadCount.y = 132;
			container.addChild(_deadCount, false);

			_m_count = TextFieldStack.getTextField();
			_m_count.size = 24;
			_m_count.fontStyle = FontStyle.Bold;
			_m_count.text = "+"+GameDataCeeper.mifrilToAdd.ToString();
			_m_count.x = 309-_m_count.width/2;
			_m_count.y = 132;
			container.addChild(_m_count, false);


			// time is scaled by 0.001, so it is read as milliseconds. For example, 3725000 gives
			// 3725 s: hours 1, minutes 62-60 = 2, seconds 3725-120-3600 = 5. This shows as 02:05,
			// because hours are not displayed.
			int time = (int)(GameDataCeeper.time*0.001f);
			int hours = time/60/60;
			int minutes = (time/60) - hours*60;
			int seconds = time-minutes*60-hours*3600;
			string m = minutes.ToString();
			if(m.Length <= 1)
				m = "0"+m;
			string s = seconds.ToString();
			if(s.Length <= 1)
				s = "0"+s;


			_time_text = TextFieldStack.getTextField();
			_time_text.size = 24;
			_time_text.fontStyle = FontStyle.Bold;
			_time_text.text = m+":"+s;
			_time_text.x = 205-_time_text.width/2;
			_time_text.y = 132;
			container.addChild(_time_text, false);


			_go_btn = new HoveringTextButton(string.Empty, "start_btn");
			_go_btn.staticsize = true;
			_go_btn.image.type = Image.Type.Sliced;
			_go_btn.label.size = 60;
			_go_btn.width = 600;
			_go_btn.height = 100;
			_go_btn.y = 438;
			_go_btn.x = (width-_go_btn.width)/2;
			_go_btn.setText(Strings.getString("Я МОЛОДЕЦ!"));
			_go_btn.onClick += onGoBtn;
			addChild(_go_btn, false);


			_mifril_container = ImageSpriteStack.getImageSprite("mif50");
			_mifril_container.x = (width-_mifril_container.width)/2;
			_mifril_container.y = 197;
			addChild(_mifril_container, false);

			// The close cross is hidden and disabled, so the window is left through the go button.
			_cross.visible = false;
			_cross.enable = false;

			_titles = ImageSpriteStack.getImageSprite("titles");
			_titles.x = (_background.width-_titles.width)/2;
			_titles.height*=1.33f;
			_titles.width*=1.33f;
			container.addChild(_titles, false);

			_titles_left = ImageSpriteStack.getImageSprite("titlesside");
			_titles_left.height = _titles.height;
			_titles_left.image.type = Image.Type.Sliced;

			_titles_right = ImageSpriteStack.getImageSprite("titlesside");
			_titles_right.height = _titles.height;
			_titles_right.image.type = Image.Type.Sliced;
		}

		public static WinWindow shared {
			get{
				if(_instance == null)
					_instance = new WinWindow();
				return _instance;
			}
		}

		/// <summary>
		/// Opens through the base window only, skipping the refreshed figures, the jingle and the
		/// titles setup that open performs.
		/// </summary>
		public void openOverTime(){
			base.open();
		}

		private void onGoBtn(object sender){

			close();

			MusicManager.unpause();
			MusicManager.playRandomBattleMusic();

			// A negative difficulty is raised to 0 before it is sent with the wall post and used
			// in the level picture path and name.
			GameDataCeeper.you.difficult = GameDataCeeper.you.difficult<0?0:GameDataCeeper.you.difficult;
			Mainn.net.send_wallpost(GameDataCeeper.you);

			EndlessGameWindow.shared.open();
			PostingWindow.shared.setLevelPic ("/levels/"+PostingWindow.getDifficalt(GameDataCeeper.you.difficult)+"/", "_l_"+GameDataCeeper.you.difficult+"_"+(GameDataCeeper.currentLevel-1));
			PostingWindow.shared.open();
		}


		public override void open ()
		{
			// The level shown is currentLevel - 1, the same number onGoBtn uses in the picture
			// name.
			_level.text = (GameDataCeeper.currentLevel-1).ToString();
			_level.x = 67-_level.width/2;

			_deadCount.text = GameDataCeeper.you.kills.ToString();
			_deadCount.x = 135-_deadCount.width*0.5f;

			_m_count.text = "+"+GameDataCeeper.mifrilToVin.ToString();
			_m_count.x = 309-_m_count.width/2;
			_mifril_container.visible = false;

			height = _background.height;


			_label.text = Strings.getString("ПОЗДРАВЛЯЕМ!\n\rВЫ ПОБЕДИЛИ!");


			int time = (int)(GameDataCeeper.time*0.001f);
			int hours = time/60/60;
			int minutes = (time/60) - hours*60;
			int seconds = time-minutes*60-hours*3600;
			string m = minutes.ToString();
			if(m.Length <= 1)
				m = "0"+m;
			string s = seconds.ToString();
			if(s.Length <= 1)
				s = "0"+s;

			_time_text.text = m+":"+s;

			MusicManager.pause();
			SoundManager.playJingle("jingle_game_win");
			
			// The titles are moved onto the top layer only after base.open. They start hidden,
			// with _onDelay set, so that update controls when they appear.
			base.open ();

			GUIManager.topLayer.addChild(_titles, false);
			_titles.y = GameDataCeeper.current_height-_titles.height;

			_titles_left.y = _titles.y;
			_titles_right.y = _titles.y;

			// The side fillers split the rest of a 1920-wide row. A 1277-wide titles sprite leaves
			// (1920-1277)/2 = 321.5 on each side, and the titles start right after the left
			// filler.
			_titles_left.width = (1920f-_titles.width)/2f;
			_titles_right.width = (1920f-_titles.width)/2f;

			_titles.x = _titles_left.width;
			_titles_right.x = _titles.x + _titles.width;

			GUIManager.topLayer.addChild(_titles_left, false);
			GUIManager.topLayer.addChild(_titles_right, false);
			_titles.visible = false;
			_titles_right.visible = false;
			_titles_left.visible = false;
			_onDelay = true;
		}
		/// <summary>
		/// Adds the titles sprite and both fillers back to container, where the constructor placed
		/// the titles.
		/// </summary>
		public override void onClose ()
		{
			container.addChild(_titles, false);
			container.addChild(_titles_right, false);
			container.addChild(_titles_left, false);
		}

		/// <summary>
		/// Each call advances by Mainn.delta. During the delay, _delta counts up to 1500; then all
		/// three sprites become visible at alpha 0. During the fade, alpha = _delta/4000 (2000 ms
		/// gives 0.5) until _delta reaches 4000, when alpha is pinned at 1 and the counter resets.
		/// </summary>
		public void update(){
			if(_onDelay){
				_delta+= Mainn.delta;
				if(_delta >= DELAY_TIME){
					_delta = 0;
					_onDelay = false;
					_onFade = true;
					_alpha = 0;
					_titles.image.color = new Color(_titles.image.color.r, _titles.image.color.g, _titles.image.color.b, _alpha);
					_titles_left.image.color = new Color(_titles_left.image.color.r, _titles_left.image.color.g, _titles_left.image.color.b, _alpha);
					_titles_right.image.color = new Color(_titles_right.image.color.r, _titles_right.image.color.g, _titles_right.image.color.b, _alpha);
					_titles.visible = true;
					_titles_right.visible = true;
					_titles_left.visible = true;
				}
			}
			if(_onFade){
				if(_delta < FADE_TIME){
					_delta+= Mainn.delta;
					_alpha = (float)_delta/FADE_TIME;
				}else{
					_onFade = false;
					_alpha = 1;
					_delta = 0;
				}
				_titles.image.color = new Color(_titles.image.color.r, _titles.image.color.g, _titles.image.color.b, _alpha);
				_titles_left.image.color = new Color(_titles_left.image.color.r, _titles_left.image.color.g, _titles_left.image.color.b, _alpha);
				_titles_right.image.color = new Color(_titles_right.image.color.r, _titles_right.image.color.g, _titles_right.image.color.b, _alpha);
			}
		}

		/// <summary>
		/// Places the bottom of the titles at the larger of the window height and the monitor
		/// height, offset by this window's own y.
		/// </summary>
		public void onFullScreen(){
			int realw = Screen.width<Screen.currentResolution.width?Screen.currentResolution.width:Screen.width;
			int realh = Screen.height<Screen.currentResolution.height?Screen.currentResolution.height:Screen.height;
			_titles.y = realh-y-_titles.height;
		}

		/// <summary>
		/// Recenters the titles within the background and puts their bottom at default_height,
		/// again minus this window's y.
		/// </summary>
		public void onNormalScreen(){
			_titles.x = (_background.width-_titles.width)/2f;
			_titles.y = GameDataCeeper.default_height-y-_titles.height;
		}
	}
}

/*
 * Builds the defeat summary (levels, kills, time and mifril earned), credits that mifril to the
 * player and decides what happens on continue. open fills in the texts, talks to the server and
 * sets the static _time countdown to 2000. updateTime subtracts Mainn.delta and, when _time
 * reaches zero, openOverTime shows the window through base.open. onGoBtn, reached from the
 * continue button or the cross, advances the session, fires bonuses, quests and promos, may open
 * PostingWindow with a level picture, then queues the first map and closes. Buying a life leads to
 * onLifeByed, which restarts the level instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class GameOverWindow : BaseWindow
	{
		private static GameOverWindow _instance;

		private TextField _m_count;
		private TextField _title;
		private CustomButton _selected_btn;
		private TextField _time_text;
		private TextField post_text;
		private TextField _deadCount;
		private TextField _level;

		public static int _time;
		private List<CustomButton> _btns;
		private BaseGUiContainer _restart_btns_container;
		private bool _need_wall_post;
		public HoveringTextButton _go_btn;
		public ImageSprite _mifril_container;

		public GameOverWindow ()
		{
			_instance = this;
			// Each new instance resets lives to 3.
			GameDataCeeper.lifes_count = 3;

			_background = ImageSpriteStack.getImageSprite ("descr_bg");
			_background.image.type = Image.Type.Sliced;
			_background.width = 770;
			_background.height = 505;
			_background.mouseEnabled = true;
			addChild (_background);

			BaseGUiContainer _defeat_container = new BaseGUiContainer (string.Empty);
			ImageSprite _sprite = ImageSpriteStack.getImageSprite ("defeat_window");
			_sprite.x = 23;
			_sprite.y = 20;
			_defeat_container.addChild (_sprite);
			_defeat_container.x = 50;
			_defeat_container.y = 10;

			_title = TextFieldStack.getTextField ();
			_title.text = Strings.getString ("ИГРА ОКОНЧЕНА");
			_title.size = 62;
			_title.x = (_background.width - _title.width) / 2;
			_title.y = 25;
			addChild (_title);

			this.width = _background.width;
			this.height = _background.height;

			_level = TextFieldStack.getTextField();
			// Shows one less than currentLevel; every open writes this value again.
			_level.text = (GameDataCeeper.currentLevel-1).ToString();
			_level.font = TextField.ratingFontBold;
			_level.fontStyle = FontStyle.Bold;
			_level.size = 24;
			// The four values are centred on fixed columns at x = 67, 132, 205 and 307 inside the
			// defeat container, so each x is the column minus half the text width.
			_level.x = 67 - _level.width/2;
			_level.y = 132;
			_defeat_container.addChild (_level);

			_deadCount = TextFieldStack.getTextField();
			_deadCount.font = TextField.ratingFontBold;
			_deadCount.fontStyle = FontStyle.Bold;
			_deadCount.size = 24;
			_deadCount.text = GameDataCeeper.you.kills.ToString();
			_deadCount.x = 132 - _deadCount.width*0.5f;
			_deadCount.y = 132;
			_defeat_container.addChild (_deadCount);

			_m_count = TextFieldStack.getTextField();
			_m_count.font = TextField.ratingFontBold;
			_m_count.fontStyle = FontStyle.Bold;
			_m_count.size = 24;
			_m_count.text = "+"+GameDataCeeper.mifrilToAdd.ToString();
			_m_count.x = 307 - _m_count.width/2;
			_m_count.y = 132;
			_defeat_container.addChild (_m_count);

			// GameDataCeeper.time is scaled by 0.001 and split into hours, minutes and seconds,
			// and only minutes and seconds are shown, padded to two digits; 3725000 gives 3725,
			// which is 1 hour, 2 minutes and 5 seconds, displayed as "02:05".
			int time = (int)(GameDataCeeper.time*0.001f);
			int hourse = (time)/60/60;
			int minute = (time/60)-(hourse)*60;
			int sec = time-minute*60-(hourse)*3600;
			string mm = minute.ToString ();
			if (mm.Length <= 1) {
				mm = "0" + mm;
			}
			string ssec = sec.ToString ();
			if (ssec.Length <= 1) {
				ssec = "0" + ssec;
			}
			_time_text = TextFieldStack.getTextField();
			_time_text.font = TextField.ratingFontBold;
			_time_text.fontStyle = FontStyle.Bold;
			_time_text.size = 24;
			_time_text.text = mm +":"+ssec;
			_time_text.x = 205 - _time_text.width/2;
			_time_text.y = 132;
			_defeat_container.addChild (_time_text);

			_go_btn = new HoveringTextButton(string.Empty, "freeBtn");
			_go_btn.staticsize = true;
			_go_btn.image.type = Image.Type.Sliced;
			_go_btn.label.size = 60;
			_go_btn.width = 640f;
			_go_btn.height = 100f;
			_go_btn.setText(Strings.getString("ПРОДОЛЖИТЬ"));
			_go_btn.label.x = (_go_btn.width - _go_btn.label.width)/2;
			_go_btn.x = (_background.width -  _go_btn.width)/2;
			_go_btn.y = 366;
			_go_btn.onClick += onGoBtn;
			addChild (_go_btn);

			_restart_btns_container = new BaseGUiContainer (string.Empty);
			_restart_btns_container.x = 24;
			_restart_btns_container.y = 74;

			_btns = new List<CustomButton>();

			HoveringTextButton btn = new HoveringTextButton(Strings.getString ("УРОВЕНЬ ЗАНОВО"), "bluebtnbg");
			btn.stretched = true;
			btn.label.color = TextField.GREY;
			btn.width = 329;
			btn.label.x = (btn.width - btn.label.width)/2;
			_restart_btns_container.addChild(btn);
			_restart_btns_container.height = btn.height;
			// The clicked button is remembered in onLifeButton so onLifeByed can hide it after a
			// life is bought.
			btn.onClick += onLifeButton;
			btn.label.y += 4;

			_restart_btns_container.width = 339;

			_mifril_container = ImageSpriteStack.getImageSprite ("mif50");
			_mifril_container.x = (width - _mifril_container.width) / 2;
			_mifril_container.y = 197;
			addChild (_mifril_container);

			addChild (_defeat_container);

			// The whole summary, columns included, is drawn at 1.8 times its laid-out size.
			_defeat_container.scale = 1.8f;
			// The cross is moved from the default close handler to onGoBtn, so dismissing the
			// window runs the same continue logic as the button.
			_cross.onClick -= onCross;
			_cross.onClick += onGoBtn;
		}

		public void onLifeButton (System.Object sender)
		{
			_selected_btn = sender as CustomButton;
			LifeBuyWindow.shared.open ();
		}

		public void onRestartGame ()
		{
			for (int i = 0; i < _btns.Count; i++) {
				_btns [i].visible = true;
			}
		}

		public void onLifeByed ()
		{
			if (_selected_btn != null) {
				_selected_btn.visible = false;
			}
			// After a bought life the level is reloaded and restarted and music resumes, without
			// the session bookkeeping that onGoBtn does.
			GameDataCeeper.loadLevel ();
			Battle.shared.restartLevel ();
			MusicManager.unpause ();
			MusicManager.playRandomBattleMusic ();
			close ();
		}

		public override void onClose ()
		{
			Battle.shared.deselectTroop ();
		}

		public static GameOverWindow shared
		{
			get
			{
				if (_instance == null)
					_instance = new GameOverWindow();
				return _instance;
			}
		}

		public static void updateTime()
		{
			// Counts down only while _time is positive, so crossing zero opens the window once;
			// _time then stays non-positive until open sets it to 2000 again.
			if (_time > 0) {
				_time -= Mainn.delta;
				if (_time <= 0) {
					_instance.openOverTime ();
				}
			}
		}

		public void openOverTime()
		{
			base.open ();
		}

		public void onGoBtn(object sender)
		{
			// A loss flagged by loseByBtn clears the flag and does not count a session, and any
			// other loss increments it; bonuses start once the session count exceeds 1.
			if (GameDataCeeper.loseByBtn) {
				GameDataCeeper.loseByBtn = false;

			} else {
				GameDataCeeper.session ++;
			}
			if (GameDataCeeper.session > 1) {
				ActionManager.shared.startBonus ();
				if (!PartyWindow.shared.opened) {
					PartyWindow.shared.needActionWindow = true;
				}
			}

			QuestManager.shared.activateQuests (GameDataCeeper.session);
			QuestManager.shared.eventOccured (Quest.Types.session, GameDataCeeper.session);
			PromoManager.shared.newSession (GameDataCeeper.session);

			Mainn.net.send_json ();
			Debug.Log ("GameDataCeeper.session " + GameDataCeeper.session.ToString()); 
			// The load delay defaults to 5000 and drops to 500 only when the session is positive
			// but no posting window is opened.
			LoadFirstMap._load_time = 5000;

			if (GameDataCeeper.session > 0) {

				if (_need_wall_post) {
					GameDataCeeper.haveRecord = false;

					int level = GameDataCeeper.currentLevel - 1;

					// A currentLevel of 1 or less gives a level of 0 or below, which becomes 11 in
					// the picture name; difficulty 2 with currentLevel 5 gives "_l_2_4", and a
					// negative difficulty is written as 0.
					if (level <= 0) {
						level = 11;
					}

					PostingWindow.shared.setLevelPic ("/levels/" + PostingWindow.getDifficalt (GameDataCeeper.you.difficult) + "/", "_l_" + (GameDataCeeper.you.difficult < 0 ? 0 : GameDataCeeper.you.difficult) + "_" + level);
					PostingWindow.shared.open ();
				
				} else {
					int lvl = GameDataCeeper.currentLevel - 1;
					// Without a wall post, the posting window opens only when a record was set,
					// and clearing the flag keeps it to one opening per record.
					if (GameDataCeeper.haveRecord) {
						GameDataCeeper.haveRecord = false;
						int dif = GameDataCeeper.you.difficult < 0 ? 0 : GameDataCeeper.you.difficult;

						int level = GameDataCeeper.currentLevel - 1;

						if (level <= 0) {
							level = 11;
						}

						string path = "_l_" + dif + "_" + level;
						PostingWindow.shared.setLevelPic ("/levels/" + PostingWindow.getDifficalt (GameDataCeeper.you.difficult) + "/", path);

						PostingWindow.shared.open ();
					} else {
						LoadFirstMap._load_time = 500;
					}
				}
			}
			 
			Mainn.shared.addGameObject ("loadfirstmap");

			onRestartGame ();
			Battle.shared.gamestop = false;

			// Non-negative difficulties are reset to 0 for the next run, and negative values are
			// kept.
			if (GameDataCeeper.you.difficult > -1) {
				GameDataCeeper.you.difficult = 0;
			}
			close ();
		}

		public void open ( bool byLose )
		{
			// The byLose path credits mifril and refreshes the summary like open(), but it never
			// offers the wall-post reward: it shows continue and removes the save.
			if( byLose ){
				GameDataCeeper.you.mifril += GameDataCeeper.mifrilToAdd;
				GameDataCeeper.you.mifrilTotal += GameDataCeeper.mifrilToAdd;
				GameDataCeeper.updateRecord();

				MusicManager.pause();

				SoundManager.playJingle ("jingle_game_over");
				_level.text = (GameDataCeeper.currentLevel-1).ToString();
				_level.x = 67 - _level.width/2;
				_deadCount.text = GameDataCeeper.you.kills.ToString();
				_deadCount.x = 132 - _deadCount.width*0.5f;
				_m_count.text = "+"+GameDataCeeper.mifrilToAdd.ToString();
				_m_count.x = 307 - _m_count.width/2;

				DateTime d = DateTime.UtcNow;
				_title.text = Strings.getString ("ИГРА ОКОНЧЕНА");
				_title.x = (_background.width - _title.width) / 2;

				int now = (d.Day + d.Month * 30 + d.Year * 365) * 24 + d.Hour;
				_need_wall_post = false;
				_mifril_container.visible = false;

				_go_btn.setText(Strings.getString("ПРОДОЛЖИТЬ"));
				_restart_btns_container.visible = false;

				height = _background.height;

				int time = (int)(GameDataCeeper.time*0.001f);
				int hourse = (time)/60/60;
				int minute = (time/60)-(hourse)*60;
				int sec = time-minute*60-(hourse)*3600;
				string mm = minute.ToString ();
				if (mm.Length <= 1) {
					mm = "0" + mm;
				}
				string ssec = sec.ToString ();
				if (ssec.Length <= 1) {
					ssec = "0" + ssec;
				}
				_time_text.text = mm +":"+ssec;
				_time = 2000;
				BattleBag.shared.hide ();
				Mainn.net.send_player (GameDataCeeper.you);

				Mainn.removeSave();
			}else{
				open ();
			}
		}

		public override void open ()
		{
			// Mifril is added to both the balance and the lifetime total before updateRecord runs,
			// and each call adds mifrilToAdd again.
			GameDataCeeper.you.mifril += GameDataCeeper.mifrilToAdd;
			GameDataCeeper.you.mifrilTotal += GameDataCeeper.mifrilToAdd;
			GameDataCeeper.updateRecord();

			MusicManager.pause();

			SoundManager.playJingle ("jingle_game_over");
			_level.text = (GameDataCeeper.currentLevel-1).ToString();
			_level.x = 67 - _level.width/2;
			_deadCount.text = GameDataCeeper.you.kills.ToString();
			_deadCount.x = 132 - _deadCount.width*0.5f;
			_m_count.text = "+"+GameDataCeeper.mifrilToAdd.ToString();
			_m_count.x = 307 - _m_count.width/2;
			DateTime d = DateTime.UtcNow;
			int now = (d.Day + d.Month * 30 + d.Year * 365) * 24 + d.Hour;

			// The reward is offered when wallpost_time is positive and the session count is above
			// 0; wallpost_time is zeroed right away, so a later open will not offer it unless
			// something sets it again.
			if (GameDataCeeper.you.wallpost_time > 0 && GameDataCeeper.session > 0) {
				_need_wall_post = true;
				_mifril_container.visible = true;

				_go_btn.setText(Strings.getString("ЗАБРАТЬ НАГРАДУ"));
				GameDataCeeper.you.wallpost_time = 0;
				_go_btn.label.y += 2;

				Mainn.net.send_wallpost (GameDataCeeper.you);
				
			} else {

				_need_wall_post = false;
				_mifril_container.visible = false;

				_go_btn.setText(Strings.getString("ПРОДОЛЖИТЬ"));
				// Only this branch removes the save and sends the player; the reward branch sends
				// the wall post instead.
				Mainn.removeSave();

				Mainn.net.send_player (GameDataCeeper.you);
			}
			_background.height = 501;
			_restart_btns_container.visible = false;
			height = _background.height;

			int time = (int)(GameDataCeeper.time*0.001f);
			int hourse = (time)/60/60;
			int minute = (time/60)-(hourse)*60;
			int sec = time-minute*60-(hourse)*3600;
			_title.text = Strings.getString ("ИГРА ОКОНЧЕНА");
			_title.x = (_background.width - _title.width) / 2;
			string mm = minute.ToString ();
			if (mm.Length <= 1) {
				mm = "0" + mm;
			}
			string ssec = sec.ToString ();
			if (ssec.Length <= 1) {
				ssec = "0" + ssec;
			}
			_time_text.text = mm +":"+ssec;
			// Arms the countdown that updateTime uses to show the window through openOverTime.
			_time = 2000;
			BattleBag.shared.hide ();
		}
	}
}

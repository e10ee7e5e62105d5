/*
 * Builds one shared settings menu on a fixed 1873x1040 background. It has three rows of mutually
 * exclusive buttons for graphics quality, battle speed and magic hints, sound, music and help
 * toggles, and bottom buttons to resume, surrender or exit. Button handlers write choices into
 * GameDataCeeper and apply them through QualitySettings, Application.targetFrameRate and
 * Battle.shared. When the window opens, onOpen and updateState copy the stored choices back into
 * the button highlights. Surrender and exit first open a YesNoWindow whose ok click runs onYes or
 * onExit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class MenuWindow : BaseWindow
	{
		
		/// <summary>
		/// Backing field for the lazily created instance returned by shared; the constructor is
		/// private, so this is the only instance.
		/// </summary>
		private static MenuWindow _instance;

		private BaseGUiContainer _graphCont;
		private BaseGUiContainer _speedCont;
        private BaseGUiContainer _hintCont;

		private string[]  _names;

		/// <summary>
		/// Index into both _graphBtns and QualitySettings.names; it starts at 0, matching _goodBtn,
		/// which the constructor pre-selects.
		/// </summary>
		private int _curQualityLevel;

		/// <summary>
		/// Horizontal gap in pixels between neighbouring buttons in each settings row.
		/// </summary>
		private const int div = 55;

		/// <summary>
		/// Indexed by quality level: slot i holds the button whose name is _names[i], so [0] is
		/// _goodBtn and [2] is _uglyBtn.
		/// </summary>
		private GraphButton[]  _graphBtns;
		/// <summary>
		/// Slot index equals the value stored in GameDataCeeper.gameSpeed and passed to
		/// Battle.shared.setWaitTime.
		/// </summary>
		private GraphButton[] _speedBtns;
        private GraphButton[] _hintBtns;

		private ImageSprite bg;
		private HoveringTextButton _go_btn;
		private HoveringTextButton _lose_btn;
		private HoveringTextButton _cancel;

		private TextField _title;
		private TextField _graphTitle;
		private TextField _speedTitle;
		private TextField _bubbleTitle;

		private GraphButton _uglyBtn;
		private GraphButton _badBtn;
		private GraphButton _goodBtn;

		private GraphButton _lowBtn;
		private GraphButton _normalBtn;
		private GraphButton _highBtn;

        private GraphButton _yesBtn;
        private GraphButton _noBtn;

        private OnOffBtn _sound_btn;
        private OnOffBtn _music_btn;
        private OnOffBtn _help_btn;

		private MenuWindow ()
		{
            bg = ImageSpriteStack.getImageSprite("menu_bg");
            bg.image.type = Image.Type.Sliced;
            bg.width = 1873;
            bg.height = 1040;
			addChild(bg);

			_go_btn = new HoveringTextButton(string.Empty, "start_btn");
			_go_btn.label.size = 47;
			_go_btn.stretched = true;
			_go_btn.height = 110;
			_go_btn.setText(Strings.getString("НАЗАД В ИГРУ"));
			_go_btn.x = 1190 - _go_btn.width;
			_go_btn.y = 870;
			_go_btn.onClick += onGoBtn;
			addChild(_go_btn);

			_lose_btn = new HoveringTextButton(string.Empty, "start_btn");
			_lose_btn.label.size = 47;
			_lose_btn.stretched = true;
			_lose_btn.height = 110;
			_lose_btn.setText(Strings.getString("СДАТЬСЯ"));
			_lose_btn.x = 74;
		    _lose_btn.y = 870;
			_lose_btn.onClick += onLoseBtn;
			addChild(_lose_btn);

			_cancel = new HoveringTextButton(Strings.getString("ВЫХОД"), "start_btn");
			_cancel.stretched = true;
			_cancel.label.size = 47;
			_cancel.height = 110;
			_cancel.setText(Strings.getString("ВЫХОД"));
			_cancel.onClick += onCancel;
			_cancel.x = 0;
			_cancel.y = 870;
			addChild(_cancel);
			
			// Go is right-aligned 38 from the background edge, and exit is centred in the gap
			// between surrender's right edge and go. With go 400 and surrender 400 wide, loseRight =
			// 474, go.x = 1873 - 400 - 38 = 1435, and a 300-wide exit gets x = 474 + (961 - 300) /
			// 2 = 804.
			_go_btn.x = bg.width - _go_btn.width - 38;
			int loseRight = (int)(_lose_btn.x + _lose_btn.width);
            int gapWidth = (int)_go_btn.x - loseRight;	
			int cancelOffset = ((int)(gapWidth - _cancel.width)) / 2;
			_cancel.x = loseRight + cancelOffset;

			width = bg.width;
			height = bg.height;

            // Slots 0 to 2 are read below, so at least three quality levels must be configured or
            // construction throws.
            _names = UnityEngine.QualitySettings.names;

			_graphBtns = new GraphButton[3];
			_speedBtns = new GraphButton[3];

			_title = TextFieldStack.getTextField();
			_title.text = Strings.getString("МЕНЮ");
			_title.size = 60;
            _title.x = (bg.width - _title.width) / 2;
			_title.y = 44;

			addChild(_title);

			_graphTitle = TextFieldStack.getTextField();
			_graphTitle.size = 50;
			_graphTitle.text = Strings.getString("ГРАФИКА");
			_graphTitle.x = 114;
			_graphTitle.y = 225;

			addChild(_graphTitle);

			_speedTitle = TextFieldStack.getTextField();
			_speedTitle.size = 50;
			_speedTitle.text = Strings.getString("СКОРОСТЬ БОЯ");
			_speedTitle.x = 114;
			_speedTitle.y = 450;

			addChild(_speedTitle);

            _bubbleTitle = TextFieldStack.getTextField();
		    _bubbleTitle.multiline = true;
            _bubbleTitle.width = 475;
			_bubbleTitle.text = Strings.getString("ПОДСКАЗКИ СУПЕРУДАРОВ");
            _bubbleTitle.size = 50;
			_bubbleTitle.x = 114;
			// Centres the wrapped, multiline title vertically on y = 705, the middle of the hint
			// button row.
			_bubbleTitle.y = 705 - _bubbleTitle.height / 2;

			addChild(_bubbleTitle);

			_graphCont = new BaseGUiContainer ();

			_uglyBtn = new GraphButton (string.Empty);
			_uglyBtn.label.size = 42;
			_uglyBtn.staticsize = true;
			_uglyBtn.image.type = Image.Type.Sliced;
			_uglyBtn.height = 127;
			_uglyBtn.width = 335;
			_uglyBtn.setText(Strings.getString("Низкие"));
			_uglyBtn.name = _names[2];
			_uglyBtn.onClick += onGraphBtn;
			_uglyBtn.x = 0;

			_graphCont.addChild (_uglyBtn);

			_graphBtns [2] = _uglyBtn;

			_badBtn = new GraphButton (string.Empty);
			_badBtn.label.size = 42;
			_badBtn.staticsize = true;
			_badBtn.image.type = Image.Type.Sliced;
			_badBtn.height = 127;
			_badBtn.width = 335;
			_badBtn.setText(Strings.getString("Средние"));
			_badBtn.name = _names[1];
			_badBtn.onClick += onGraphBtn;
			// With 335-wide buttons and a 55 gap, the buttons land at x = 0, 390 and 780.
			_badBtn.x = _uglyBtn.x + _uglyBtn.width + div;

			_graphCont.addChild (_badBtn);

			_graphBtns [1] = _badBtn;

			_goodBtn = new GraphButton (string.Empty);
			_goodBtn.label.size = 42;
			_goodBtn.staticsize = true;
			_goodBtn.image.type = Image.Type.Sliced;
			_goodBtn.height = 127;
			_goodBtn.width = 335;
			_goodBtn.name = _names[0];
			_goodBtn.setText(Strings.getString("Высокие"));
			_goodBtn.onClick += onGraphBtn;
			_goodBtn.x = _badBtn.x + _badBtn.width + div;

			_graphCont.addChild (_goodBtn);
			// This is only the initial highlight; onOpen and updateState replace it with the
			// stored GameDataCeeper.you.quality.
			_goodBtn.select();

			_graphBtns [0] = _goodBtn;
						
			// 335 * 3 + 55 * 2 = 1115 pixels, the full width of the row.
			_graphCont.width = _goodBtn.width + div + _badBtn.width + div + _uglyBtn.width;
			_graphCont.x = 650;
			_graphCont.y = 197;

			addChild (_graphCont);

			_speedCont = new BaseGUiContainer ();

			_lowBtn = new GraphButton (string.Empty);
			_lowBtn.label.size = 42;
			_lowBtn.staticsize = true;
			_lowBtn.image.type = Image.Type.Sliced;
			_lowBtn.height = 127;
			_lowBtn.width = 335;
			_lowBtn.name = _names [0];
			_lowBtn.setText(Strings.getString("Медленно"));
			_lowBtn.name = "lowBtn";
			_lowBtn.onClick += onSpeedBtn;
			_lowBtn.y = 0;
			_lowBtn.x = 0;
			_speedCont.addChild (_lowBtn);

			_speedBtns [0] = _lowBtn;

			_normalBtn = new GraphButton (string.Empty);
			_normalBtn.label.size = 42;
			_normalBtn.staticsize = true;
			_normalBtn.image.type = Image.Type.Sliced;
			_normalBtn.height = 127;
			_normalBtn.width = 335;
			_normalBtn.name = _names [1];
			_normalBtn.setText(Strings.getString("Нормально"));
			_normalBtn.name = "normalBtn";
			_normalBtn.onClick += onSpeedBtn;
			_normalBtn.y = 0;
			_normalBtn.x = _lowBtn.x + _lowBtn.width + div;
			_speedCont.addChild (_normalBtn);

			_speedBtns [1] = _normalBtn;

			_highBtn = new GraphButton (string.Empty);
			_highBtn.label.size = 42;
			_highBtn.staticsize = true;
			_highBtn.image.type = Image.Type.Sliced;
			_highBtn.height = 127;
			_highBtn.width = 335;
			_highBtn.name = _names [1];
			_highBtn.setText(Strings.getString("Быстро"));
			_highBtn.name = "lowBtn";
			_highBtn.onClick += onSpeedBtn;
			_highBtn.y = 0;
			_highBtn.x = _normalBtn.x + _normalBtn.width + div;
			_speedCont.addChild (_highBtn);
			// This is only the default; updateState reselects from GameDataCeeper.gameSpeed each
			// time the window opens.
			_highBtn.select ();

			_speedBtns [2] = _highBtn;

			_speedCont.width = _highBtn.width + div + _normalBtn.width + div + _lowBtn.width;
			_speedCont.x = 650;
			_speedCont.y = 416;

			addChild (_speedCont);

            _hintCont = new BaseGUiContainer();
            // Slot 0 turns hints on and slot 1 turns them off; onHintBtn and updateState depend on
            // this order.
            _hintBtns = new GraphButton[2];

            _yesBtn = new GraphButton(string.Empty);
            _yesBtn.label.size = 42;
            _yesBtn.staticsize = true;
            _yesBtn.image.type = Image.Type.Sliced;
            _yesBtn.width = 335;
            _yesBtn.height = 127;
            _yesBtn.name = _names[0];
            _yesBtn.setText(Strings.getString("Включить"));
            _yesBtn.name = "yesBtn";
            _yesBtn.onClick += onHintBtn;
            _yesBtn.y = 0;
            _yesBtn.x = 0;
            _hintCont.addChild(_yesBtn);

            _hintBtns[0] = _yesBtn;

            _noBtn = new GraphButton(string.Empty);
            _noBtn.label.size = 42;
            _noBtn.staticsize = true;
            _noBtn.image.type = Image.Type.Sliced;
            _noBtn.height = 127;
            _noBtn.width = 335;
            _noBtn.name = _names[0];
            _noBtn.setText(Strings.getString("Выключить"));
            _noBtn.name = "noBtn";
            _noBtn.onClick += onHintBtn;
            _noBtn.y = 0;
            _noBtn.x = _yesBtn.x + _yesBtn.width + div;
            _hintCont.addChild(_noBtn);

            _hintBtns[1] = _noBtn;

            // 390 + 335 = 725 pixels, the right edge of the second button.
            _hintCont.width = _noBtn.x + _noBtn.width;
            _hintCont.x = 650;
            _hintCont.y = 636;

            addChild(_hintCont);
			
			// Three divider lines: two separate the settings rows and one sits under the title.
			var hor = ImageSpriteStack.getImageSprite("hor_line");
			hor.image.type = Image.Type.Sliced;
			hor.width = 1664;
			hor.x = 100;
			hor.y = 363;
			addChild(hor);
			
			hor = ImageSpriteStack.getImageSprite("hor_line");
			hor.image.type = Image.Type.Sliced;
			hor.width = 1664;
			hor.x = 100;
			hor.y = 580;
			addChild(hor);
			
			hor = ImageSpriteStack.getImageSprite("hor_line");
			hor.image.type = Image.Type.Sliced;
			hor.width = 1125;
			hor.x = 651;
			hor.y = 147;
			addChild(hor);

            _sound_btn = new OnOffBtn();
            _sound_btn.init("btn_sound", string.Empty);
            _sound_btn.onClick += onSoundBtn;
            _sound_btn.x = 1443;
            _sound_btn.y = 665;
            addChild(_sound_btn);

            _music_btn = new OnOffBtn();
            _music_btn.init("btn_music", string.Empty);
            _music_btn.onClick += onMusicBtn;
            _music_btn.x = 1580;
            _music_btn.y = 665;
            addChild(_music_btn);

            _help_btn = new OnOffBtn();
            _help_btn.init("btn_help", string.Empty);
            _help_btn.onClick += onHelpBtn;
            _help_btn.x = 1700;
            _help_btn.y = 658;
            addChild(_help_btn);
		}

        /// <summary>
        /// Opens the shared help window on top of the menu without closing the menu.
        /// </summary>
        public void onHelpBtn(object sender)
        {
            HelpWindow.shared.open();
        }

        public void onMusicBtn(object sender)
        {
            // Flips the toggle first, then starts or stops music to match its new state, so the
            // icon and the audio stay in step.
            _music_btn.select(!_music_btn.selected);
            if (_music_btn.selected)
                MusicManager.musicOn();
            else
                MusicManager.musicOff();
        }

        public void onSoundBtn(object sender)
        {
            // Same flip-then-apply pattern as the music toggle, using SoundManager.
            _sound_btn.select(!_sound_btn.selected);
            if (_sound_btn.selected)
                SoundManager.on();
            else
                SoundManager.off();
        }
		
		/// <summary>
		/// The first access runs the constructor and builds the whole UI; later accesses reuse it.
		/// </summary>
		public static MenuWindow shared
		{
			get
			{
				if(_instance == null)
				{
					_instance = new MenuWindow();
				}
				return _instance;
			}
		}

		/// <summary>
		/// With onStart true the surrender button is hidden and exit is shown. Otherwise surrender
		/// is shown, exit is hidden, and the constructor layout is restored. Either way it then
		/// calls the base open.
		/// </summary>
		public void open(bool onStart)
		{
			if(onStart)
			{
				// Splits the free width into three equal gaps around exit and resume. With bg
				// 1873, go 400 and cancel 300: s = 391, cancel.x = 391, go.x = 391 + 300 + 391 =
				// 1082.
				float s = (bg.width - (_go_btn.width + _cancel.width)) / 3;
				_cancel.x = s;
				_go_btn.x = _cancel.x + _cancel.width + s;
				
				_lose_btn.visible = false;
				_lose_btn.enable = false;
				_cancel.visible = true;
				_cancel.enable = true;
			}
			else
			{
				_lose_btn.visible = true;
				_lose_btn.enable = true;
				
				// Recomputes the in-battle layout because an earlier onStart open may have moved
				// both buttons.
				_go_btn.x = bg.width - _go_btn.width - 38;
				int loseRight = (int)(_lose_btn.x + _lose_btn.width);
               	int gapWidth = (int)_go_btn.x - loseRight;	
				int cancelOffset = ((int)(gapWidth - _cancel.width))/2;
				_cancel.x = loseRight + cancelOffset;
				
				_cancel.visible = false;
				_cancel.enable = false;
			}
			
			open();
		}

		/// <summary>
		/// Resets every caption after a language change and repositions whatever depends on text
		/// width. Button sizes stay fixed, so the row widths come out the same.
		/// </summary>
		public void updateLanguage()
		{
			_go_btn.setText(Strings.getString("НАЗАД В ИГРУ"));
			_go_btn.x = 1190 - _go_btn.width;
			
			_lose_btn.setText(Strings.getString("СДАТЬСЯ"));
			_cancel.setText(Strings.getString("ВЫХОД"));
			_cancel.x = 0;
			
			// Same right-aligned resume and centred exit layout as the constructor, redone because
			// the new captions may change button widths.
			_go_btn.x = bg.width - _go_btn.width - 38;
			int loseRight = (int)(_lose_btn.x + _lose_btn.width);
            int gapWidth = (int)_go_btn.x - loseRight;
			int cancelOffset = ((int)(gapWidth - _cancel.width)) / 2;
			_cancel.x = loseRight + cancelOffset;
			
			width = bg.width;
			height = bg.height;
			
			_title.text = Strings.getString("МЕНЮ");
			_title.x = (bg.width - _title.width) / 2;
			_graphTitle.text = Strings.getString("ГРАФИКА");
			_speedTitle.text = Strings.getString("СКОРОСТЬ БОЯ");
			_bubbleTitle.text = Strings.getString("ПОДСКАЗКИ СУПЕРУДАРОВ");

			// New text can wrap onto a different number of lines, so the title is re-centred on y
			// = 705.
			_bubbleTitle.y = 705 - _bubbleTitle.height / 2;
			
			_uglyBtn.setText(Strings.getString("Низкие"));
			_badBtn.setText(Strings.getString("Средние"));
			_goodBtn.setText(Strings.getString("Высокие"));
			
			_graphCont.width = _goodBtn.width + div + _badBtn.width + div + _uglyBtn.width;
			
			_lowBtn.setText(Strings.getString("Медленно"));
			_normalBtn.setText(Strings.getString("Нормально"));
			_highBtn.setText(Strings.getString("Быстро"));
			
			_speedCont.width = _highBtn.width + div + _normalBtn.width + div + _lowBtn.width;
			
			_yesBtn.setText(Strings.getString("Включить"));
			_yesBtn.y = 0;
			_yesBtn.x = 0;
			_noBtn.setText(Strings.getString("Выключить"));
			_noBtn.y = 0;
			_noBtn.x = _yesBtn.x + _yesBtn.width + div;
		}

		/// <summary>
		/// Clicking an already-selected button does nothing. Otherwise it selects the clicked
		/// button, clears the others, and looks up the clicked button's name in _names to find the
		/// quality level to apply. If no name matches, the highlight changes but the quality does
		/// not.
		/// </summary>
		private void onGraphBtn(object sender)
		{
			var btn = sender as TextButton;

			if(btn.isOn)
				return;

			btn.select();

			for(int i = 0; i < _graphBtns.Length; i++)
			{
				if(_graphBtns[i].Equals(btn) == false)
				{
					_graphBtns[i].deselect();
				}
			}

			for(int i = 0; i < _names.Length; i++)
			{
				if(_names[i].Equals(btn.name))
                {
					setQualityLevel(i);
				}
			}
		}

		/// <summary>
		/// The clicked button's position in _speedBtns becomes both the stored game speed and the
		/// battle wait-time level. Every other button is deselected in the same pass.
		/// </summary>
		private void onSpeedBtn(object sender)
		{
			var btn = sender as TextButton;
			
			if(btn.isOn)
				return;
			
			btn.select();
			
			for(int i = 0; i < _speedBtns.Length; i++)
			{
				if(_speedBtns[i].Equals(btn))
				{
					GameDataCeeper.gameSpeed = i;
					Battle.shared.setWaitTime(i);
				}
				else
				{
					_speedBtns[i].deselect();
				}
			}
		}

        /// <summary>
        /// Ignores repeat clicks, keeps the two hint buttons exclusive, and stores the choice in
        /// GameDataCeeper.showMagicHints by which slot was clicked.
        /// </summary>
        private void onHintBtn(object sender)
        {
            var btn = sender as TextButton;

            if (btn.isOn)
                return;

            btn.select();

            for (int i = 0; i < _hintBtns.Length; i++)
            {
                if (_hintBtns[i].Equals(btn) == false)
                {
                    _hintBtns[i].deselect();
                }
            }

			if(btn.Equals(_hintBtns[0]))
			{
			     GameDataCeeper.showMagicHints = true;
			}
			else if(btn.Equals(_hintBtns[1]))
			{
			     GameDataCeeper.showMagicHints = false;
			}
        }

		/// <summary>
		/// Saves settings to the server before closing so the choices made in the menu are kept.
		/// </summary>
		private void onGoBtn(object sender)
		{
            Server.shared.saveSettings();

			close();
		}

		/// <summary>
		/// Surrender is not immediate: the confirmation's ok button is wired to onYes.
		/// </summary>
		private void onLoseBtn(object sender)
		{
			YesNoWindow msw = new YesNoWindow();
			msw.open();
			
			msw.setText(Strings.getString("Вы действительно хотите сдаться?"));
			msw.ok.onClick += onYes;
		}

		/// <summary>
		/// Surrender stays disabled while the game-over window is open, so a finished battle cannot
		/// be lost again.
		/// </summary>
		protected override void onOpen ()
		{
			if(GameOverWindow.shared.opened == true)
			{
				_lose_btn.enable = false;
			}

			if (GameDataCeeper.showMagicHints == true) {
                _hintBtns[0].select();
                _hintBtns[1].deselect();
            }
            else {
                _hintBtns[1].select();
                _hintBtns[0].deselect();
            }

			updateState();
		}

		/// <summary>
		/// Only changes highlights from GameDataCeeper.showMagicHints, gameSpeed and you.quality.
		/// It does not call setQualityLevel, change _curQualityLevel or apply any setting.
		/// </summary>
		private void updateState()
		{
			if (GameDataCeeper.showMagicHints == true) 
			{
                _hintBtns[0].select();
                _hintBtns[1].deselect();
            }
            else {
                _hintBtns[0].deselect();
                _hintBtns[1].select();
            }

			for(int i = 0; i < _speedBtns.Length; i++)
			{
				if(i == GameDataCeeper.gameSpeed)
				{
					_speedBtns[i].select();
				}
				else
				{
					_speedBtns[i].deselect();
				}
			}
			
			for(int i = 0; i < _graphBtns.Length; i++)
			{
				if(i == GameDataCeeper.you.quality)
				{
					_graphBtns[i].select();
				}
				else
				{
					_graphBtns[i].deselect();
				}
			}
		}
		
		/// <summary>
		/// Closes this menu and any open upgrade, game-over or quest window before the battle is
		/// lost.
		/// </summary>
		private void onYes(object sender)
		{
			close();
			
			if(UpgradeWindow.shared.opened == true)
			{
				UpgradeWindow.shared.close();
			}
			
			if(GameOverWindow.shared.opened == true)
			{
				GameOverWindow.shared.close();
			}

			if(QuestWindow.shared.opened == true) {
				QuestWindow.shared.close();

			}
			
			// Set before Battle.shared.lose runs so the loss is recorded as a surrender.
			GameDataCeeper.loseByBtn = true;
			Battle.shared.lose();
		}

		/// <summary>
		/// level must be 0 to 2, because it indexes _graphBtns. It moves the highlight from the old
		/// level to the new one, applies the Unity quality level, sets the frame-rate target and
		/// particles, and stores the level in GameDataCeeper.you.quality.
		/// </summary>
		public void setQualityLevel(int level)
		{
			_graphBtns [_curQualityLevel].deselect ();
			_curQualityLevel = level;
			_graphBtns [_curQualityLevel].select ();

            UnityEngine.QualitySettings.SetQualityLevel(_curQualityLevel, true);

			// Only level 0 gets a 60 fps target and particles; levels 1 and 2 get 32 fps and
			// particles off.
			if(_curQualityLevel == 0)
            {
				Application.targetFrameRate = 60;
                Battle.shared.enableParticles();
            }
			else
            {
                Battle.shared.disableParticles();
				Application.targetFrameRate = 32;
            }
			
			GameDataCeeper.you.quality = _curQualityLevel;
		}

		/// <summary>
		/// Only stores the speed and updates highlights; unlike onSpeedBtn it does not call
		/// Battle.shared.setWaitTime. level must be 0 to 2.
		/// </summary>
		public void setSpeedLevel(int level)
		{
			for(int i = 0; i < _speedBtns.Length; i++)
			{
				_speedBtns[i].deselect();
			}

			GameDataCeeper.gameSpeed = level;
			_speedBtns [GameDataCeeper.gameSpeed].select();
		}

		/// <summary>
		/// While session is negative and the rounded frame rate is under 30, each call raises the
		/// quality index by one until it reaches 2. For example, at 25 fps it goes from 0 to 1 and
		/// then to 2 on the next qualifying call.
		/// </summary>
		public void Update()
		{
			if (GameDataCeeper.session < 0 && Mathf.RoundToInt(GameDataCeeper.lastFramerate) < 30 && _curQualityLevel < 2)
			{
				setQualityLevel(_curQualityLevel + 1);
			}
		}

		/// <summary>
		/// Exit is confirmed through a YesNoWindow whose ok button calls onExit.
		/// </summary>
		public void onCancel(object sender)
		{
			YesNoWindow msw = new YesNoWindow();
			msw.open();
			
			msw.setText(Strings.getString("Вы действительно хотите выйти?"));
			msw.ok.onClick += onExit;
		}

		/// <summary>
		/// Closes the menu, ends the battle and returns to the start screen, in that order.
		/// </summary>
		public void onExit(object sender)
		{
			close();
			Battle.shared.exit();
			StartWindow.shared.open();
		}
		
		/// <summary>
		/// Saves settings on close, so the choices are stored even when the window is closed
		/// without the resume button.
		/// </summary>
		public override void onClose()
		{
			Server.shared.saveSettings();
		}
	}
}

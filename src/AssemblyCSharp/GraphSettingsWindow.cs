/*
 * Lets the player pick one of three graphics presets, each button tied to one of the first three
 * entries of QualitySettings.names. A click selects that button alone, applies the matching
 * quality level and sends the player to the server; setQualityLevel applies a level without
 * sending. Update moves the level index up while the tutorial runs and the frame rate stays under
 * 30.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class GraphSettingsWindow : BaseWindow
	{
		private static GraphSettingsWindow _instance;
		private TextField _fps;
		private string[] _names;
		private int _curQualityLevel;
		private GraphButton[] _btns;

		private GraphSettingsWindow ()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite ("settings_bg");
			width = bg.width;
			height = bg.height;
			addChild (bg);

			// Layout offsets use Mainn.ratio only on screens at least 750 pixels high, and smaller
			// screens use 1.
			float ratio = Screen.height >= 750 ? Mainn.ratio : 1;

			_fps = TextFieldStack.getTextField ();
			_fps.text = "60 fps";
			_fps.size = 20;
			_fps.x = (width - _fps.width) / 2;
			_fps.y = 60 * ratio;

			_names = QualitySettings.names;

			_btns = new GraphButton[3];
			GraphButton b;

			b = new GraphButton ("Высокие");
			b.name = _names [0];
			b.onClick += onBtn;
			b.y = 56 * ratio + (116 * ratio - b.height) / 2;
			b.x = (width / 3 - b.width) / 2;
			addChild (b);
			b.select ();
			_btns [0] = b;
			b = new GraphButton ("Средние");
			b.name = _names [1];
			b.onClick += onBtn;
			b.y = 56 * ratio + (116 * ratio - b.height) / 2;
			b.x = (1 * width / 3) + (width / 3 - _btns [0].width) / 2;
			addChild (b);
			_btns [1] = b;
			b = new GraphButton ("Низкие");
			b.name = _names [2];
			b.onClick += onBtn;
			b.y = 56 * ratio + (116 * ratio - b.height) / 2;
			b.x = (2 * width / 3) + (width / 3 - _btns [0].width) / 2;
			addChild (b);
			_btns [2] = b;

			// These positions replace the ones set above: the width left inside a 28-pixel margin
			// is split into four equal gaps. For width 600, ratio 1 and three 120-wide buttons,
			// dist is 544, div is 46 and the buttons start at 74, 240 and 406, leaving 74 on each
			// side.
			float dist = width - 56 * ratio;
			float dist2 = dist - (_btns [2].width + _btns [1].width + _btns [0].width);
			float div = dist2 / 4;
			_btns [0].x = 28 * ratio + div;
			_btns [1].x = _btns [0].x + _btns [0].width + div;
			_btns [2].x = _btns [1].x + _btns [1].width + div; 

			HoveringTextButton backBtn = new HoveringTextButton ("НАЗАД В ИГРУ", "start_btn");
			backBtn.x = (bg.width - backBtn.width)/2;
			backBtn.y = 175 * ratio + (94 * ratio - backBtn.height) / 2;
			backBtn.onClick += onGoBtn;
			addChild (backBtn);
			_cross.onClick -= onCross;
			_cross.onClick += onGoBtn;
		}

		public static GraphSettingsWindow shared
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GraphSettingsWindow ();
				}
				return _instance;
			}
		}

		protected override void onOpen()
		{
		}

		private void onGoBtn(System.Object sender)
		{
			close();
		}

		private void onBtn(System.Object sender)
		{
			TextButton btn = sender as TextButton;
			if (btn.isOn)
				return;
			
			btn.select ();
				
			for (int i = 0; i < _btns.Length; i++) {
				if (!_btns [i].Equals (btn)) {
					_btns [i].deselect ();
				}
			}
			for(int i = 0; i < _names.Length; i++)
			{
				// A button's name holds a quality name, so its index in _names is the level passed
				// to SetQualityLevel, with expensive changes applied.
				if (_names[i].Equals(btn.name))
				{
					QualitySettings.SetQualityLevel (i, true);
					_curQualityLevel = i;
					GameDataCeeper.you.quality = _curQualityLevel;
					Mainn.net.send_player (GameDataCeeper.you);
				}
			}
		}

		public void setQualityLevel(int level)
		{
			// The level indexes the three buttons, so it must lie from 0 to 2.
			_btns[_curQualityLevel].deselect ();
			_curQualityLevel = level;
			_btns[_curQualityLevel].select ();
			QualitySettings.SetQualityLevel (_curQualityLevel, true);
			GameDataCeeper.you.quality = _curQualityLevel;
		}

		public void Update() 
		{
			// Each call made while the tutorial is enabled and the rounded frame rate is under 30
			// raises the index by one, stopping at 2.
			if (Tutorial.shared.enable && Mathf.RoundToInt(GameDataCeeper.lastFramerate) < 30 && _curQualityLevel < 2) {
				setQualityLevel (_curQualityLevel + 1);
			}
		}
	}
}

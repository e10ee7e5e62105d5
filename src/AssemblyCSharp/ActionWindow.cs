/*
 * Builds a single shared popup with seven daily reward slots joined by six connector lines, each
 * slot's icon taken from the reward info ActionManager gives for days 1 to 7. open(byButton)
 * chooses whether the claim button or the back button is shown. setDay lights up the slots and
 * lines reached so far. Claiming calls ActionManager.shared.getBonus and closes, and every close
 * refreshes PartyWindow through onClose.
 */
using System;
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
	public class ActionWindow : BaseWindow
	{
		static ActionWindow _instance;
		/// <summary>
		/// Seven day slots; index i holds day i + 1, and its enable flag marks a day already
		/// reached.
		/// </summary>
		ActionImage[] _btns;
		/// <summary>
		/// Six connector lines; line i starts at x 123 + i * 101, exactly where slot i (45 + i *
		/// 101, 78 wide) ends, so it joins slot i to slot i + 1.
		/// </summary>
		ActionImage[] _lns;
		CheckableTextButton _get, _back;

		private ActionWindow()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite("action_bg");
			bg.x = 0;
			bg.y = 0;
			addChild(bg, false);
			width = bg.width;
			height = bg.height;

			//days
			_btns = new ActionImage[7];
			for (int i = 0; i < _btns.Length; i++)
			{
				ActionImage action = new ActionImage("actionBtn");
				action.y = 146f;
				// Slots are 101 px apart starting at x 45, so day 7 sits at x 651.
				action.x = 45 + i * 101;
				_btns[i] = action;
				action.enable = false;
				action.width = 78;
				action.height = 78;

				// Reward info is looked up by 1-based day number; "type" picks the icon and
				// "value" is either the amount shown or, for items, the item key passed to
				// GameDataCeeper.getItem.
				var info = ActionManager.shared.getRewardInfo(1 + i);
				var type = (string)info["type"];
				var val = (int)info["value"];

				ImageSprite icon = ImageSpriteStack.getImageSprite();
				// Any type other than these three leaves the icon without a sprite.
				if (type.Equals("mifril"))
					icon.setSprite("free_mifril");
				if (type.Equals("star"))
					icon.setSprite("free_star");
				if (type.Equals("item"))
				{
					int key = (int)info["value"];
					JsonObject item = GameDataCeeper.getItem(key);
					icon.setSprite((string)item["icon"]);
				}

				action.addChild(icon, false);
				icon.x = (action.width - icon.width) / 2;
				icon.y = (action.height - icon.height) / 2;

				// Only mifril rewards get a "+value" label, placed 10 px in from the icon's
				// lower-left corner.
				if (type.Equals("mifril"))
				{
					TextField count = TextFieldStack.getTextField();
					count.font = TextField.mifrilFont;
					count.size = 10;
					count.text = "+" + val;
					count.x = icon.x - 10;
					count.y = icon.y + icon.height - count.height - 10;
					action.addChild(count, false);
				}

				addChild(action, false);

				TextField text = TextFieldStack.getTextField();
				text.text = (i + 1) + " день";
				text.size = 16;
				text.x = action.x + (action.width - text.width) / 2; ;
				text.y = action.y + 86;
				addChild(text, false);
			}

			//lines
			_lns = new ActionImage[6];
			for (int i = 0; i < _lns.Length; i++)
			{
				ActionImage line = new ActionImage("actionLine");
				line.y = 176f;
				line.x = 123 + i * 101;
				_lns[i] = line;
				line.enable = false;
				addChild(line, false);
			}

			//get
			_get = new CheckableTextButton("ЗАБРАТЬ БОНУС", "start_btn");
			_get.image.type = UnityEngine.UI.Image.Type.Sliced;
			_get.width = 251;
			_get.height = 57;
			_get.setText("ЗАБРАТЬ БОНУС");
			_get.x = (bg.width - _get.width) / 2;
			_get.y = 291;
			_get.onClick += onGetBtn;
			addChild(_get, false);

			//back
			_back = new CheckableTextButton("НАЗАД", "start_btn");
			_back.image.type = UnityEngine.UI.Image.Type.Sliced;
			_back.width = 251;
			_back.height = 57;
			_back.setText("НАЗАД");
			_back.x = (bg.width - _back.width) / 2;
			// Both buttons share one spot; open(bool) makes exactly one of them visible and
			// enabled.
			_back.y = 291;
			_back.onClick += onBackBtn;
			_back.visible = false;
			_back.enable = false;
			addChild(_back, false);
		}

		/// <summary>
		/// The constructor is private, so this lazily created instance is the only one.
		/// </summary>
		public static ActionWindow shared
		{
			get
			{
				if (_instance == null)
					_instance = new ActionWindow();
				return _instance;
			}
		}

		/// <summary>
		/// byButton true shows only the back button, for viewing; false shows only the claim
		/// button.
		/// </summary>
		public void open(bool byButton)
		{
			if (byButton)
			{
				_get.visible = false;
				_get.enable = false;
				_back.visible = true;
				_back.enable = true;
			}
			else
			{
				_get.visible = true;
				_get.enable = true;
				_back.visible = false;
				_back.enable = false;
			}
			open();
		}

		public void setDay(int day)
		{
			if (day <= _btns.Length)
			{
				for (int i = 0; i < day; i++)
				{
					_btns[i].enable = true;
					if (i < _lns.Length)
						_lns[i].enable = true;
				}
				for (int i = day; i < _btns.Length; i++)
				{
					_btns[i].enable = false;
					if (i < _lns.Length)
						_lns[i].enable = false;
				}
			}
		}

		public void onGetBtn(object sender)
		{
			SoundManager.playSound("buy_mifril");
			ActionManager.shared.getBonus();
			close();
		}

		public void onBackBtn(object sender)
		{
			close();
		}

		/// <summary>
		/// Runs on every close, whether it came from the claim button or the back button.
		/// </summary>
		public override void onClose()
		{
			base.onClose();
			PartyWindow.shared.updateState();
		}
	}
}

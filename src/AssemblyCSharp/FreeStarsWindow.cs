/*
 * Offers a free reward, either mifril or a star depending on setType, once all five social tasks
 * are marked done. Four task buttons ask the host page, through Application.ExternalCall, to join
 * a group, add the app, post about the game or invite friends, and onOpen asks it to check
 * progress. checkMask and setComplete mark the buttons. When checkMask finds all five on, it
 * enables the reward button, whose handler calls ActionManager.getFreeStar with the stored type
 * and closes.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class FreeStarsWindow : BaseWindow
	{
		private bool _isStar;
		private static FreeStarsWindow _instance;

		private ImageSprite _value;
		private TextField _title;
		private CheckableTextButton[] _btns;
		private CustomButton _getBtn;
		private TextField _count;

		/// <summary>
		/// Has no access modifier, so it is private and instances come only from shared.
		/// </summary>
		FreeStarsWindow ()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite ("freeStars_bg");
			bg.x = 0;
			bg.y = 0;
			addChild(bg);

			this.width = bg.width;
			this.height = bg.height;

			_title = TextFieldStack.getTextField ();
			_title.text = "МИФРИЛ БЕСПЛАТНО";
			_title.size = 30;
			_title.color = TextField.WHITE;
			_title.multiline = false;
			_title.uitext.alignment = TextAnchor.MiddleCenter;
			_title.x = (bg.width - _title.width)/2;
			_title.y = (57 - _title.height)/2;
			addChild (_title);

			_btns = new CheckableTextButton[5];
			CheckableTextButton btn = new CheckableTextButton ("Установить игру", "freeBtn");
			btn.enable = true;
			// The install task starts selected and its handler is empty, so checkMask only has to
			// mark the other four.
			btn.select ();
			btn.x = (bg.width - btn.width)/2;
			btn.y = 79;
			btn.onClick += onInstall;
			addChild (btn);
			_btns [0] = btn;

			btn = new CheckableTextButton ("Вступить в группу", "freeBtn");
			btn.enable = true;
			btn.x = (bg.width - btn.width)/2;
			btn.y = 145;
			btn.onClick += onJoin;
			addChild (btn);
			_btns [1] = btn;

			string label = string.Empty;
			label = "Добавить в закладки";

			btn = new CheckableTextButton (label, "freeBtn");
			btn.enable = true;
			btn.x = (bg.width - btn.width)/2;
			btn.y = 213;
			btn.onClick += onAdd;
			addChild (btn);
			_btns [2] = btn;

			btn = new CheckableTextButton ("Рассказать об игре", "freeBtn");
			btn.enable = true;
			btn.x = (bg.width - btn.width)/2;
			btn.y = 279;
			btn.onClick += onTell;
			addChild (btn);
			_btns [3] = btn;

			btn = new CheckableTextButton ("Пригласить друзей", "freeBtn");
			btn.enable = true;
			btn.x = (bg.width - btn.width)/2;
			btn.y = 346;
			btn.onClick += onInvite;
			addChild (btn);
			_btns [4] = btn;

			_value = ImageSpriteStack.getImageSprite ("free_mifril");
			_value.x = 135;

			_count = TextFieldStack.getTextField ();
			_count.font = TextField.mifrilFont;
			_count.size = 10;
			_count.text = "+50";

			_getBtn = new CustomButton ();
			_getBtn.init ("getFreeBtn", string.Empty);
			_getBtn.onClick += getReward;
			_getBtn.x = 43;
			_getBtn.y = 416;
			// Disabled until checkMask counts all five tasks as done; getReward disables it again
			// after paying out.
			_getBtn.enable = false;

			// The icon is vertically centred in the reward button, and the count label sits 10
			// pixels left of it and 10 pixels above its bottom edge.
			_value.y = (_getBtn.height - _value.height) / 2;
			_count.x = _value.x - 10;
			_count.y = _value.y + _value.height -  _count.height - 10;

			_getBtn.addChild (_value);
			_getBtn.addChild (_count);
			addChild (_getBtn);

			CheckableTextButton _backBtn = new CheckableTextButton ("НАЗАД", "start_btn");
			_backBtn.image.type = Image.Type.Sliced;
			_backBtn.width = 118;
			_backBtn.height = 57;
			_backBtn.setText ("НАЗАД");
			_backBtn.x = 256;
			_backBtn.y = 416;
			_backBtn.onClick += onBackBtn;
			addChild (_backBtn);
		}

		public static FreeStarsWindow shared
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FreeStarsWindow ();
				}
				return _instance;
			}
		}

		public void onBackBtn(System.Object sender)
		{
			this.close ();
		}

		public void getReward(System.Object sender)
		{
			SoundManager.playSound("buy_mifril");
			// _isStar comes from the last setType call and is false until then.
			ActionManager.shared.getFreeStar (_isStar);
			_getBtn.enable = false;
			this.close ();
		}

		public void setType(bool isStar)
		{
			_isStar = isStar;
			if (isStar) {
				_value.setSprite ("free_star");
				// Recentres the icon within a 57-pixel height because the new sprite may differ in
				// size, and keeps the count label pinned to its lower edge.
				_value.y = (57 - _value.height)/2;

				_title.text = "ЗВЕЗДА БЕСПЛАТНО";
				_title.x = (width - _title.width)/2;

				_count.text = string.Empty;
				_count.y = _value.y + _value.height -  _count.height - 10;
			} else {
				_value.setSprite ("free_mifril");
				_value.y = (57 - _value.height)/2;

				_title.text = "МИФРИЛ БЕСПЛАТНО";
				_title.x = (width - _title.width)/2;

				_count.text = "+50";
				_count.y = _value.y + _value.height -  _count.height - 10;
			}
		}

		public void setComplete(int count)
		{
			// Marks the first count tasks done and the rest not done, so count must lie from 0 to
			// 5 or the array index fails; for count 2, buttons 0 and 1 are selected and 2 to 4 are
			// cleared.
			for (int i = 0; i < count; i++) {
				_btns [i].select ();
			}
			for (int i = count; i < 5; i++) {
				_btns [i].deselect ();
			}
		}

		public void onInstall(System.Object sender)
		{
		}

		public void onJoin(System.Object sender)
		{
			Application.ExternalCall ("joinGroup", GameDataCeeper.you.vk_id);
		}

		public void onAdd(System.Object sender)
		{
			Application.ExternalCall ("addApp");
		}

		public void onTell(System.Object sender)
		{
			// Integer Range excludes its upper bound, so the host receives 0, 1, 2 or 3.
			int random_post_number = UnityEngine.Random.Range (0, 4);
			Application.ExternalCall("tellToFriends", random_post_number);
		}

		public void onInvite(System.Object sender)
		{
			Application.ExternalCall ("inviteFriends");
		}

		protected override void onOpen()
		{
			Application.ExternalCall ("checkAction", GameDataCeeper.you.vk_id);
		}

		public void checkMask(int mask)
		{
			// Bits 2, 4, 8 and 16 map to buttons 1 to 4, and bit 1 is not read. This method only
			// selects buttons and never clears them.
			if ((mask & 2) == 2) {
				_btns [1].select ();
			}
			if ((mask & 4) == 4) {
				_btns [2].select ();
			}
			if ((mask & 8) == 8) {
				_btns [3].select ();
			}
			if ((mask & 16) == 16) {
				_btns [4].select ();
			}
			// With mask 30 all four bits are set, and together with button 0 the count reaches 5,
			// which enables the reward button.
			int count = 0;
			for (int i = 0; i < _btns.Length; i++) {
				if (_btns [i].isOn) {
					count++;
				}
			}
			if (count == _btns.Length) {
				_getBtn.enable = true;
			}
		}
	}
}

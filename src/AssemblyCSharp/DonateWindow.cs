/*
 * Shows a donation screen with four purchase buttons, a back button, a thank-you counter and the
 * player's mifril balance, all read from GameDataCeeper. Each purchase button goes to onDonateBtn,
 * which sends the player state to the server and then asks the host page, through
 * Application.ExternalCall, to place an "order" with that button's data. The counter panel stays
 * hidden until hideDonate is called, and onOpen refreshes both numbers each time the window opens.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class DonateWindow : BaseWindow
	{
		private static DonateWindow _instance;
		private TextField _donate_count;
		private DonateBtn _donate_btn;
		private ImageSprite _count_bg;
		private TextField _m_count;

		public DonateWindow()
		{
			// Set here as well as in shared, so a window built directly still becomes the one
			// shared returns.
			_instance = this;

			_background = ImageSpriteStack.getImageSprite("donatebg");
			_background.mouseEnabled = true;
			_background.image.type = Image.Type.Sliced;
			addChild(_background);

			this.width = _background.width;
			this.height = _background.height;

			// The four buttons share one handler and sit 76 pixels apart in one column;
			// onDonateBtn tells them apart only by their data.
			DonateBtn btn = new DonateBtn (1);
			btn.x = 84;
			btn.y = 94;
			btn.onClick += onDonateBtn;
			addChild (btn);
			btn = new DonateBtn (2);
			btn.x = 84;
			btn.y = 170;
			btn.onClick += onDonateBtn;
			addChild (btn);
			btn = new DonateBtn (3);
			btn.x = 84;
			btn.y = 246;
			btn.onClick += onDonateBtn;
			addChild (btn);
			btn = new DonateBtn (47);
			btn.x = 84;
			btn.y = 322;
			btn.onClick += onDonateBtn;
			addChild (btn);

			HoveringTextButton backBtn = new HoveringTextButton ("НАЗАД", "start_btn");
			backBtn.image.type = Image.Type.Sliced;
			backBtn.x = width - backBtn.width - 30;
			backBtn.y = height - 28 - backBtn.height;
			backBtn.onClick += onCloseBtn;
			addChild(backBtn);

			_donate_count = TextFieldStack.getTextField();
			_donate_count.size = 24;
			_donate_count.text = "Спасибо сказали " + GameDataCeeper.donateCount.ToString() + " игроков";

			_count_bg = ImageSpriteStack.getImageSprite ("descr_bg");
			_count_bg.image.type = Image.Type.Sliced;
			_count_bg.addChild (_donate_count);
			_count_bg.y = 337;
			_donate_count.y = (int)((_count_bg.height - _donate_count.height) / 2);
			addChild (_count_bg);
			_count_bg.visible = false;

			// Called while the panel is still hidden so it is already sized and centred when
			// hideDonate reveals it.
			updateDonateCount ();

			_m_count = TextFieldStack.getTextField ();
			_m_count.text = GameDataCeeper.you.mifril.ToString();
			_m_count.color = TextField.WHITE;
			_m_count.size = 20;
			_m_count.x = 70;
			_m_count.y = 449;
			addChild (_m_count);
		}

		public void updateMifril()
		{
			_m_count.text = GameDataCeeper.you.mifril.ToString();
		}

		/// <summary>
		/// The text sits 10 pixels inside the panel and the panel gets 20 extra pixels, so the
		/// padding is equal on both sides; for a 500-wide window and a 200-wide label the panel
		/// becomes 220 wide at x = 140.
		/// </summary>
		public void updateDonateCount()
		{
			_donate_count.text = "Спасибо сказали " + GameDataCeeper.donateCount.ToString() + " игроков";
			_donate_count.x = 10;
			_count_bg.width = _donate_count.width + 20;
			_count_bg.x = (width - _count_bg.width) / 2;
		}

		public void hideDonate()
		{
			if (_donate_btn != null)
				_donate_btn.visible = false;
			_count_bg.visible = true;
		}

		private void onCloseBtn(System.Object sender)
		{
			close();
			PartyWindow.shared.updateState ();
		}

		protected override void onOpen()
		{
			updateDonateCount();
			updateMifril();
		}

		public void onDonateBtn(System.Object sender)
		{
			// Player state is pushed to the server before the host page is asked to take the
			// order, and the sound plays whatever the host does next.
			Mainn.net.send_player (GameDataCeeper.you);
			Mainn.net.send_json();

			SoundManager.playSound("buy_mifril");
			DonateBtn btn = sender as DonateBtn;
			Application.ExternalCall ("order", btn.data);
		}

		public static DonateWindow shared
		{
			get
			{
				if (_instance == null)
				{
					_instance = new DonateWindow ();
				}
				return _instance;
			}
		}
	}
}

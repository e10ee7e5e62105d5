/*
 * Shared window for buying stars. It shows a title, one purchase button priced from
 * GameDataCeeper.getPrice(3), the player's starsCanBuy count and a back button, and hides the
 * standard close cross. Clicking buy plays a sound and makes an external "order" call. The
 * constructor reads the count only once, so updateState must be called to refresh it.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class BuyStarsWindow : BaseWindow
	{
		static BuyStarsWindow _instance;
		TextField _starsCount;

		public BuyStarsWindow() : base()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite("buyStars_bg");
			bg.x = 0;
			bg.y = 0;
			addChild(bg, false);
			width = bg.width;
			height = bg.height;

            TextField title = TextFieldStack.getTextField();
            title.text = Strings.getString("КУПИТЬ ЗВЕЗДЫ");
            title.size = 32;
            title.x = (width - title.width) / 2;
			title.y = 30;
			addChild(title, false);

			BuyStarsButton btn = new BuyStarsButton(GameDataCeeper.getPrice(3));
			btn.onClick += onBuy;
			btn.x = 33;
			btn.y = 93;
			addChild(btn, false);

			_starsCount = TextFieldStack.getTextField();
			_starsCount.text = string.Empty + GameDataCeeper.you.starsCanBuy;
			_starsCount.size = 22;
			// Centres the count in a 57 px wide slot starting at x 263. updateState repeats this
			// because the text width changes with the number.
			_starsCount.x = 263 + (57 - _starsCount.width) / 2;
			_starsCount.y = 188;
			addChild(_starsCount, false);


            HoveringTextButton back = new HoveringTextButton(Strings.getString("НАЗАД"), "start_btn");
			back.image.type = UnityEngine.UI.Image.Type.Sliced;
			back.width = 117;
			back.height = 57;
            back.setText(Strings.getString("НАЗАД"));
			back.x = 70;
			back.y = 170;
			back.onClick += onBackBtn;
			addChild(back, false);

			_cross.visible = false;
            _cross.enable = false;
		}

		public static BuyStarsWindow shared
		{
			get
			{
				if (_instance == null)
					_instance = new BuyStarsWindow();
				return _instance;
			}
		}

		public void updateState()
		{
			// Re-reads starsCanBuy and re-centres it the same way as the constructor does.
			_starsCount.text = string.Empty + GameDataCeeper.you.starsCanBuy;
			_starsCount.x = 263 + (57 - _starsCount.width) / 2;
		}

		public void onBuy(object sender)
		{
			SoundManager.playSound("buy_mifril");
			// Only calls the page hosting the web player through Application.ExternalCall; nothing
			// here changes the star count.
			Application.ExternalCall("order", 40);
		}


		public void onBackBtn(object sender)
		{
			close();
		}
	}
}

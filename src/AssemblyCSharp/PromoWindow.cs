/*
 * Shows a promotion offer: its title, icon, a row of reward icons with hints, a price in mifril,
 * and buy and back buttons. The constructor builds a fixed layout at double scale, and `init`
 * fills it from the promo found by id in `PromoManager`, re-laying out the buttons and rewards
 * each time. The id stored by `init` is the one `onBuyBtn` later passes to
 * `PromoManager.shared.offlineBuyPromo`, so `init` must run before the buy button is used.
 */
using System;

namespace AssemblyCSharp
{
	using UnityEngine;
	using System.Json;
	public class PromoWindow : BaseWindow
	{
		private static PromoWindow _instance;
		
		private TextField _title;
		private ImageSprite _pic;

		private BaseGUiContainer _rewardCont;

		private HoveringTextButton _back;
		private HoveringTextButton _buy;

		private int _promoId;

		private const int _margin = 40;

		private TextField _price;
		private TextField _count;

		/// <summary>
		/// The background sits in a container scaled by 2, so the window measures 427×2 = 854 by
		/// 470×2 = 940. Elements added directly to the window use those doubled coordinates.
		/// </summary>
		private PromoWindow(){
			BaseGUiContainer cont = new BaseGUiContainer (string.Empty);
			cont.scale = 2;
			
			_background = ImageSpriteStack.getImageSprite("promo_bg");
			_background.x = 0;
			_background.y = 0;
			_background.height = 470;
			_background.width = 427;

			_background.image.type = UnityEngine.UI.Image.Type.Tiled;
			
			width = _background.width * cont.scale;
			height = _background.height * cont.scale;
			
			cont.addChild(_background, false);

			addChild (cont, false);

			string promoName = "Название акции";
			_title = TextFieldStack.getTextField();
			_title.fontStyle = FontStyle.Bold;
			_title.text = promoName.ToUpper();
			_title.size = 62;
			_title.x = (width - _title.width) / 2;
			_title.y = 60f;
			addChild(_title, false);

			_pic = ImageSpriteStack.getImageSprite ( "set_boiler");
			_pic.x = (_background.width - _pic.width) / 2;
			_pic.y = 84;
			addChild (_pic, false);

			_rewardCont = new BaseGUiContainer (string.Empty);

			_buy = new HoveringTextButton (Strings.getString ("КУПИТЬ"), "bluebtnbg");
			_buy.label.size = 38;
			_buy.staticsize = true;
			_buy.image.type = UnityEngine.UI.Image.Type.Tiled;
			_buy.width = 244;
			_buy.height = 100;
			_buy.setText( Strings.getString("КУПИТЬ"));				
			_buy.x = width - _buy.width - 125;
			_buy.y = 790;
			_buy.onClick += new BaseGUiContainer.MethodContainer (onBuyBtn);
			addChild (_buy, false);

			_back = new HoveringTextButton (Strings.getString ("НАЗАД"), "start_btn");
			_back.label.size = 38;
			_back.staticsize = true;
			_back.image.type = UnityEngine.UI.Image.Type.Tiled;
			_back.width = 230;
			_back.height = 100;
			_back.setText( Strings.getString("НАЗАД"));				
			_back.x = _back.width + 125;
			_back.y = _buy.y;
			_back.onClick += new BaseGUiContainer.MethodContainer (onBackBtn);
			addChild (_back, false);
		}

		public static PromoWindow shared{
			get{
				if( _instance == null ){
					_instance = new PromoWindow();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Stores the promo id and rebuilds the content. The title and icon are re-centred after
		/// their content changes, because their widths depend on it.
		/// </summary>
		public void init( int promoId ){
			_promoId = promoId;

			_buy.setText( Strings.getString("КУПИТЬ"));
			_buy.x = width - _buy.width - 125;
			_buy.y = 790;

			_back.setText( Strings.getString("НАЗАД"));
			_back.x = _background.width - _back.width - _margin;
			_back.y = _buy.y;
			
			string language = string.Empty;
			// English and German icons use an "en_" or "de_" prefix; Russian and any other
			// language use the bare icon name.
			switch (Strings.language) {
			case "english":
				language = "en_";
				break;
			case "german":
				language = "de_";
				break;
			case "russian":
				language = string.Empty;
				break;
			}

			Promo promo = PromoManager.shared.getStartedPromo (promoId);
			_title.text = promo.title.ToUpper();
			_title.x = (width - _title.width) / 2;
			_pic.setSprite (language + promo.icon);
			_pic.setToSize (500);
			_pic.x = (width - _pic.width) / 2;
			_pic.y = 165;

			//check enough mifril
			if (GameDataCeeper.you.mifril < promo.price) {
				_buy.enable = false;	
			} else {
				_buy.enable = true;
			}

			//fill Reward
			_rewardCont.removeAllChildren();
			_rewardCont.height = 70;
			_rewardCont.width = 5;
			
			for (int i = 0; i < promo.rewards.Count; ++i) {
				PromoReward reward = promo.rewards[i];
				RewardPic pic = new RewardPic();
				pic.scale = 2f;
				// Reward types other than "mifril", "star" and "item" leave the icon without a
				// sprite or hint.
				switch (reward.type) {
				case "mifril":
					pic.setSprite("super_mifril");
					pic.hint = new ShopHint( Strings.getString("Мифрил"), reward.count + string.Empty);
					break;
				case "star":
					pic.setSprite("super_star");
					pic.hint = new ShopHint( Strings.getString("Звезда"), reward.count+" ");
					break;
				case "item":
					Item item = new Item();
					JsonObject itemObj = GameDataCeeper.getItem(reward.value);
					item.init(itemObj);
					pic.setSprite(item.icon);
					pic.hint = new ShopHint( item.name, item.description);
					break;
				}
				
				if (reward.count > 1) {
					// Each reward gets a count field of its own.
					_count = TextFieldStack.getTextField();
					_count.text = "+" + reward.count;
					_count.fontStyle = FontStyle.Bold;
					_count.size = 32;
					_count.scale = 0.5f;
					// The count label is right-aligned on the icon, using its width at half scale.
					_count.x = pic.width - _count.width * _count.scale;
					_count.y = pic.height - 17;
					pic.addChild(_count, false);
				}
				
				// Each icon is placed at the current running width, which then grows by the
				// doubled icon width plus a 15 gap. With 40-wide icons, the first sits at x = 5,
				// the width becomes 100, and the next icon sits at 100.
				pic.x = _rewardCont.width;
				_rewardCont.width = pic.x + (pic.width * pic.scale) + 15;
				
				_rewardCont.y = 530;
				// Re-centred on every pass, so the final position reflects the full row width.
				_rewardCont.x = (width - _rewardCont.width) / 2;
				_rewardCont.addChild(pic, false);
			}

			if (_price == null) {
				_price = TextFieldStack.getTextField();
			}
			string priceText = string.Empty + GameDataCeeper.getPrice(promo.price);
			if( GameDataCeeper.socId == GameDataCeeper.VK ){
				priceText = string.Empty + (promo.price);
			}
			priceText = string.Empty + (promo.price);
			_price.text = " " + Strings.getString ("ЗА") + " " + priceText;
			_price.fontStyle = FontStyle.Bold;
			_price.size = 32;
			_price.y = 700;
			addChild(_price, false);
			// Set after the text is assigned so the measured width is used; the extra 60 leaves
			// room for the mifril icon placed 10 to its right.
			_price.x = (width - _price.width - 60) / 2;

			ImageSprite mifril = ImageSpriteStack.getImageSprite(GameDataCeeper.socIcoBig);
			mifril.setSprite("super_mifril");
			mifril.y = 690;
			mifril.x = _price.x + _price.width + 10;
			addChild(mifril, false);

			float picBottomEdge = _pic.y + _pic.height;
			float btnTopEdge = _buy.y;
			float gapSize = btnTopEdge - picBottomEdge;
			
			addChild(_rewardCont, false);
			
			_cross.visible = false;
			_cross.enable = false;
		}

		public void onBackBtn( object sender ){
			close();
		}

		/// <summary>
		/// Closes the window before requesting the purchase for the id stored by `init`.
		/// </summary>
		public void onBuyBtn( object sender ){
			SoundManager.playSound("buy_mifril");
			Loger.shared.addString("PROMO_WINDOW: buy button pressed promoID=" + _promoId);
			
			close();
			int vkIds = 19 + _promoId;
			PromoManager.shared.offlineBuyPromo( _promoId );
		}

	}
}

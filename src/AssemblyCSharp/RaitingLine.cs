/*
 * Builds one row of a rating table from a JSON record: a rank number or place icon, the name,
 * level, kill count, troop icons with chevrons and a formatted time, each at a fixed pixel x
 * position inside a 50-pixel-high row. Index 101 is a special row that shows the passed position
 * tpos (or "--") instead of its own number, and shifts the background and name to the right. The
 * constructor lays everything out at once. setAvatar later starts a single web request for a
 * picture, and update polls that request and, once it finishes, adds the masked avatar and its
 * frame.
 */
using System;
using System.Json;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	internal class RaitingLine:BaseGUiContainer
	{
		/// <summary>
		/// Row number passed to the constructor; update reads it to shift the avatar for row 101.
		/// </summary>
		public int index;
		public JsonObject data;

		/// <summary>
		/// Reads the keys "name", "level", "kills", "troops" and "time" from d; tpos is only used
		/// when n is 101, where -1 shows "--" instead of a position.
		/// </summary>
		public RaitingLine (JsonObject d, int n, int tpos=-1 ):base(string.Empty)
		{
			int BASE =12;

			index =n;
			// Odd rows and row 101 get a sliced background, which gives alternating stripes; even
			// rows get none and keep their height unchanged.
			if (n%2 > 0 || n == 101) {
				ImageSprite bg = ImageSpriteStack.getImageSprite("descr_bg");	
				bg.image.type = Image.Type.Sliced;					
				addChild(bg);
				if (n == 101) {
					TextField placeText = TextFieldStack.getTextField ();
					placeText.font = TextField.ratingFontBold;
					placeText.size = 24;
					placeText.fontStyle = FontStyle.Bold;
					placeText.y = BASE;
					addChild(placeText);

					if (tpos != -1) {
						placeText.text = tpos.ToString();
						bg.width = 655;	
						bg.x = 188;
					} else {
						placeText.text = "--";
						bg.width = 655;	
						bg.x = 188;
					}
					// The position text sits 10 pixels inside the shortened background, at x 198.
					placeText.x = bg.x + 10;
				} else {
					bg.width = 789;	
					bg.x = 48;
				}
				bg.height = 50;
				this.height = bg.height;
				bg.mouseEnabled      = false;
			}

			// Rows up to 3 also get a place icon named ic_place plus the row number.
			if (n<=3) {
				ImageSprite pos = ImageSpriteStack.getImageSprite ("ic_place"+n);
				pos.x = 3;
				pos.y = 4;							
				addChild(pos);
			}
			if (n != 101) {
				TextField num = TextFieldStack.getTextField();
				num.font = TextField.ratingFontBold;
				num.size = 24;
				num.fontStyle = FontStyle.Bold;
				num.text = n.ToString();
				num.x = 63;
				num.y = BASE;
				addChild(num);
			}

			data = d;
			TextField nick = TextFieldStack.getTextField();
			nick.font = TextField.ratingNameFont;
			nick.size = 18;
			nick.multiline = true;
			nick.width = 180;
			nick.text = (string)(this.data ["name"]);
			nick.x = 150;
			if (n == 101) {
				nick.x = 198;
			}
			// Centres the possibly multi-line name vertically in the 50-pixel row, using its
			// measured height.
			nick.y = (50 - nick.height) / 2;
			addChild(nick);

			ImageSprite lvl_icon = ImageSpriteStack.getImageSprite ("star10");
			lvl_icon.x = 356;
			lvl_icon.y = 10;		
			lvl_icon.scale = 0.7f;	
			addChild(lvl_icon);

			TextField lvl = TextFieldStack.getTextField();
			lvl.font =TextField.ratingFont;
			lvl.size = 24;
			lvl.text = ""+this.data ["level"];
			lvl.x = 398;
			lvl.y = BASE;
			addChild (lvl);

			ImageSprite skull =ImageSpriteStack.getImageSprite ("scull1");
			skull.x = 440;
			skull.y = 10;		
			skull.scale = 0.7f;
			addChild(skull);
			TextField mobs = TextFieldStack.getTextField();
			mobs.font =TextField.ratingFont;
			mobs.size = 24;
			mobs.text = ""+this.data ["kills"];
			mobs.x = 483;
			mobs.y = BASE;
			addChild (mobs);

			ImageSprite clock = ImageSpriteStack.getImageSprite ("time1");
			clock.x = 790;
			clock.y =	7;
			clock.scale = 0.8f;
			addChild (clock);

			JsonArray tr = d ["troops"] as JsonArray;
			// Icons step 45 pixels from x 530 at half scale. A troop with no data is skipped but
			// keeps its index, so its slot stays blank; the third troop is always at 620.
			for (int i = 0; i < tr.Count; ++i) {
				int tt = (int)tr [i];
				ImageSprite tbg = ImageSpriteStack.getImageSprite ("troop_btn_0");
				JsonObject troom_data = GameDataCeeper.getTroop(tt);
				if (troom_data == null) {
					continue;
				}
				ImageSprite ticon = ImageSpriteStack.getImageSprite ("t_"+(string)troom_data["anim_name"]);
				ticon.x = (tbg.width - ticon.width) / 2;
				ticon.y = (tbg.height - ticon.height) / 2;
				tbg.addChild (ticon);
				addChevron(tbg,tt);

				tbg.scale = 0.5f;

				tbg.x = 530 + 45 * i;
				tbg.y = 3;
				addChild (tbg);
			}
			// Row 101 moves the name a further 45 pixels, to 243 in total.
			if (n == 101) {
				nick.x += 45;
			}

			// Splits seconds into hours, minutes and seconds: 3725 gives 1, 2 and 5 and is shown
			// as "1:02:05", while 125 shows as "02:05" with no hour part; minutes and seconds are
			// zero-padded to two digits.
			int time = (int)d ["time"];
			int hour = time / 60 / 60;
			int min = (time / 60) - hour * 60;
			int sec = time - (min * 60) - (hour * 3600);

			string min_str = min.ToString ();
			if (min_str.Length <= 1) {
				min_str = "0" + min_str;	
			}
			string sec_str = sec.ToString ();
			if (sec_str.Length <= 1) {
				sec_str = "0" + sec_str;	
			}
			TextField time_label = TextFieldStack.getTextField();
			time_label.font =TextField.ratingFont;
			time_label.size = 20;
			if (hour <= 0) {
				time_label.text = min_str + ":" + sec_str; 
			} else {
				time_label.text = hour.ToString() + ":"+ min_str + ":" + sec_str;
			}
			// Right-aligns the time so it ends at x 795, beside the clock icon.
			time_label.x = 795 - time_label.width;
			time_label.y = BASE + 2;
			addChild (time_label);
		}

		/// <summary>
		/// Adds a corner chevron to a troop button for types above 10, chosen by the last digit: 23
		/// gives chevron_2 and 18 gives chevron_3, while a last digit of 4 adds nothing and types
		/// of 10 or less stay bare.
		/// </summary>
		public void addChevron(ImageSprite bg,int troop_type)
		{	
			string spriteID = String.Empty;
			if (troop_type > 10) {
				int t_id = troop_type % 10 ;
				switch (t_id) {
					case 1:
						spriteID = "chevron_0";
						break;
					case 2:
						spriteID = "chevron_1";
						break;
					case 3:
						spriteID = "chevron_2";
						break;
					case 4:
						spriteID = "chevron_0";
						break;
					case 5:
						spriteID = "chevron_0";
						break;
					case 6:
						spriteID = "chevron_1";
						break;
					case 7:
						spriteID = "chevron_2";
						break;
					case 8:
						spriteID = "chevron_3";
						break;
				case 9:
					spriteID = "chevron_4";
					break;
				}
				if (t_id==4) {
					return;
				}
				ImageSprite ch = ImageSpriteStack.getImageSprite (spriteID);
				// Pins the chevron 2 pixels in from the button's top-right corner.
				ch.x = bg.width - ch.width-2;
				ch.y = 2;
				bg.addChild (ch);
			}
		}

		/// <summary>
		/// setAvatar sets _avatar_setted so that only one request is ever made; _avater_loaded
		/// stops update from building the picture twice.
		/// </summary>
		private bool _avatar_setted;
		private bool _avater_loaded;
		private WWW _www;

		/// <summary>
		/// Once the request is done, puts the downloaded texture in a container scaled to 42 pixels
		/// wide and never enlarged: an 84-pixel texture gets 0.5, while a 30-pixel one stays at 1.
		/// </summary>
		public override void update ()
		{
			if (_www != null) {
				if (!_avater_loaded&& _www.isDone) {
					_avater_loaded = true;
					Texture2D avatarTexture = _www.texture;
					BaseGUiContainer _picture = new BaseGUiContainer(string.Empty);	
					// The container's own game object is removed and replaced by one made from the
					// ui/avamask prefab.
					Mainn.shared.removeGameObject(_picture.gameobject);
					_picture.gameobject = Mainn.shared.addGameObject("ui/avamask");				
					_picture.mouseEnabled = false;
					_picture.mouseChildren = false;
					this.addChild(_picture);
					_picture.x = 100;
					_picture.y =4;
					Sprite texture_spr = Sprite.Create(avatarTexture, new Rect(0, 0, avatarTexture.width, avatarTexture.height), new Vector2(0, 0), 1f);			
					float need_scale = 42f / (float)avatarTexture.width;
					if (need_scale >1f) {
						need_scale = 1f;
					}
					ImageSprite avatar_imp = ImageSpriteStack.getImageSprite(texture_spr);
					avatar_imp.scale = need_scale;

					_picture.addChild(avatar_imp);
					
					ImageSprite rect_img = ImageSpriteStack.getImageSprite("avarect");
					rect_img.x = _picture.x;
					rect_img.y = _picture.y;
					this.addChild(rect_img);
					// Row 101 shifts both the avatar and its frame 40 pixels to the right.
					if (index == 101) {
						rect_img.x += 40;
						_picture.x += 40;
					}
				}
				base.update ();
			}
		}

		/// <summary>
		/// Starts loading the picture at url; any later call is ignored, even one with a different
		/// url.
		/// </summary>
		public void setAvatar(string url)
		{			 
			if (_avatar_setted) {
				return;
			}
			_www =new WWW(url);
			_avatar_setted =  true;
		}
	}
}

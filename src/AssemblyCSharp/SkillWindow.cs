/*
 * Builds the skill shop window: a grid of skill buttons, star indicators, an info panel for the
 * selected skill, and learn, reset, buy-stars and back buttons. Clicking a skill button selects it
 * and fills the info panel through setInfo. Learning goes through onKnow, and resetting goes
 * through onResetBtn. Each of them then calls updateState to refresh every button from SkillShop,
 * and sends the player data through Mainn.net. updateState also gates each skill level by the
 * player's star count. The window exists once and is reached through the shared property.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AssemblyCSharp
{
	public class SkillWindow : BaseWindow
	{
		private static SkillWindow _instance;
		
		private BaseGUiContainer _btnsCont;
		private List<SkillShopButton> _btns;
		
		private BaseGUiContainer _info;
		
		private BaseGUiContainer _starsCont;
		private StarIndicator[] _stars;
		
		private ImageSprite _infoIcon;
		private TextField _infoName;
		
		private TextField _infoDescription;
		
		private KnowButton _infoBtn;
		
		private TextField _s_count;

		private SkillShopButton _selectedBtn;
		
		private HoveringTextButton _resetBtn;
		private HoveringTextButton _buy_btn;
		private HoveringTextButton _reset_btn;
		private BaseGUiContainer _infoStarsCont;
		
		private TextField _title;
		private TextField _infoTitle;
		private HoveringTextButton _back;
		
		private int _prevSkills;
		private int _prevStars;
		
		/// <summary>
		/// Number of skill types; each type has three levels, so updateState reaches a button as
		/// _btns[type * 3 + level index]. This assumes setBtns produced a button for all 15 shop
		/// slots.
		/// </summary>
		private const int _skillsCount = 5;
		
		public SkillWindow()
		{
			
			_sprite = ImageSpriteStack.getImageSprite("endless_bg");
			_sprite.width = 1685;
			_sprite.height = 1035;
			addChild(_sprite);
			this.width = _sprite.width;
			this.height = _sprite.height;
			this.name = "skillWindow";
			
			_title = TextFieldStack.getTextField();
			_title.text = Strings.getString("НАВЫКИ");
			_title.size = 62;
			_title.x = 635f - _title.width / 2;
			_title.y = 30;
			addChild(_title);
			
			_infoTitle = TextFieldStack.getTextField();
			_infoTitle.text = Strings.getString("ИНФО");
			_infoTitle.size = 62;
			addChild(_infoTitle);
			
			_info = new BaseGUiContainer(string.Empty);
			
			_btnsCont = new BaseGUiContainer(string.Empty);
			_btns = new List<SkillShopButton>();
			setBtns();
			addChild(_btnsCont);
			
			ImageSprite star_img = ImageSpriteStack.getImageSprite("star_count");
			star_img.name = "lalala";
			star_img.scale = 2;
			star_img.x = 1345;
			star_img.y = 750;
			addChild(star_img);
			
			_s_count = TextFieldStack.getTextField();
			_s_count.text = GameDataCeeper.you.stars.ToString();
			_s_count.color = TextField.WHITE;
			_s_count.size = 42;
			_s_count.x = 1441f;
			_s_count.y = 774;
			addChild(_s_count);
			
			_starsCont = new BaseGUiContainer(string.Empty);
			_starsCont.x = 27;
			_starsCont.y = _btnsCont.y;
			addChild(_starsCont);
			
			// Three indicators placed 205 units apart from y 270, the same pitch as the button
			// rows.
			_stars = new StarIndicator[3];
			_stars[0] = new StarIndicator(0);
			_stars[1] = new StarIndicator(3);
			_stars[2] = new StarIndicator(10);
			
			for (int i = 0; i < 3; i++)
			{
				_stars[i].x = 17;
				_stars[i].y = i * 205 + 270;
				_starsCont.addChild(_stars[i]);
			}
			
			_info = new BaseGUiContainer(string.Empty);
			_info.name = "infoPart";
			_info.width = 216;
			_info.height = 290;


			
			_infoIcon = ImageSpriteStack.getImageSprite();
			_infoIcon.x = (_info.width - _infoIcon.width) / 2;
			_infoIcon.y = 10;
			_infoIcon.visible = false;
			_info.addChild(_infoIcon);

			_infoName = TextFieldStack.getTextField();
			_infoName.size = 28;
			_infoName.text = string.Empty;
			_infoName.fontStyle = FontStyle.Bold;
			_info.addChild(_infoName);

			_infoDescription = TextFieldStack.getTextField();
			_infoDescription.multiline = true;
			_infoDescription.width = 358;
			_infoDescription.fontStyle = FontStyle.Bold;
			_infoDescription.uitext.alignment = TextAnchor.MiddleCenter;
			_infoDescription.size = 28;
			_infoDescription.text = Strings.getString("Выберите навык, чтобы увидеть его описание");
			
			_infoDescription.x = 1280;
			_infoDescription.y = 300;
			
			_info.addChild(_infoDescription);
			
			_infoStarsCont = new BaseGUiContainer(string.Empty);
			ImageSprite star_h = ImageSpriteStack.getImageSprite("super_star");
			star_h.x = 0;
			star_h.y = 0;
			
			_infoStarsCont.width = star_h.width;
			_infoStarsCont.height = star_h.height;
			_infoStarsCont.x = (_info.width - _infoStarsCont.width) / 2;
			_infoStarsCont.y = 456;
			_info.addChild(_infoStarsCont);
			
			// The learn button stays hidden until a skill is selected, and it is enabled only
			// while the player has at least one star.
			_infoBtn = new KnowButton(string.Empty,"start_btn");
			_infoBtn.stretched = true;
			_infoBtn.image.type = Image.Type.Sliced;
			_infoBtn.label.size = 42;
			
			_infoBtn.height = 118;
			_infoBtn.setText(Strings.getString("ИЗУЧИТЬ"));
			_infoBtn.x = 1445 - _infoBtn.width / 2;
			_infoBtn.y = 560;
			_infoBtn.onClick += onKnow;
			_infoBtn.visible = false;
			
			addChild(_infoBtn);
			
			if (GameDataCeeper.you.stars > 0) _infoBtn.enable = true;
			else _infoBtn.enable = false;
			
			_info.addChild(_infoBtn);
			
			addChild(_info);
			
			_back = new HoveringTextButton(string.Empty,"start_btn");
			_back.stretched = true;
			_back.image.type = Image.Type.Sliced;
			_back.height = 118;
			_back.label.size = 42;
			_back.setText(Strings.getString("НАЗАД"));
			_back.x = 1322;
			_back.y = 875;
			_back.onClick += onGoBtn;
			
			addChild(_back);
			
			// The label is passed to the constructor and set again by setText so the label and
			// sizing go through the same path as the other buttons.
			_reset_btn = new HoveringTextButton(Strings.getString("СБРОСИТЬ НАВЫКИ"),"start_btn");
			_reset_btn.stretched = true;
			_reset_btn.image.type = Image.Type.Sliced;
			
			_reset_btn.label.size = 42;
			_reset_btn.height = 118;
			_reset_btn.setText(Strings.getString("СБРОСИТЬ НАВЫКИ"));
			_reset_btn.x = 160;
			_reset_btn.y = 875;
			_reset_btn.onClick += onResetBtn;
			addChild(_reset_btn);

			
			// The buy-stars button is created hidden and disabled; nothing in this class shows it.
			_buy_btn = new HoveringTextButton(string.Empty,"bs_btn");
			_buy_btn.image.type = Image.Type.Sliced;
			_buy_btn.stretched = true;
			_buy_btn.height = 118;
			_buy_btn.label.size = 42;
			_buy_btn.setText(Strings.getString("КУПИТЬ"));
			_buy_btn.x = 1445 - _buy_btn.width / 2;
			_buy_btn.y = 560;
			_buy_btn.onClick += onBuyBtn;
			_buy_btn.visible = false;
			_buy_btn.enable = false;
			addChild(_buy_btn);

			// Divider lines are children of the background sprite, so they draw under every other
			// child of the window.
			ImageSprite line = ImageSpriteStack.getImageSprite("hor_line");
			line.image.type = Image.Type.Sliced;
			line.width = 985;
			line.x = 170;
			line.y = 128;
			_sprite.addChild(line);

			line = ImageSpriteStack.getImageSprite("vert_line");
			line.image.type = Image.Type.Sliced;
			line.height = 880;
			line.x = 1225;
			line.y = 110;
			_sprite.addChild(line);

			line = ImageSpriteStack.getImageSprite("hor_line");
			line.image.type = Image.Type.Sliced;
			line.width = 385;
			line.x = 1260;
			line.y = 128;
			_sprite.addChild(line);
			
			line = ImageSpriteStack.getImageSprite("hor_line");
			line.image.type = Image.Type.Sliced;
			line.width = 385;
			line.x = 1260;
			line.y = 701;
			_sprite.addChild(line);
		}
		
		/// <summary>
		/// Creates the window on first access and returns the same instance afterwards.
		/// </summary>
		public static SkillWindow shared
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SkillWindow();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Reloads the localized texts and re-centres the controls whose width depends on text
		/// length. For example, the info title is centred on x 1465 and the learn button on x 1445.
		/// </summary>
		public void updateLanguage()
		{
			_infoDescription.text = Strings.getString("Выберите навык, чтобы увидеть его описание");
			_infoBtn.setText(Strings.getString("ИЗУЧИТЬ"));
			_infoBtn.x = 1445 - _infoBtn.width / 2;

			_back.setText(Strings.getString("НАЗАД"));
			_back.x = 1445 - _back.width / 2;

			float star_y = _infoStarsCont.y + _infoStarsCont.height + 10;
			float inf_height = _info.height - star_y;
			

			
			_title.text = Strings.getString("НАВЫКИ");
			_title.x = 715f - _title.width / 2;
			_title.y = 40;
			
			_infoTitle.text = Strings.getString("ИНФО");
			_infoTitle.x = 1465f - _infoTitle.width / 2;
			_infoTitle.y = 40;
			
			_reset_btn.setText(Strings.getString("СБРОСИТЬ НАВЫКИ"));
		}
		
		/// <summary>
		/// Lays the 15 shop slots out column by column: row = i % 3 and column = i / 3. So each
		/// column holds one skill type with its three levels stacked. For example, i = 7 gives row
		/// 1 and column 2, so x = 150 + 410 = 560 and y = 207 + 205 = 412. Empty slots are skipped
		/// and leave a gap in the grid.
		/// </summary>
		private void setBtns()
		{
			int offsetX = 10;
			for (int i = 0; i < 15; i++)
			{
				if (SkillShop.shared.skills[i] == null) continue;
				SkillShopButton sb =  new SkillShopButton(SkillShop.shared.skills[i]);
				int row = i % 3;
				int column = Mathf.FloorToInt(i / 3);
				sb.x = 150 + column * 205;
				sb.y = 207 + row * 205;
				sb.onClick += onSkillBtn;
				_btnsCont.addChild(sb);
				
				_btns.Add(sb);
			}
		}
		
		/// <summary>
		/// Marks the clicked button as selected, deselects every other button, and shows the skill
		/// in the info panel. _selectedBtn is kept so onKnow and updateState know which skill is
		/// shown.
		/// </summary>
		public void onSkillBtn(object sender)
		{
			SkillShopButton sb = sender as SkillShopButton;
			
			_selectedBtn = sb;
			
			sb.select();
			
			for (int i = 0; i < _btns.Count; i++)
			{
				if (!_btns[i].Equals(sb)) _btns[i].deselect();
			}

			setInfo(sb.skill, sb.skill.known);
		}
		
		/// <summary>
		/// Does nothing without stars. Otherwise it learns the selected skill by its flat shop
		/// index, type * 3 + level - 1. For example, type 2 at level 3 gives index 8. The window is
		/// then refreshed before the player and the JSON data are sent.
		/// </summary>
		public void onKnow(object sender)
		{
			if (GameDataCeeper.you.stars > 0)
			{
				
				SoundManager.playSound("learn_skill");
				int level = _selectedBtn.skill.level;
				int type = (int)_selectedBtn.skill.type;
				
				SkillShop.shared.knowSkill(type * 3 + level - 1);
				_infoBtn.known = true;
				updateState();
				Mainn.net.send_player(GameDataCeeper.you);
				Mainn.net.send_json();
			}
		}
		
		/// <summary>
		/// Records the star and skill counts at the moment the window opens, then syncs the
		/// display.
		/// </summary>
		protected override void onOpen()
		{
			_prevStars = GameDataCeeper.you.stars;
			_prevSkills = GameDataCeeper.you.skills;
			
			updateState();
		}
		
		/// <summary>
		/// Refreshes the star counter and every button from SkillShop, then disables unlearned
		/// levels the player cannot afford. With fewer than 3 stars, level 3 stays enabled only if
		/// learned; below 2 stars the same applies to level 2, and below 1 star to level 1. For
		/// example, with 1 star, unlearned level 2 and level 3 buttons are disabled, and level 1
		/// keeps whatever state refresh gave it. Last, the info panel is redrawn for the selected
		/// skill.
		/// </summary>
		public void updateState()
		{
			_s_count.text = string.Empty + GameDataCeeper.you.stars;
			
			SkillShop.shared.refreshSkills();
			for (int i = 0; i < _btns.Count; i++)
			{
				_btns[i].refresh(SkillShop.shared.skills[i]);
			}
			
			if (GameDataCeeper.you.stars < 3)
			{
				for (int i = 0; i < _skillsCount; i++)
				{
					_btns[i * 3 + 2].enable = _btns[i * 3 + 2].skill.known == true ? true : false;
				}
			}

			if (GameDataCeeper.you.stars < 2)
			{
				for (int i = 0; i < _skillsCount; i++)
				{
					_btns[i * 3 + 1].enable = _btns[i * 3 + 1].skill.known == true ? true : false;
				}
			}

			if (GameDataCeeper.you.stars < 1)
			{
				for (int i = 0; i < _skillsCount; i++)
				{
					_btns[i * 3 + 0].enable = _btns[i * 3 + 0].skill.known == true ? true : false;
				}
			}
			if (_selectedBtn != null) setInfo(_selectedBtn.skill, _selectedBtn.skill.known);
		}
		
		/// <summary>
		/// Sends the JSON data before closing the window.
		/// </summary>
		public void onGoBtn(object sender)
		{
			Mainn.net.send_json();
			this.close();
		}
		
		/// <summary>
		/// Resets all skills and cuts the bag back to 2 slots. Items beyond the second are taken
		/// from the end of the bag one by one and added to the inventory, one of each type per
		/// item. The window is then refreshed and the player and JSON data are sent.
		/// </summary>
		public void onResetBtn(object sender)
		{
			SoundManager.playSound("learn_skill");
			SkillShop.shared.resetSkills();
			GameDataCeeper.you.bag.slots = 2;
			while(GameDataCeeper.you.bag.count > 2)
			{
				Item it = GameDataCeeper.you.bag.getItem(GameDataCeeper.you.bag.count-1);
				GameDataCeeper.you.bag.removeItem(it);
				GameDataCeeper.you.inventory.addItem(it.type,1);
			}
            
			updateState();
			Mainn.net.send_player(GameDataCeeper.you);
			Mainn.net.send_json();
		}
		
		public void onBuyBtn(object sender)
		{
			SoundManager.playSound("buy_mifril");
			BuyStarsWindow.shared.open();
		}
		
		/// <summary>
		/// Fills the info panel for a skill: its icon, name and description, its level stars, and
		/// the learn button state.
		/// </summary>
		private void setInfo(Skill skill, bool known)
		{
			int offsetX = 10;
			
			_infoIcon.setSprite(skill.icon);
			// Fits the icon into a 100-unit box using the smaller of the two ratios. For example,
			// a 200×50 icon gives height ratio 2 and width ratio 0.5, so 0.5 is used and the icon
			// becomes 100×25.
			float scale = 100 / _infoIcon.height;
			float scaleW = 100 / _infoIcon.width;
			if (scaleW > scale) {}
			else scale = scaleW;
			_infoIcon.width *= scale;
			_infoIcon.height *= scale;
			
			
			_infoIcon.visible = true;
			_infoIcon.x = 1280;
			_infoIcon.y = 160;
			
			_infoName.visible = true;
			
			_infoName.uitext.alignment = TextAnchor.MiddleCenter;
			
			_infoName.text = skill.name;
			_infoName.y = 206 - _infoName.height / 2;
			
			_infoName.x = 1400;
			
			_infoDescription.text = skill.description;
			
			// Stars are drawn only for unlearned skills, one per level, 95 units apart at scale
			// 1.5. The container width becomes the right edge of the last star. For example, level
			// 3 puts stars at 0, 95 and 190, and the width is 190 + star width × 1.5. The
			// container is then centred on x 1445.
			_infoStarsCont.removeAllChildren();
			ImageSprite star = ImageSpriteStack.getImageSprite("super_star");
			if (!skill.known)
			{
				for (int i = 0; i < skill.level; i++)
				{
					star = ImageSpriteStack.getImageSprite("super_star");
					star.scale = 1.5f;
					star.x = 95 * i;
					star.y = 0;
					
					_infoStarsCont.addChild(star);
					_infoStarsCont.width = star.x + star.width * star.scale;
				}
			}
			_infoStarsCont.x = 1445 - _infoStarsCont.width / 2;
			_info.addChild(_infoStarsCont);
			
			float line_y = _infoDescription.y + _infoDescription.height;
			float line_height = _info.height - line_y;
			
			// Enables the learn button only when the player has stars; known switches the button
			// into its learned display.
			_infoBtn.visible = true;
			if (GameDataCeeper.you.stars > 0) _infoBtn.enable = true;
			else _infoBtn.enable = false;
			
			_infoBtn.known = skill.known;
		}
		
	}
}

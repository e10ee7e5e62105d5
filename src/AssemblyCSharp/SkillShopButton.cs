/*
 * A skill shop button that shows the skill icon scaled to 128 pixels high and centered, plus a
 * 72×72 "skill_get" badge in the bottom-right corner that marks known skills. refresh copies the
 * icon, enabled state and known flag from a Skill. enable swaps the frame and both sprites to
 * their "_na" variants when disabled.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class SkillShopButton:TroopButton
	{
		public Skill skill;
		ImageSprite _get;
		bool _known;

		public SkillShopButton ():base()
		{
			init("troop_btn",string.Empty);
			isOn = false;
			_iconSprite = ImageSpriteStack.getImageSprite();
			addChild(_iconSprite);
			_get = ImageSpriteStack.getImageSprite("skill_get");
			_get.isStatic = true;
			_get.width = 72;
			_get.height = 72;
			// The badge is pinned bottom-right using the button size set by init, which therefore
			// must run first.
			_get.x = width-_get.width;
			_get.y = height-_get.height;
			_get.visible=false;
			addChild(_get);
			
		}
		public bool known 
		{
			
			get
			{
				return _known;
			}
			set
			{
				_known = value;
				_get.visible =value;
			}
		}
		
		public SkillShopButton (Skill skill):base()
		{
			init("troop_btn",string.Empty);
			isOn = false;
			_iconSprite = ImageSpriteStack.getImageSprite();
			addChild(_iconSprite);
			
			_get = ImageSpriteStack.getImageSprite("skill_get");
			_get.isStatic = true;
			_get.width = 72;
			_get.height = 72;
			_get.x = width-_get.width;
			_get.y = height-_get.height;
			_get.visible=false;
			addChild(_get);


			refresh(skill);
			
		}

	
		public void refresh (Skill skill)
		{
			this.skill = skill;
			// A null skill clears the skill field but leaves the previous icon and state on
			// screen.
			if (skill!=null) {
				setSprite ();
				enable=skill.enabled;
				_get.visible = skill.known;
			}
		}

		public void setSprite()
		{
			_spriteName = skill.icon;
			
			_iconSprite.setSprite(_spriteName);
			// The scale factor comes from the height: an icon 64 high gives k = 2 and becomes 128
			// high, with the width scaled alike to keep the aspect ratio.
			float k = 128/_iconSprite.height;
			_iconSprite.width*= k;
			_iconSprite.height*=k;
			_iconSprite.x = (width - _iconSprite.width) / 2;
			_iconSprite.y = (height - _iconSprite.height) / 2;
			
		}
		public override bool enable
		{
			get
			{
				return mouseEnabled;
			}
			set
			{
				mouseEnabled = value;
				if (value)
				{
					setTexture(frame1);
					_iconSprite.setSprite(_spriteName);
					_get.setSprite("skill_get");
				}
				else
				{
					setTexture(frame4);
					_iconSprite.setSprite(_spriteName+"_na");
					_get.setSprite("skill_get_na");
				}
				// Unlike ShopItemButton's enable, this runs even when the value is unchanged, and
				// it resizes after the sprite swap.
				_iconSprite.setToSize(128);
				
			}
		}
	}
}

using UnityEngine;

using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class BagUnitButton : CustomButton
	{
		public ImageSprite icon;
		private Troop _troop;
		
		public BagUnitButton ()
		{
			isStatic = true;
			setToSize(124);
			icon = ImageSpriteStack.getImageSprite();
			icon.visible = false;
			addChild(icon);
		}

		/// <summary>
		/// value must be non-null because anim_name is read straight away. The icon uses the "t_"
		/// sprite.
		/// </summary>
		public Troop troop
		{
			get{return _troop;}
			set
			{
				_troop = value;
				icon.setSprite("t_" + _troop.anim_name);
				icon.setToSize(120);
				icon.x = (width - icon.width) / 2;
				icon.y = (height - icon.height) / 2;
				icon.visible = true;
			}
		}

		/// <summary>
		/// Reads _troop, so troop must be set before enable changes. The enabled sprite is the "t_"
		/// one, and the disabled one uses "t_…_nb".
		/// </summary>
		public override bool enable
		{
			get
			{
				return mouseEnabled;
			}
			set
			{
				if(mouseEnabled == value)
					return;

				mouseEnabled = value;
				if(value)
				{
					setTexture(frame1);
					icon.setSprite("t_" + _troop.anim_name);
					icon.setToSize(120);
				}
				else
				{
					setTexture(frame4);
					icon.setSprite("t_" + _troop.anim_name + "_nb");
					icon.setToSize(120);
				}
			}
		}
	}
}

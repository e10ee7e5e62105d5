/*
 * Lays out one troop upgrade offer. It shows the troop's button, an icon and hint for the upgrade
 * type, a "+size" label and a buy button with the cost. The container's size is then taken from
 * the buy button's position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class UpgradeContainer : BaseGUiContainer
	{

		public TroopButton _troop_btn;
		public UpgradeButton buy;
		public UpgradeContainer(Upgrade up) : base(string.Empty)
		{
			
			_troop_btn = new TroopButton(up.troop.type);
			_troop_btn.mouseEnabled = false;
			_troop_btn.x = 0;
			_troop_btn.y = 0;
			
			addChild(_troop_btn);


			RewardPic pic = new RewardPic();
			// Types 0, 1 and 2 select health, hero damage and ability damage. Any other type
			// leaves the picture without a sprite or hint.
			switch (up.upgradeType)
			{
			case 0:
				pic.setSprite("up_health");

				pic.hint = new UpgradeHint(Strings.getString("Здоровье"));
				break;
			case 1:
				pic.setSprite("up_attack");
				pic.hint = new UpgradeHint(Strings.getString("Урон героя"));
				break;
			case 2:
				pic.setSprite("up_magic2");
				pic.hint = new UpgradeHint(Strings.getString("Урон от способности"));
				break;
			default:
				break;
			}
			
			pic.mouseEnabled = false;
			pic.width = 194;
			pic.height = 87;

			pic.x = _troop_btn.x + _troop_btn.width + 5;
			pic.y = _troop_btn.y + 5;
			
			addChild(pic);
			
			TextField text = TextFieldStack.getTextField();
			text.size = 48;
			text.text = "+" + up.size.ToString();
			text.color = TextField.WHITE;
			text.x = 264 - text.width/2;
			text.y = pic.y + (pic.height - text.height) / 2+2;
			
			addChild(text);
			
			buy = new UpgradeButton(Strings.getString("Купить  "), up.cost);
			
			buy.staticsize = true;
			buy.image.type = Image.Type.Sliced;
			buy.width = 195;
			buy.height = 80;
			buy.x = pic.x;
			buy.y = pic.y + pic.height + 19;
			addChild(buy);
			
			// Size follows the buy button. For example, with a troop button of width w, width = w
			// + 5 + 195. Height = (5 + 87 + 19) + 80 + 50 = 241.
			width = buy.x + buy.width;
			height = buy.y + buy.height + 50;
		}
	}
}

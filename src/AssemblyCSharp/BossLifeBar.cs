/*
 * Builds a boss health bar of fixed-size cells and positions it from screen size and camera
 * orientation, not from the coordinates assigned to it.
 */
using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class BossLifeBar: NewLifeBar
	{
		private bool _isVert;
		public BossLifeBar (int health)
		{
			life = health;
			_maxLife = health;
			// Integer division into 10 cells: health 95 gives a cell volume of 9.
			cellVolume = health/10;

			cellWidth = 53;
			cellHeight= 28;
			cellDivider = 5;

			_bg = new ImagePane();
			_bg.init("boss_life_bg");
			_bg.x = 0f;
			_bg.y = 0f;
			addChild(_bg);
			
			cell_sprite = "boss_cell";
			_bar = ImageSpriteStack.getImageSprite(cell_sprite + "_0");
			_bar.image.type = UnityEngine.UI.Image.Type.Tiled;
			_bar.y = _bar.x = cellDivider;
			addChild(_bar);
			
			
			setMaxLife(_maxLife);
			
			x = 1f;
			y = 1f;
			
		}

		/// <summary>
		/// Ignores the assigned value. On a camera whose name contains "vert" the bar sits 50 from
		/// the right, using its height. Otherwise it is centred horizontally.
		/// </summary>
		public override float x {
			get 
			{
				return base.x;
			}
			set 
			{
				if(Mainn.main_camera.name.Contains("vert"))
				{
					base.x = GameDataCeeper.current_width - height - 50;
				}
				else
				{
					base.x = (GameDataCeeper.current_width - width * scale) / 2;
				}
			}
		}

		public override float y {
			get {
				return base.y;
			}
			set {
				if(Mainn.main_camera.name.Contains("vert"))
				{
					base.y = GameDataCeeper.current_height - (GameDataCeeper.current_height - width) / 2;
				}
				else
				{
					base.y = 80;
				}
			}
		}
	}
}

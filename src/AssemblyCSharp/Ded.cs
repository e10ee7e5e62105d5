/*
 * Sprite shown at 0.8 scale on the top GUI layer near the bottom of the screen; it destroys itself
 * once 10000 ms of Mainn.delta have passed.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class Ded : ImageSprite
	{
        public int elapsed;

        public Ded()
		{
            elapsed = 10000;
			setSprite("ded");
			y = UnityEngine.Screen.height - height * 0.8f;
			GUIManager.topLayer.addChild(this, false);
			scale = 0.8f;
		}

		public override void update()
		{
			if (elapsed > 0)
			{
				// After destroy the method returns, so base.update does not run for the removed
				// sprite.
				elapsed -= Mainn.delta;
				if (elapsed <= 0)
				{
					destroy();
					return;
				}
			}
			base.update();
		}
	}
}

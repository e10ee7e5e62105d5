/*
 * An ImageSprite whose init switches the image to sliced mode and sets the named sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ImagePane:ImageSprite
	{
		Texture2D _texture;
		
		List<Sprite> _sprites;
		
		public ImagePane()
		{
		}
		
		public void init(string anim_name)
		{
			image.type = Image.Type.Sliced;
			setSprite(anim_name);
		}
	}
}

/*
 * A sliced bar whose RectTransform width is width × persent. Example: 80 × 0.5 gives 40. The hit
 * rect keeps the full width.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ImageBar:ImageSprite
	{
		protected float _persent ;	
		
		public ImageBar():base()
		{
			width = 80;
			persent = 1;
			image.type = Image.Type.Sliced;

			width = 80;
		}

		/// <summary>
		/// The height is taken from the sprite's texture rect when the sprite loads.
		/// </summary>
		public void init(string s)
		{
			setSprite(s);
			if(image.sprite!=null)
				height = image.sprite.textureRect.height;
		}
		
		public float persent
		{
			get{
				return _persent;}
			set
			{
				_persent=value;
				(gameobject.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,width*persent);
			}
		}
		
		
	}
}

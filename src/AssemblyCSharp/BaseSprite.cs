/*
 * Wraps a GUITexture GameObject whose screen rectangle follows the stored x and y and the
 * texture's pixel size, and rewrites that rectangle on every position or texture change.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class BaseSprite
	{
		public GameObject anim;
		public Texture2D texture;
		public float width;
		public float height;
		private float _x;
		private float _y;
		public float x{
			get{
				return _x;
			}
			set{
				_x = value;
				updatePos();
			}
		}
		public float y{
			get{
				return _y;
			}
			set{
				_y = value;
				updatePos();
			}
		}
		
		public BaseSprite (string animname)
		{
			// The texture is loaded from Resources under Materials/gui/, so a name such as coin
			// reads Materials/gui/coin.
			texture  = Resources.Load("Materials/gui/" + animname) as Texture2D;
			anim = new GameObject(animname, typeof(GUITexture));
			setTexture(texture);
		}
		
		public void setZ(float z)
		{
			// Only z is kept from the argument; on-screen placement comes from pixelInset, not
			// from the transform.
			anim.transform.position = new Vector3(0f,0f,z);
		}
		
		public void setTexture(Texture2D texture)
		{
			width = texture.width;
			height = texture.height;
			
			anim.GetComponent<GUITexture>().texture = texture;
			updatePos();
		}
		
		private void updatePos()
		{
			anim.GetComponent<GUITexture>().pixelInset = new Rect(_x,_y,width,height);
		}
		
		
	}
}

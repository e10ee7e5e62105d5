/*
 * Wraps a scene object cloned through Mainn.shared as a 2D sprite positioned in screen-style
 * coordinates, with y growing downward. Setting x, y or a texture moves the object through
 * updatePos. setTexture also sizes the box collider to the texture, and visible switches the
 * renderer and collider together.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class ASprite
	{
		public GameObject anim;
		protected SpriteRenderer _renderer;
		protected BoxCollider2D _collider;
		protected String am;

		public float width;
		public float height;

		public ASprite ()
		{
			anim = Mainn.shared.addGameObject("gui/guibutton2");
			_collider = anim.GetComponent<Collider2D>() as BoxCollider2D;
			_renderer = anim.GetComponent<Renderer>() as SpriteRenderer;
		}

		protected float _x;
		public virtual float x
		{
			get{ return _x;}
			set
			{
				_x=value;
				updatePos();
			}
		}

		protected float _y;
		public virtual float y
		{
			get{ return _y;}
			set
			{
				_y=value;
				updatePos();
			}
		}

		public void setImage(String image)
		{
			setTexture(ResMan.getSprite(image));
		}

		public void addChildren(ASprite child)
		{
			child.anim.transform.parent = anim.transform;
		}

		public void setTexture(Sprite texture)
		{
			width = texture.textureRect.width;
			height = texture.textureRect.height;
			_collider.size = new Vector2 (width, height);
			// The offset puts the box's top-left corner at the object origin, so the box extends
			// right and down. A 100x40 texture gives an offset of (50,-20), covering local x
			// 0..100 and y -40..0.
			_collider.offset = new Vector2 (width / 2, -height / 2);
			_renderer.sprite = texture;
			updatePos();
		}

		protected virtual void updatePos()
		{
			Vector3 dir = Mainn.main_camera.ViewportToScreenPoint(new Vector3(_x, _y, 0));
			// Moves to a centre-origin, y-up space. On an 800x600 screen, x=0 and y=0 lands at
			// (-400, 300).
			anim.transform.position = new Vector3(_x-Screen.width/2, -_y+Screen.height/2, 0);
		}

		public virtual bool visible
		{
			get{ return anim.GetComponent<Renderer>().enabled; }
			set
			{
				anim.GetComponent<Renderer>().enabled = value;
				_collider.enabled = value;
			}
		}

		public virtual void Remove()
		{
			Mainn.shared.removeGameObject (anim);
		}
	}
}

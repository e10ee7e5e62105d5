/*
 * Wraps a Unity UI Image as a node in the BaseGUiContainer tree. initObject builds the game object
 * from the given prefab, or from "ui/uiimage" when none is given. setSprite assigns a sprite, and
 * for Simple, non-static images it sizes the rect to the sprite's texture rect. The width and
 * height setters keep _rect, the screen rect and the RectTransform in step. checkMouse hit-tests
 * against the sprite's pixel alpha and writes GUIManager.hasMouseOver, so later checks that see
 * the flag drop their hover. destroy hands plain, prefab-less ImageSprite instances to
 * ImageSpriteStack for reuse instead of destroying them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ImageSprite:BaseGUiContainer
	{
		public bool isStatic = false;
		/// <summary>
		/// Static, so it is shared by every instance: it holds the material of the first image
		/// switched to greyscale, and that material is restored for any instance that leaves
		/// greyscale.
		/// </summary>
		protected static Material _standart_mat;
		protected bool _is_greyscale;

		/// <summary>
		/// Loaded once, when the class is first initialised, and shared by all instances.
		/// </summary>
		public static Material greyscalemat = (Material)Resources.Load ("ui/greyscale", typeof(Material));

		public Image image;
		public ImageSprite ():base(string.Empty)
		{
			_is_greyscale = false;
		}

		/// <summary>
		/// With a non-empty prefab, sprite_name is ignored and the prefab's own sprite is kept.
		/// </summary>
		public ImageSprite(string sprite_name, string prefab=""):base(prefab)
		{
			if(prefub_name == string.Empty)
			{
				this.setSprite(sprite_name);
			}
		}

		public ImageSprite(Sprite s):base(string.Empty)
		{
			this.setSprite(s);
		}

		/// <summary>
		/// Only the prefab branch reads width and height from the prefab's rect; the default branch
		/// leaves the size alone until setSprite is called.
		/// </summary>
		override public void initObject()
		{
			if(prefub_name != string.Empty)
			{
				gameobject = Mainn.shared.addGameObject(prefub_name);
                image = gameobject.GetComponent(typeof(Image)) as Image;
				gameobject.transform.localPosition = new Vector3(0, 0, 0);
				RectTransform r = gameobject.transform as RectTransform;
				width = r.rect.width;
				height = r.rect.height;
			}
			else
			{
				gameobject = Mainn.shared.addGameObject("ui/uiimage");
                image = gameobject.GetComponent(typeof (Image)) as Image;
				gameobject.transform.localPosition = new Vector3(0, 0, 0);
			}
		}

		public void setSprite(string sprite_name)
		{
            Sprite img = ResMan.getSprite(sprite_name);
            this.setSprite(img);
		}

		/// <summary>
		/// Scales both sides by the smaller ratio, so the larger side becomes val and the aspect
		/// ratio is kept: 200x100 with val 50 gives ratios 0.5 and 0.25, so the result is 50x25.
		/// Setting staticsize also stops later setSprite calls from resizing to the texture.
		/// </summary>
		public void setToSize(float val)
		{
			staticsize = true;
			float mul1 = val/height;
			float mul2 = val/width;
			if(mul2 < mul1)
				mul1 = mul2;
			
			width*= mul1;
			height*= mul1;
		}

		public void setTexture(Sprite sprite)
		{
			setSprite(sprite);
		}

		public void setTexture(string sprite_name)
		{
			setSprite(sprite_name);
		}

		/// <summary>
		/// A null sprite is ignored and the current sprite stays. The else branch writes width and
		/// height back through their setters so the RectTransform and screen rect follow the stored
		/// size.
		/// </summary>
		virtual public void setSprite(Sprite sprite)
		{
			if (sprite== null)
				return;
			image.sprite = sprite;
            
            if (image.type == Image.Type.Simple && isStatic == false)
            {
                ((RectTransform)gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sprite.textureRect.width);
                ((RectTransform)gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sprite.textureRect.height);
                width = sprite.textureRect.width;
                height = sprite.textureRect.height;
            }
            else
            {
                width = this._width;
                height = this._height;
            }
            updateScreenRect();
		}

		/// <summary>
		/// Texture coordinates come from the mouse offset inside the screen rect times scale, with
		/// y flipped: the offset from the rect top is subtracted from the height, because texture
		/// rows grow upward. GetPixel needs a readable texture.
		/// </summary>
		override protected void checkMouse()
		{
			if(mouseEnabled == false)
				return;

			// Another element has already claimed the mouse, so this one only gives up its hover.
			if(GUIManager.hasMouseOver == true)
			{
				if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
				}
				return;
			}

			if(this._screenRect.Contains(GUIManager.mousePosition) == true)
			{
				bool is_opaque = true;

				if(image.sprite.texture.GetPixel((int)((GUIManager.mousePosition.x-this._screenRect.x)*scale),(int)((this._screenRect.height - GUIManager.mousePosition.y + this._screenRect.y)*scale)).a > 0.1f)
					is_opaque = true;
				else
					is_opaque = false;
				// A pixel with alpha at or below 0.1 counts as outside, so clicks pass through
				// transparent areas.
				if(is_opaque && !GUIManager.hasMouseOver)
				{
					if(_mouseOver == false)
					{
						mouseOver();
					}

					GUIManager.hasMouseOver = true;
					_mouseOver = true;
					if(mouseEnabled == true)
					{
						if(Input.GetMouseButtonDown(0))
						{
							mouseDown();
						}
						if(Input.GetMouseButtonUp(0))
						{
							mouseUp();
						}
					}
				}
				else if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
				}
				else
				{
					_mouseOver = false;
				}
			}
			else
			{
				if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
				}
				else
				{
					_mouseOver = false;
				}
			}
		}
	
		override public float width
		{
			get
			{
				return this._width;
			}
			set
			{
				this._width = value;
				_rect.width = value;
                this.image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rect.width);
				updateScreenRect();
                ((RectTransform)this.gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rect.width);
			}
		}

		/// <summary>
		/// Turning it on forces Image.Type.Simple; turning it off leaves the image type as it is.
		/// </summary>
		public bool staticsize{
			get
			{
				return isStatic;
			}
			set
			{
				if(isStatic == value)
					return;
				isStatic = value;
				if(isStatic == true)
					image.type = Image.Type.Simple;
			}
		}
	
		override public float height
		{
			get
			{
				return this._height;
			}
		set
		{
			this._height = value;
				_rect.height = value;
				updateScreenRect();
                ((RectTransform)this.gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _rect.height);
			}
		}

		override public void destroy()
		{
			if(parent != null)
				parent.removeChild(this);

			// Each pass takes the first child; the loop ends only because remove or destroy takes
			// that child out of _childrens.
			while(this._childrens.Count > 0)
			{
				BaseGUiContainer child = _childrens[0];
				child.remove();
				child.destroy();
			}

			// Subclasses and prefab-based sprites are really destroyed. Only a plain ImageSprite
			// goes to the pool, and it keeps its game object.
			if(this.GetType () != typeof(ImageSprite))
			{
				base.destroy();
				return;
			}
			if(prefub_name.Length > 0)
			{
				base.destroy();
				return;
			}
			ImageSpriteStack.addToStack (this);
		}

		public void addShadow(float val = 1)
		{
            // An existing Shadow is reused, so repeated calls only change the offset; val 2 gives
            // (2, -2), down and to the right.
            Shadow s = gameobject.GetComponent<Shadow> ();
			if(s == null)
				s = gameobject.AddComponent<Shadow>();
			s.effectDistance = new Vector2 (val,-val);
		}

		/// <summary>
		/// Repeated calls with the same value do nothing. The first switch to greyscale across all
		/// instances saves the current material as the one to restore.
		/// </summary>
		public void setGreyScale(bool val)
		{
			if(val == true)
			{
				if(_is_greyscale)
					return;
				_is_greyscale = true;

				if(_standart_mat == null)
				{
					_standart_mat = image.material;
				}
				image.material = greyscalemat;
			}
			else
			{
				if(_is_greyscale == false)
					return;
				_is_greyscale = false;
				image.material = _standart_mat;
			}
		}
	}
}

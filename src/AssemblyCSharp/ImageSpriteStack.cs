/*
 * Keeps a static, singly linked LIFO pool of ImageSprite instances. addToStack pushes onto last.
 * Each getImageSprite overload pops the most recently pushed sprite, resets it with prepareImage
 * and applies the requested sprite. When the pool is empty, the overload constructs a new
 * ImageSprite instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ImageSpriteStack
	{
		public ImageSprite image;
		public ImageSpriteStack prev;
		public static ImageSpriteStack last;

		public static void addToStack(ImageSprite val)
		{
			// Events are removed before the sprite is parked, so a pooled sprite enters the pool
			// without its earlier handlers.
			val.removeEvents ();
			if (ImageSpriteStack.last == null) {
				ImageSpriteStack.last = new ImageSpriteStack ();
				ImageSpriteStack.last.image = val;
			} else {
				ImageSpriteStack imageSpriteStack = new ImageSpriteStack ();
				imageSpriteStack.image = val;
				imageSpriteStack.prev = ImageSpriteStack.last;
				ImageSpriteStack.last = imageSpriteStack;
			}
		}

		public static ImageSprite getImageSprite(string clip)
		{
			if (ImageSpriteStack.last == null)
				return new ImageSprite (clip, string.Empty);
			ImageSpriteStack imageSpriteStack = ImageSpriteStack.last;
			// Pops by moving last to the previous node. The node's image is cleared afterwards so
			// the discarded node no longer references the sprite.
			ImageSpriteStack.last = ImageSpriteStack.last.prev;
			ImageSprite image = imageSpriteStack.image;
			prepareImage (image);
			image.setSprite (clip);
			imageSpriteStack.image = null;
			return image;
		}

		public static ImageSprite getImageSprite(Sprite s)
		{
			if (ImageSpriteStack.last == null)
				return new ImageSprite (s);
			ImageSpriteStack imageSpriteStack = ImageSpriteStack.last;
			ImageSpriteStack.last = ImageSpriteStack.last.prev;
			ImageSprite image = imageSpriteStack.image;
			prepareImage (image);
			image.setSprite (s);
			imageSpriteStack.image = null;
			return image;
		}

		/// <summary>
		/// Undoes what earlier users may have changed: position, scale, rotation, colour, image
		/// type, any Shadow added by addShadow, and a disabled image. The greyscale material is not
		/// touched here.
		/// </summary>
		private static void prepareImage(ImageSprite img)
		{
			img.scale = 1;
			img.x = 0;
			img.y = 0;
			img.rotation = 0;
			img.mouseEnabled = true;
			img.image.color = Color.white;
			img.image.type = Image.Type.Simple;
			// Object.Destroy takes effect at the end of the frame, so the Shadow is still present
			// during the current frame.
			if (img.gameobject.GetComponent (typeof(Shadow)) != (Object)null)
				Object.Destroy ((Object)img.gameobject.GetComponent (typeof(Shadow)));
			if (!img.image.isActiveAndEnabled) {
				img.image.enabled = true;
				img.visible = true;
			}
		}

		/// <summary>
		/// Unlike the other overloads, this one applies no sprite, so a pooled instance keeps its
		/// previous sprite.
		/// </summary>
		public static ImageSprite getImageSprite()
		{
			if (ImageSpriteStack.last == null)
				return new ImageSprite();

			ImageSpriteStack imageSpriteStack = ImageSpriteStack.last;
			ImageSpriteStack.last = ImageSpriteStack.last.prev;
			ImageSprite image = imageSpriteStack.image;
			prepareImage (image);
			imageSpriteStack.image = null;
			return image;
		}
	}
}

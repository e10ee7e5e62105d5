/*
 * Wraps a Unity ScrollRect prefab. Children are reparented under the content object from
 * ScrollViewHelper.container, so the ScrollRect moves them. updateScreenRect folds the content's
 * anchoredPosition into _rect, so children's screen rects follow the scroll. checkMouse never sets
 * GUIManager.hasMouseOver, and when the pointer leaves it forces every child out. MouseOverUpdate
 * descends into children only while the pointer is over the container.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class ScrollContainer: BaseGUiContainer
	{
		public ScrollRect scroll_rect;
		protected GameObject _scroll_content;

		public ScrollContainer():base(string.Empty)
		{

		}

		override public void initObject()
		{
			gameobject = Mainn.shared.addGameObject("ui/scrollview");
			ScrollViewHelper scroll = (gameobject.GetComponent (typeof(ScrollViewHelper))) as ScrollViewHelper;
			_scroll_content = scroll.container;
			scroll_rect = gameobject.GetComponent<ScrollRect>();
		}

		override protected void checkMouse()
		{
			if(GUIManager.hasMouseOver == true)
			{
				if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
					// Children are forced out in reverse order, so none of them stays hovered
					// after the container loses the mouse.
					for(int i=this._childrens.Count-1;i>=0;i--)
					{
						this._childrens[i].forseMouseOut();
					}
				}
				return;
			}
			
			if(this._screenRect.Contains(GUIManager.mousePosition) == true)
			{
				if(_mouseOver == false)
				{
					_mouseOver = true;
					mouseOver();
				}
				else
				{
					_mouseOver = true;
				}
				
				if(Input.GetMouseButtonDown(0))
				{
					mouseDown();
				}
				if(Input.GetMouseButtonUp(0))
				{
					mouseUp();
				}
			}
			else
			{
				if(_mouseOver == true)
				{
					_mouseOver = false;
					mouseOut();
					for(int i=this._childrens.Count-1;i>=0;i--)
					{
						this._childrens[i].forseMouseOut();
					}
				}
				else
				{
					_mouseOver = false;
				}
			}
		}

		override public void MouseOverUpdate()
		{
			if(_visible == false)
				return;

			this.checkMouse();
			if(this._mouseOver == false)
				return;
				

			// Children are visited last to first, so the ones added later are checked first.
			for(int i=this._childrens.Count-1;i>=0;i--)
			{
				_childrens[i].MouseOverUpdate();
			}
		}

		/// <summary>
		/// Sets the size of the content, which the ScrollRect uses as the scrollable area; the
		/// container's own _rect is unchanged.
		/// </summary>
		public void setContainerSize(float w, float h)
		{
			((RectTransform)_scroll_content.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
			((RectTransform)_scroll_content.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);
			updateScreenRect ();
		}
		/// <summary>
		/// Sets the visible viewport size, both on the RectTransform and in _rect.
		/// </summary>
		public void setSize(float w, float h)
		{
			((RectTransform)gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
			((RectTransform)gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);
			this._rect.width = w;
			this._rect.height = h;

			updateScreenRect ();
		}

		override public void updateScreenRect()
		{
			// The y is negated because Unity UI y grows upward. For example, _y 10 with a content
			// anchoredPosition.y of 50 gives _rect.y -60.
			this._rect.x = _x + ((RectTransform)_scroll_content.transform).anchoredPosition.x;
            this._rect.y = -this._y - ((RectTransform)_scroll_content.transform).anchoredPosition.y;

			this._screenRect.x = _x ;
			this._screenRect.y = _y;
			this._screenRect.width = this._rect.width * scale;
			// The hit height is the scaled height plus 40.
			this._screenRect.height = this._rect.height  * scale + 40;
			if(parent != null)
			{
				// Walks every ancestor outward, applying its scale and adding its _rect offset: an
				// x of 5 under a parent with scale 2 and _rect.x 100 becomes 110.
				for(BaseGUiContainer container = parent;container!=null;container = container.parent)
				{
					this._screenRect.x = this._screenRect.x *container.scale + container._rect.x;
					this._screenRect.y = this._screenRect.y * container.scale+ container._rect.y;
					this._screenRect.width *= container.scale;
					this._screenRect.height *= container.scale;
				}
			}
			// Children are recomputed last, because they read this container's freshly updated
			// _rect.
			for(int i=0;i<_childrens.Count;i++)
			{
				this._childrens[i].updateScreenRect();
			}
			
		}

		override public void addChild(BaseGUiContainer child, bool back = false)
		{
			// Removing parks the child in the basket; removing it from there leaves it parentless.
			while (child.parent != null)
				child.parent.removeChild (child);
			this._childrens.Add (child);
			child.parent = this;
			// SetParent keeps world position by default, which changes local values, so the
			// anchoredPosition and localScale are saved first and restored afterwards to keep the
			// child's layout.
			Vector2 pos = ((RectTransform)child.gameobject.transform).anchoredPosition;
			Vector3 scl = ((RectTransform)child.gameobject.transform).localScale;
			child.gameobject.transform.SetParent (this._scroll_content.transform);
			((RectTransform)child.gameobject.transform).anchoredPosition = pos;
			((RectTransform)child.gameobject.transform).localScale =scl;
			child.updateScreenRect ();
            child.on_screen = this.on_screen;

            // Making the child the first sibling draws it behind the other children.
            if (back)
            {
                child.gameobject.transform.SetAsFirstSibling();
            }
        }

		override protected void mouseUp()
		{
			base.mouseUp ();
			// Dragging may have moved the content, so the screen rects are refreshed on release.
			updateScreenRect ();
		}

		override protected void mouseOut()
		{
			base.mouseOut();
			// Leaving while pressed ends the press and refreshes the rects to the content's
			// current offset.
			if(this._mouseDown == false)
				return;
			this._mouseDown = false;
			updateScreenRect ();
		}

		/// <summary>
		/// Starts from _rect.x as last computed by updateScreenRect, including the scroll offset,
		/// and adds each ancestor's x rather than its _rect.x.
		/// </summary>
		override public void updateScreenRectX()
		{
			this._screenRect.x = this._rect.x;
			if(parent != null)
			{
				for(BaseGUiContainer container = parent;container!=null;container = container.parent)
				{
					this._screenRect.x = this._screenRect.x * container.scale + container.x;
				}
			}
			for(int i=0;i<_childrens.Count;i++)
			{
				this._childrens[i].updateScreenRectX();
			}
		}

		override public void updateScreenRectY()
		{
			this._screenRect.y = this._rect.y;
			if(parent != null)
			{
				for(BaseGUiContainer container = parent;container!=null;container = container.parent)
				{
					this._screenRect.y = this._screenRect.y * container.scale + container.y;
				}
			}
			for(int i=0;i<_childrens.Count;i++)
			{
				this._childrens[i].updateScreenRectY();
			}
		}
	}
}

/*
 * A vertical list. Items are stacked inside a content container that a ScrollLine scrolls. A click
 * over the list selects the first item whose screen rect holds the pointer, deselects the previous
 * selection and raises onSelect with the new item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp {
	public class BaseList : BaseGUiContainer
	{
		public List<ListItem> items;
		ScrollLine _scrollline;
		float pos_y;
		public BaseGUiContainer content;
		
		public ListItem selected;
		public int selected_index;
		
		public event MethodContainer onSelect;
		
		public BaseList(int w,int h): base()
		{
			content = new BaseGUiContainer();
			addChild(content);
			
			pos_y = 0;
			
			_scrollline = new ScrollLine();
			_scrollline.height = h;
			_scrollline.x = w - _scrollline.width;
			_scrollline.setContainer(content);
			addChild(_scrollline);
			
			items = new List<ListItem>();
			width = w;
			height = h;
			selected = null;
			content.onClick+=onMouseClick;
			content.mouseEnabled=true;
		}
		
		/// <summary>
		/// After the base logic, the hit is checked again without looking at hasClick, so clicks
		/// over the list still reach item selection.
		/// </summary>
		public override void checkClick()
		{
			base.checkClick();
			if(_screenRect.Contains(GUIManager.mousePosition) && mouseChildren && visible)
			{
				onMouseClick(null);
			}
		}
		
		void onMouseClick(object sender)
		{
			for(int i=0; i<items.Count;i++)
			{
				if(items[i]._screenRect.Contains(GUIManager.mousePosition))
				{
					selectItem(items[i]);
					return;
				}
			}
		}
		
		/// <summary>
		/// Appends the item below the content's current height. Example: content height 60 and item
		/// height 30 put the item at y=60 and grow content to 90. Item width is the content width,
		/// which is 24 less than the list width.
		/// </summary>
		public void addItem(ListItem item)
		{
			items.Add(item);
			item.y = content.height;
			content.height = item.y + item.height;
			item.width = content.width;
			
			content.addChild(item);	
		}
		
		void selectItem(ListItem item)
		{
			if(selected!=null)
			{
				selected.deselect();
			}
			selected_index = items.IndexOf(item);
			selected = item;
			selected.select();
			if(onSelect!=null)	
				onSelect(selected);
		}
		
		/// <summary>
		/// The base constructor's width=1 runs this override before content exists, which is why
		/// content is null-checked. Content and items are kept 24 narrower than the list, and the
		/// scrollbar is right-aligned.
		/// </summary>
		public override float width 
		{
			get{return _width;}
			set
			{
				if(content!=null)
				{
					content.width = value-24;
					_scrollline.x = value - _scrollline.width;
					for(int i=0;i<items.Count;i++)
					{
						items[i].width = value-24;
					}
				}
				_width=value;
				_rect.width=_width;
				_screenRect.width=_width;
			}
		}
		
		/// <summary>
		/// Items are parked in the basket, not destroyed. Content is scrolled back to the top.
		/// </summary>
		public void removeItems()
		{
			while(content.numChildren>0)
			{
				content.removeChildAt(0);
			}
			items = new List<ListItem>();
			content.height =0;
			pos_y=0;
			content.y=0;
			
			selected=null;
		}
		
		/// <summary>
		/// Stacks the remaining items again from y=0: heights 30 and 40 give y=0 and y=30, and
		/// content height 70.
		/// </summary>
		public void removeItem(ListItem item)
		{
			items.Remove(item);
			item.remove();
			float ypos = 0;
			for(int i=0;i<items.Count;i++)
			{
				items[i].y = ypos;
				ypos+=items[i].height;
			}
			
			content.height=ypos;
			
			if(item==selected)
				selected=null;
		}
		
		public void scrollDown()
		{
			_scrollline.scrollDown();
		}

	}
}

/*
 * A hover hint. addToo ties it to one keeper element: the keeper's over and out events show and
 * hide the hint, and removing the keeper hides it. show puts the hint on GUIManager.topLayer. hide
 * parks it in the basket through remove. Unless isStatic is set, each update places it just above
 * the pointer, clamped to the right edge of the screen.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class BaseHint:BaseGUiContainer
	{
		protected BaseGUiContainer _keeper;
		
		public bool showed;
		public bool isStatic;
		public BaseHint():base()
		{
			isStatic = false;
			showed = false;
			width = 100;
			height = 100;
		}
		
		public override void update()
		{
			if(!isStatic) 
			{
				// Example: pointer x 950, width 100, Screen.width 1000 gives x=900.
				if(GUIManager.mousePosition.x + width > Screen.width)
				{
					x = Screen.width - width;
				} else {
					x = GUIManager.mousePosition.x;
				}
				y= GUIManager.mousePosition.y-_height;
			}
			
			// Only a keeper with no parent triggers this. A keeper removed normally sits in the
			// basket and still has a parent.
			if(_keeper!=null)
			if(_keeper.parent==null)
			{
				onGuiRemove(null);
			}
			
			base.update ();
		}
		
		public virtual void show()
		{
			showed=true;
			visible=true;
			GUIManager.topLayer.addChild(this);
			update();
		}
		
		public void hide()
		{
			if(!showed)
				return;
			
			showed=false;
			visible=false;
			
			remove();
		}
		
		public void addToo(BaseGUiContainer obj)
		{
			obj.onOver+=onGuiElementOver;
			obj.onOut +=onGuiElementOut;
			obj.onRemove+=onGuiRemove;
			obj.mouseEnabled=true;
			_keeper=obj;
		}
		
		public void onGuiRemove(object sender)
		{
			hide();
		}
		
		public void onGuiElementOver(object sender)
		{
			if(showed)
				return;
			show();
		}
		
		public void onGuiElementOut(object sender)
		{
			if(!showed)
				return;
			hide();
		}
		
	}
}

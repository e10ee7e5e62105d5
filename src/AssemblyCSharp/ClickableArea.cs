/*
 * A click target enabled from the start. Its checkClick skips the base early exit on
 * GUIManager.hasClick, so it can take a click that is already claimed and raise onClick again.
 */
using System;
using System.Linq;
using UnityEngine;

namespace AssemblyCSharp
{
	public class ClickableArea:BaseGUiContainer
	{
		public ClickableArea() : base()
		{
			mouseEnabled=true;
		}

		public override void checkClick()
		{			
			if(_screenRect.Contains(GUIManager.mousePosition))
			{
				if(mouseEnabled && _visible)
				{
					GUIManager.hasClick=true;
					mousenClick();
					return;
				}
			}

			if(GUIManager.stopClick)
				return;

			if(mouseChildren && _visible)
			for(int i=_childrens.Count-1;i>=0;i--)
			{
				if(i<_childrens.Count)
				{
					_childrens[i].checkClick();
				}
				if(GUIManager.hasClick)
				{
					mousenClick();
					return;
				}
			}
		}
	}
}

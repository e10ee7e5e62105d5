/*
 * Container built from the ui/UICanvas prefab; GUIManager hangs its layers under it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AssemblyCSharp
{
	public class BaseUiCanvas:BaseGUiContainer
	{
		public BaseUiCanvas():base()
		{
		}
		
		public override void initObject(){
			gameobject = Mainn.shared.addGameObject("ui/UICanvas");
		}
	}
}

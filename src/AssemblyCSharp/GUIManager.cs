/*
 * A static hub. Its constructor must run once before the statics are used. It builds the scaled
 * canvas with three layers (root, topLayer, supertop, each later one drawn above) and then the
 * basket. Each update, and each checkClick, changes the pointer to top-left-origin canvas units
 * and visits the layers from supertop down. This class resets hasMouseOver on every update but
 * never clears hasClick.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	public class GUIManager
	{
		public static bool hasClick;
		public static bool hasMouseOver;
		public static bool stopClick;
		public static bool hasMouseUp;
		public static bool hasMouseDown;
		public static int updateDelta;
		static int _oldtime;
		public static BaseUiCanvas canvas;
		static CanvasScaler _scaler;
		public static BaseGUiContainer basket;
		public static Vector3 mousePosition;
		public static BaseGUiContainer root;
		public static BaseGUiContainer topLayer;
		public static BaseGUiContainer supertop;
		
		public GUIManager ()
		{
			
			canvas = new BaseUiCanvas();
			// GetComponentsInChildren also searches the canvas object itself. The first scaler
			// found sets the UI scale factor.
			_scaler = canvas.gameobject.GetComponentsInChildren(typeof(CanvasScaler))[0] as CanvasScaler;
			_scaler.scaleFactor = Mainn.ratio;
			
			root = new BaseGUiContainer();
			root.name = "root";
			topLayer = new BaseGUiContainer();
			topLayer.name = "topLayer";
			supertop = new BaseGUiContainer();
			supertop.name = "supertop";


			
			canvas.addChild(root);
			canvas.addChild(topLayer);
			canvas.addChild(supertop);

			
			
			// The basket is created last, with GUIManager.basket still null, so it is parked
			// nowhere and sits outside the canvas hierarchy.
			basket = new BaseGUiContainer();
		}
		
		public static void update()
		{
			hasMouseOver = false;
			mousePosition = Input.mousePosition;
			// Example: with Screen.height 800, raw y 700 becomes 100, and with scale factor 2 it
			// becomes 50.
			mousePosition.y = Screen.height - mousePosition.y;
			mousePosition /= _scaler.scaleFactor;
		
			// Hover is claimed in the order clicks reach the layers: supertop, topLayer, root.
			supertop.update();
			supertop.MouseOverUpdate();
			
			topLayer.update();
			topLayer.MouseOverUpdate();
			
			root.update();
			root.MouseOverUpdate();
		}
		
		public static void stageUp()
		{
			supertop.stageUp();
			topLayer.stageUp();
			root.stageUp();

		}
				
		public static void checkClick()
		{
			mousePosition = Input.mousePosition;
			mousePosition.y = Screen.height - mousePosition.y;
			mousePosition/=_scaler.scaleFactor;
			
			supertop.checkClick();
			topLayer.checkClick();
			root.checkClick();
			
		}
		
		/// <summary>
		/// Only the hit rects of root and topLayer are resized. supertop is left as it is.
		/// </summary>
		public static void afterFullScreen()
		{
			root.width = Screen.currentResolution.width;
			root.height = Screen.currentResolution.height;
			
			topLayer.width = Screen.currentResolution.width;
			topLayer.height = Screen.currentResolution.height;
			
		}
		
		public static void afterNormalScreen()
		{
			root.width = 1000;
			root.height = 800;
			topLayer.width = 1000;
			topLayer.height = 800;
		}
		
		public static AudioSource playSound(string sname)
		{
			return null;
		}		
		
	}
}

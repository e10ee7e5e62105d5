/*
 * A singleton top-right panel holding the gear menu button and a hidden help button placed to its
 * left; it is attached to the supertop GUI layer on construction and starts hidden. The gear
 * toggles MenuWindow, and the help button opens HelpWindow and then hides itself.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class TopPanel:BaseGUiContainer
	{
		public static TopPanel shared;

		private ImageSprite _bg;

		public ImageSprite gear;
		public ImageSprite _help_button;

		public TopPanel():base(string.Empty)
		{
			// Each new instance replaces shared.
			shared = this;

			visible = false;

			gear = ImageSpriteStack.getImageSprite("gear");

			addChild(gear);
			gear.mouseEnabled = true;


			// The panel size matches the gear alone, so the help button at x −100 sits outside it.
			width = gear.width;
			height = gear.height;


			gear.onClick+=onMenuBtn;


			y = 40;
			x = 1768;


			_help_button = ImageSpriteStack.getImageSprite("btn_help_0");
			_help_button.onClick+=onHelpBtn;
			_help_button.mouseEnabled = true;
			_help_button.visible = false;
			_help_button.x = -100;
			_help_button.y = 15;
			addChild(_help_button);

			GUIManager.supertop.addChild(this);
		}
			
		public void onRotateBtn(object sender)
		{
			Mainn.switchCam();
		}




		public void setScreenButtonOff()
		{

		}
		void onFullScreen(object sender)
		{
			Mainn.shared.setFullscreen(!Screen.fullScreen);
		}
			
		void offFullScreen(object sender)
		{
			
		}

		void onMenuBtn(object sender)
		{
			// An open menu is closed. Otherwise open(false) is used when the party window is
			// closed and session is positive, and open(true) in every other case.
			if (MenuWindow.shared.opened)
				MenuWindow.shared.close();
			else
			if (!PartyWindow.shared.opened && GameDataCeeper.session>0)
				MenuWindow.shared.open(false);
			else
					MenuWindow.shared.open(true);
		}
		void onHelpBtn(object sender)
		{
			HelpWindow.shared.open();
			_help_button.visible = false;
		}

		void offMenuBtn(object sender)
		{
			
		}


		public void onEnterCastle()
		{
			
		}
		public void onEnterBattle()
		{
			
		}

		public void soundOff(object sender)
		{
		}

		public void soundOn(object sender)
		{
		}
		public void musicOff(object sender)
		{
		}
		public void musicOn(object sender)
		{
			MusicManager.musicOn();
		}
		public BaseGUiContainer getBtn(int id)
		{
			return null;
		}
	}
}

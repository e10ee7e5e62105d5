using System;
using System.Json;

using UnityEngine;

namespace AssemblyCSharp
{
	public class DownPanel : BaseGUiContainer
	{
		public bool opened;

		public static DownPanel shared;

		ImageSprite _bg;
		public DownPanel() : base(string.Empty)
		{
			shared = this;
				
			_bg = ImageSpriteStack.getImageSprite("downmenu_bg");
			addChild(_bg);
			width = _bg.width;
			height = _bg.height;
			
			CustomButton btn = new CustomButton();
			btn.init( "btn_mifril", string.Empty );
			btn.sound = "button_normal";
			btn.onClick += new BaseGUiContainer.MethodContainer(onMifril);
			btn.x = 17;
			btn.y = 10;
			addChild( btn );
		
			btn = new CustomButton();
			btn.init( "btn_vk", string.Empty );
			btn.sound = "button_normal";
			btn.onClick += new BaseGUiContainer.MethodContainer(onVkBtn);
			btn.x = 66;
			btn.y = 10;
			addChild( btn );


			string groupBtnSprite = "vk_btn";
			#if UNITY_EDITOR
			  groupBtnSprite = "vk_btn";
			#else
			if(Mainn.PLATFORM.Equals("MM")) {
			 groupBtnSprite = "mm_btn";
			} else {
				groupBtnSprite = "vk_btn";
			}
			#endif

			btn = new CustomButton();
			btn.init( groupBtnSprite, string.Empty );
			btn.sound = "button_normal";
			btn.onClick += new BaseGUiContainer.MethodContainer(onGroupBtn);
			btn.scale = 0.95f;
			btn.x = 113;
			btn.y = 10;
			addChild( btn );
		}
		
		public void onMifril(object sender)
		{
			DonateWindow.shared.open();
		}
		public void onVkBtn(object sender)
		{
			#if UNITY_EDITOR
#else
			Application.ExternalCall("gotogroup");
			#endif
		}
		
		public void onGroupBtn(object sender)
		{
			#if UNITY_EDITOR
#else
			if(Mainn.PLATFORM.Equals("MM"))
			{
				Application.ExternalCall("joinGroup", GameDataCeeper.you.str_id);
			}
			else
			{
				Application.ExternalCall("joinGroup", GameDataCeeper.you.vk_id);
			}
			#endif
		}
		
	
		public void onRaitingBtn(object sender)
		{
			if(RaitingWindow.raiting_friends) {
				Mainn.net.get_raitingForFriends();
			} else { 
				Mainn.net.get_raiting();
			}
		}
		
		public void onNormalScreen()
		{
			x = (GameDataCeeper.current_width - _bg.width) / 2;
			y = GameDataCeeper.current_height - _bg.height + 2;
		}
		
		public void onFullScreen()
		{
			x = (GameDataCeeper.current_width - _bg.width) / 2;
			y = GameDataCeeper.current_height - _bg.height + 2;
		}
		
		public void open()
		{
			opened = true;
			
			GUIManager.root.addChild(this);
			x = (GameDataCeeper.current_width - _bg.width) / 2;
			y = GameDataCeeper.current_height - _bg.height + 2;
			
		}
		
		public void close()
		{
			opened = false;
			GUIManager.root.removeChild(this);
		}
	}
}

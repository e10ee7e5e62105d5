/*
 * Runs the start menu. It opens with a loading caption and its three buttons hidden; afterLoad
 * reveals the buttons. If a battle save file holds a set "saved" flag, afterLoad clears the flag,
 * writes the file back and resumes the battle. The resume works through LoadingWindow:
 * onShowLoading starts the server on the saved slot and loads the troops. The start button opens
 * the saves window, and onOpen and onTop bring the buttons back.
 */
using UnityEngine;
using System.Json;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class StartWindow : BaseWindow
	{

		private static StartWindow _instance;
		
		private ImageSprite _loadImg;
		
		private HoveringTextButton _start;
		private HoveringTextButton _settings;
		private HoveringTextButton _cancel;

		private ImageSprite _guardImg;

		private const int _btnWidth = 550;
		private const int _btnHeight = 185;

		private BaseGUiContainer _start_container;

		private BaseGUiContainer _slots_container;

		public int saveId;
		public JsonObject _load_data;
		public TextField _load_text;
		
		/// <summary>
		/// Private, so the window is only created through shared. needHide is set false on the base
		/// window.
		/// </summary>
		private StartWindow()
		{
			this.needHide = false;
			
			_sprite = ImageSpriteStack.getImageSprite();
			_sprite.setSprite("blacksprite");
			_sprite.isStatic = true;
			_sprite.image.color = new Color(0,0,0,1);
			_sprite.width = 1920;
			_sprite.height = 1080;
			
			addChild(_sprite);
			var background = ImageSpriteStack.getImageSprite("start_bg");
			background.mouseEnabled = false;
			background.isStatic = true;
			background.width = 1920;
			background.height = 1080;
			
			background.y = -30;
			
			this.width = background.width;
			this.height = background.height;
			
			addChild(background);

			_loadImg = ImageSpriteStack.getImageSprite("loading_img");
			_loadImg.mouseEnabled = false;
			_loadImg.image.type = Image.Type.Sliced;
			_loadImg.x = background.x;
			_loadImg.y = background.y;
			
			// Scales the loading image to the background height and keeps its aspect. For example,
			// a 540-unit-high image under the 1080 background gives coef 2, so its width doubles.
			float coef = background.height / _loadImg.height;
			_loadImg.height = background.height;
			_loadImg.width *= coef;
			addChild(_loadImg);
			
			// Hides and disables the base window's close cross, so the menu cannot be dismissed
			// that way.
			_cross.visible = false;
			_cross.enable = false;


			
			_guardImg = ImageSpriteStack.getImageSprite("guards");
			_guardImg.width = 800;
			_guardImg.height = 250;
			_guardImg.x = 180;
			_guardImg.y = 754;
			addChild(_guardImg);

			_start_container = new BaseGUiContainer(string.Empty);
			addChild(_start_container);
			
			float coef_width = (_guardImg.width - 1650) / 2;
			
			_start = new HoveringTextButton(Strings.getString("НАЧАТЬ ИГРУ"), "bigbtn1");
			_start.label.size = 62;
			_start.onClick += onStart;
			_start.image.type = Image.Type.Sliced;
			_start.width = _btnWidth;
			
			_start.height = _btnHeight;
			_start.x = 1200;
			_start.y = 212;
			// Centres the label inside the 550×185 button; the offsets are truncated to whole
			// units.
			_start.label.x = (int)((_start.width - _start.label.width) / 2f);
			_start.label.y = (int)((_start.height - _start.label.height) / 2f);

			_start_container.addChild(_start);
			
			_settings = new HoveringTextButton(Strings.getString("ЯЗЫК"), "bigbtn1");
			
			_settings.label.size = 62;
			_settings.onClick += onSettings;
			_settings.image.type = Image.Type.Sliced;
			_settings.width = _btnWidth;
			_settings.height = _btnHeight;
			_settings.x = 1200;
			_settings.y = 440;
			_settings.label.x = (int)((_settings.width - _settings.label.width) / 2f);
			_settings.label.y = (int)((_settings.height - _settings.label.height) / 2f);

			_start_container.addChild(_settings);
			
			_cancel = new HoveringTextButton(Strings.getString("ВЫХОД"), "bigbtn1");
			
			_cancel.label.size = 62;
			_cancel.onClick += onCancel;
			_cancel.image.type = Image.Type.Sliced;
			_cancel.width = _btnWidth;
			_cancel.height = _btnHeight;
			_cancel.x = 1200;
			_cancel.y = 673;
			_cancel.label.x = (int)((_cancel.width - _cancel.label.width) / 2f);
			_cancel.label.y = (int)((_cancel.height - _cancel.label.height) / 2f);

			_start_container.addChild(_cancel);

			_load_text = TextFieldStack.getTextField();
			_load_text.size = 64;
			_load_text.text = Strings.getString("ЗАГРУЗКА...");
			_load_text.x = 1500 - _load_text.width / 2;
			addChild(_load_text);

			// Places the loading caption 100 units above the vertical middle of the current screen
			// height.
			_load_text.y = GameDataCeeper.current_height / 2 - 100;

			// Buttons start hidden and are shown by afterLoad once loading finishes.
			_start.visible = false;
			_settings.visible = false;
			_cancel.visible = false;
		}
		
		public static StartWindow shared
		{
			get
			{
				if (_instance == null)
				{
					_instance = new StartWindow();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Resets each button's width to 550 after its text changes, so re-centring the label uses
		/// the fixed button size.
		/// </summary>
		public void updateLanguage()
		{
			_start.setText(Strings.getString("НАЧАТЬ ИГРУ"));
			_start.width = _btnWidth;
			_start.label.x = (int)((_start.width - _start.label.width) / 2f);
			_start.label.y = (int)((_start.height - _start.label.height) / 2f);
			
			_settings.setText(Strings.getString("ЯЗЫК"));
			_settings.width = _btnWidth;
			_settings.label.x = (int)((_settings.width - _settings.label.width) / 2f);
			_settings.label.y = (int)((_settings.height - _settings.label.height) / 2f);
			
			_cancel.setText(Strings.getString("ВЫХОД"));
			_cancel.width = _btnWidth;
			_cancel.label.x = (int)((_cancel.width - _cancel.label.width) / 2f);
			_cancel.label.y = (int)((_cancel.height - _cancel.label.height) / 2f);
		}

		/// <summary>
		/// Hides the whole button container, apart from the per-button visibility that afterLoad
		/// sets.
		/// </summary>
		public void hideButtons()
		{
			_start_container.visible = false;
		}

		public void showButtons()
		{
			_start_container.visible = true;
		}

		public void afterLoad()
		{
			_start.visible = true;
			_settings.visible = true;
			_cancel.visible = true;
			_load_text.visible = false;
			
			
			// Clears the "saved" flag and writes it back before resuming, so a later check of the
			// file returns early instead of resuming again. If the flag is already false, the menu
			// simply stays up.
			if (System.IO.File.Exists(Application.persistentDataPath + "/Saves/battledata.txt"))
			{
				string battleData = Server.shared.getData("battledata.txt");
				_load_data = JsonValue.Parse(battleData) as JsonObject;
				
				if (!(bool)_load_data["saved"]) return;
				
				_load_data["saved"] = false;
				Server.shared.overwriteFile("battledata", _load_data.ToString());
				saveId = (int)_load_data["curid"];
				
				// autoclose is off, so LoadingWindow stays open until onShowLoading closes it
				// after the battle is loaded.
				LoadingWindow.shared.OnShowLoading += onShowLoading;
				LoadingWindow.shared.autoclose = false;
				LoadingWindow.shared.open();
				close();
			}
		}

		/// <summary>
		/// Fades the music only when save slot 1 has no file. checkFile returns the localized
		/// "free" label for a missing file, and that label is what is compared here.
		/// </summary>
		public void onStart(object sender)
		{
			string file_time = checkFile(1);
			
			if (file_time.Equals(Strings.getString("СВОБОДНО")))
				MusicManager.fadingOnTime(1500);
			
			hideButtons();
			SavesWindow.shared.open();
		}
		
		public void onSettings(object sender)
		{
			LanguageWindow.shared.open();
		}
		
		/// <summary>
		/// Application.Quit is ignored in the Unity editor, so close still runs there.
		/// </summary>
		public void onCancel(object sender)
		{
			Application.Quit();
			this.close();
		}
		
		/// <summary>
		/// Returns the last write time of save slot id as dd/MM/yy H:mm:ss, or the localized "free"
		/// label if that slot's file does not exist.
		/// </summary>
		private string checkFile(int id)
		{
			string result = Strings.getString("СВОБОДНО");
			if (System.IO.File.Exists(Application.persistentDataPath + "/Saves/json"+id.ToString()+".txt"))
			{
				result = System.IO.File.GetLastWriteTime(Application.persistentDataPath + "/Saves/json"+id.ToString()+".txt").ToString("dd/MM/yy H:mm:ss");
			}
			
			return result;
		}
		
		protected override void onTop()
		{
			showButtons();
		}
		
		/// <summary>
		/// Restores the stored language and music settings each time the menu opens, then shows the
		/// buttons.
		/// </summary>
		protected override void onOpen()
		{
			MusicManager.unpause();
			MusicManager.playCastleMusic("1st_05");
			Mainn.shared.setFog(1.1f);
			
			if (GameDataCeeper.you.name.Length > 0)
			{

			}
			
			Server.shared.restoreLanguage();
			Server.shared.restoreMusic();
			
			showButtons();
		}

		/// <summary>
		/// Unsubscribes first so this handler runs once per resume. load_battle is set before the
		/// server starts on the saved slot. The troops are then loaded from the parsed save, and
		/// the reference is released before the loading and start windows close.
		/// </summary>
		public void onShowLoading(object sender)
        {
			LoadingWindow.shared.OnShowLoading -= onShowLoading;
			
			Server.shared.load_battle = true;
			Server.shared.start(saveId);
			
			PartyWindow.shared.close();

			Battle.shared.loadTroops(_load_data);
			_load_data = null;
			
			TopPanel.shared.visible = true;

			LoadingWindow.shared.close();
			close();
		}
	}
}

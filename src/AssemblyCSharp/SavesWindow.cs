/*
 * Save-slot chooser shown as one shared window with three slot buttons. Each slot is labelled with
 * the last write time of its save file or with a localized free-slot string, and has an erase
 * button shown only when the slot is occupied. Clicking a slot stamps its label with the current
 * time, records the slot in _saveId and opens the shared loading window. When that window reports
 * it is shown, the server starts with that slot and both this window and the start window close.
 * Erasing goes through a confirmation window whose ok button clears the slot's saves and refreshes
 * every button.
 */
using System;
using System.IO;

using System.Json;
using UnityEngine;
using UnityEngine.UI;
namespace AssemblyCSharp
{
	public class SavesWindow:BaseWindow
	{
		/// <summary>
		/// Single instance, created lazily by shared.
		/// </summary>
		private static SavesWindow _instance;
		private HoveringTextButton _slot1;
		private HoveringTextButton _slot2;
		private HoveringTextButton _slot3;

		private CustomButton _erase1;
		private CustomButton _erase2;
		private CustomButton _erase3;
	
		/// <summary>
		/// Size given to every slot button, applied again in updateState after the text changes.
		/// </summary>
		private const int _btnWidth = 550;
		private const int _btnHeight = 185;

		/// <summary>
		/// Slot number from 1 to 3 picked by the last slot or erase click, read later by
		/// onShowLoading and onYes.
		/// </summary>
		private int _saveId;

		private CustomButton _selected_btn = null;

		/// <summary>
		/// Hides and disables the inherited close cross. The three slots are laid out 550 by 185 at
		/// x 1200 and y 212, 440 and 673.
		/// </summary>
		private SavesWindow ():base()
		{
			_cross.visible = false;
			_cross.enable = false;
			width = 1920;
			height = GameDataCeeper.default_height;
			string slot1_name = checkFile(1);
			string slot2_name = checkFile(2);
			string slot3_name = checkFile(3);

			const int shift_x = -184;

			string default_btn = string.Empty;
			int font_size = 18;
			string free = Strings.getString("СВОБОДНО");
			if (slot1_name.Equals(free)) {
				default_btn = "save_btn";
				font_size = 18;
			} 
			else {
				default_btn = "save_btn";
				font_size = 16;
			}
				
			_slot1 = new HoveringTextButton(slot1_name, default_btn);
			_slot1.label.size = 62;
			_slot1.onClick += onBtn;
			_slot1.image.type = Image.Type.Sliced;
			_slot1.width = _btnWidth;
			_slot1.height =_btnHeight;
			_slot1.x =1200;
			_slot1.y =212;
			// Centres the label in the button; a 150-pixel label gets x (550 - 150) / 2 = 200.
			_slot1.label.x = (int)((_slot1.width - _slot1.label.width) / 2);
			_slot1.label.y = (int)((_slot1.height - _slot1.label.height) / 2);
			addChild(_slot1);

			_erase1 = new CustomButton();
			_erase1.setAnim("erase_btn_0","erase_btn_1","erase_btn_2","erase_btn_3");
			_erase1.isStatic = true;
			_erase1.onClick += eraser;
			// Centres the erase button on the slot's right edge at x 1750, half overlapping it,
			// and centres it vertically on the slot.
			_erase1.x =(int) _slot1.x +_slot1.width-_erase1.width/2;
			_erase1.y = (int)_slot1.y+(_slot1.height-_erase1.height)/2;
			// A free slot has nothing to erase, so its erase button is hidden and disabled.
			if (slot1_name.Equals(Strings.getString("СВОБОДНО"))) {
				_erase1.enable = false;
				_erase1.visible = false;
			}
			addChild(_erase1);



			if (slot2_name.Equals(free)) {
				default_btn = "save_btn";
				font_size = 18;
			} else {
				default_btn = "save_btn";
				font_size = 16;
			}

			_slot2 = new HoveringTextButton(slot2_name, default_btn);
			_slot2.label.size = 62;
			_slot2.onClick += onBtn;
			_slot2.image.type = Image.Type.Sliced;
			_slot2.width = _btnWidth;
			_slot2.height =_btnHeight;
			_slot2.x =1200;
			_slot2.y =440;
			_slot2.label.x = (int)((_slot2.width - _slot2.label.width) / 2);
			_slot2.label.y = (int)((_slot2.height - _slot2.label.height) / 2);
			addChild(_slot2);

			_erase2 = new CustomButton();
			_erase2.setAnim("erase_btn_0","erase_btn_1","erase_btn_2","erase_btn_3");
			_erase2.onClick += eraser;
			_erase2.isStatic=true;
			_erase2.x =_slot2.x +_slot2.width-_erase2.width/2;
			_erase2.y = (int)_slot2.y+(_slot2.height-_erase2.height)/2;
			if (slot2_name.Equals(Strings.getString("СВОБОДНО"))) {
				_erase2.enable = false;
				_erase2.visible = false;
			}
			addChild(_erase2);

			if (slot3_name.Equals(free)) {
				default_btn = "save_btn";
				font_size = 18;
			} 
			else {
				default_btn = "save_btn";
				font_size = 16;
			}

			_slot3 = new HoveringTextButton(slot3_name, default_btn);
			_slot3.label.size = 62;
			_slot3.onClick += onBtn;
			_slot3.image.type = Image.Type.Sliced;
			_slot3.width = _btnWidth;
			_slot3.height =_btnHeight;
			_slot3.x =1200;
			_slot3.y =673;
			_slot3.label.x = (int)((_slot3.width - _slot3.label.width) / 2);
			_slot3.label.y = (int)((_slot3.height - _slot3.label.height) / 2);
			addChild(_slot3);

			_erase3 = new CustomButton();
			_erase3.setAnim("erase_btn_0","erase_btn_1","erase_btn_2","erase_btn_3");
			_erase3.onClick += eraser;
			_erase3.isStatic = true;
			_erase3.x =(int)_slot3.x +_slot3.width-_erase3.width/2;
			_erase3.y = (int)_slot3.y+(_slot3.height-_erase3.height)/2;
			if (slot3_name.Equals(Strings.getString("СВОБОДНО"))) {
				_erase3.enable = false;
				_erase3.visible = false;
			}
			addChild(_erase3);
		}

		/// <summary>
		/// Returns the localized free-slot text when Saves/json{id}.txt is absent under the
		/// persistent data path, and otherwise the file's last write time as day/month/year and
		/// time. Callers detect an empty slot by comparing the result with that text.
		/// </summary>
		private string checkFile(int id)
		{
			string text = Strings.getString("СВОБОДНО");
			string saved = Application.persistentDataPath + "/Saves/json"+id+".txt";
			if (File.Exists (saved)) {
				text = File.GetLastWriteTime(saved).ToString("dd/MM/yy H:mm:ss");
			}
			return text;
		}


		/// <summary>
		/// Creates the window on first access and returns the same instance afterwards.
		/// </summary>
		public static SavesWindow shared {
			get {
				if (_instance == null) {
					_instance = new SavesWindow();
				}
				return _instance;
			}

		}

		/// <summary>
		/// Maps the clicked erase button to its slot and asks for confirmation; a sender that is
		/// none of the three is ignored and leaves _saveId unchanged.
		/// </summary>
		public void eraser(object sender)
		{
			var btn = sender as CustomButton;
			if (btn.Equals(_erase1)) {
				_saveId = 1;
			} else if (btn.Equals(_erase2)) {
				_saveId = 2;
			} else if (btn.Equals(_erase3)) {
				_saveId = 3;
			} else {
				return;
			}

			var wnd = new EraseWindow();
			wnd.setText(Strings.getString("Вы действительно хотите стереть текущую запись?"));
			wnd.ok.onClick += onYes;
			wnd.open();
		}

		/// <summary>
		/// The label shows the current time at once, before any save exists, and is centred again
		/// because its width changes.
		/// </summary>
		public void onBtn(object sender) {
			var btn = sender as HoveringTextButton;
			if (btn.Equals(_slot1)) {
				_saveId = 1;
			} else if (btn.Equals(_slot2)) {
				_saveId = 2;
			} else if (btn.Equals(_slot3)) {
				_saveId = 3;
			} else {
				return;
			}
			DateTime date = DateTime.Now;
			string text = date.ToString("dd/MM/yy H:mm:ss");
			btn.setText(text);

			btn.label.x = (int)((btn.width - btn.label.width) / 2);
			btn.label.y = (int)((btn.height - btn.label.height) / 2);
			load_id (_saveId);
		}

		/// <summary>
		/// checkFile reads _saveId, which onBtn has already set to id. An empty slot fades the
		/// music over 1500 before loading starts.
		/// </summary>
		public void load_id(int id)
		{
			string text = checkFile (_saveId);
			if (text.Equals (Strings.getString ("СВОБОДНО"))) {
				MusicManager.fadingOnTime(1500);
			}
			_saveId = id;
			// Loading continues in onShowLoading once the loading window is shown; autoclose is
			// turned off on that window first.
			LoadingWindow.shared.OnShowLoading += onShowLoading;
			LoadingWindow.shared.autoclose =  false;
			LoadingWindow.shared.open();
		}

		/// <summary>
		/// Same confirmation as eraser, but with a YesNoWindow and without choosing a slot, so it
		/// acts on whatever _saveId holds.
		/// </summary>
		public void onErase(object sender)
		{
			var wnd = new YesNoWindow();
			wnd.setText(Strings.getString("Вы действительно хотите стереть текущую запись?"));
			wnd.ok.onClick += onYes;
			wnd.open();

		}

		/// <summary>
		/// Runs when the loading window is shown: starts the server with the chosen slot, then
		/// closes this window and the start window.
		/// </summary>
		public void onShowLoading(object sender)
		{
			Server.shared.start(_saveId);
			this.close();
			StartWindow.shared.close();
		}

		/// <summary>
		/// Confirmation accepted: clears the chosen slot's saves and refreshes all three buttons
		/// from the files.
		/// </summary>
		public void onYes(object sender)
		{
			Server.shared.clearSaves(_saveId);
			updateState();

		}

		/// <summary>
		/// Re-reads all three files and, for each slot, shows or hides the erase button, picks the
		/// empty or occupied button art, sets the date or free text and centres the label again.
		/// </summary>
		public void updateState() {
			string text = Strings.getString ("СВОБОДНО");
			string[] last_dates = new string[3];
			HoveringTextButton[] btns = new HoveringTextButton[]{ _slot1, _slot2, _slot3 };
			CustomButton[] ers_btns = new CustomButton[]{_erase1, _erase2, _erase3 };
			for (int i = 0; i < 3; ++i) {
				last_dates [i]	= checkFile (i + 1);
				if (last_dates [i].Equals (text)) {
					ers_btns [i].enable = false;
					ers_btns [i].visible = false;
					btns [i].setAnim ("bigbtn1_0","bigbtn1_1", "bigbtn1_2", "bigbtn1_2");
					btns [i].label.size = 62;
				} else {
					ers_btns [i].enable = true;
					ers_btns [i].visible = true;
					btns [i].setAnim ("save_btn_0", "save_btn_1", "save_btn_2", "save_btn_2");
					btns [i].label.size = 62;
				}
				btns [i].setText (last_dates [i]);
				btns [i].width = _btnWidth;
				btns [i].height = _btnHeight;
				btns [i].label.x = (int)((btns [i].width - btns [i].label.width) / 2);
				btns [i].label.y = (int)((btns [i].height - btns [i].label.height) / 2);
			}
		}

		/// <summary>
		/// Refreshes from the files on every open, since the one instance is reused and the slots
		/// may have changed while it was closed.
		/// </summary>
		protected override void onOpen ()
		{
			updateState();
		}

	}
}

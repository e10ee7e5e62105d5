/*
 * Shows a ranking of players ten per page, with page buttons, a toggle between the global and
 * friends ranking, and a line for the player's own record. setRaiting is the entry point for new
 * data: it stores the array, rebuilds the own-record line and the page buttons, shows page 0 and
 * opens the window. updatePage then creates a line per entry and asks for photos, which come back
 * through setPhotos and are matched to lines by id.
 */
using System;
using System.Collections.Generic;
using System.Json;

namespace AssemblyCSharp
{
	public class RaitingWindow : BaseWindow
	{
		public HoveringTextButton _topbtn;
		/// <summary>
		/// Static, so the chosen mode outlives a single window; the constructor resets it to false.
		/// </summary>
		public static bool raiting_friends = false;
		
		private TextField _label;
		private int _page;
		private int _page_count;
		private List<TopBtn> _btns;
		private JsonArray _raitingData;
		private RaitingLine _you;
		private List<RaitingLine > _lines;

		/// <summary>
		/// Set by the constructor to the most recently created window rather than created on
		/// demand.
		/// </summary>
		public static RaitingWindow shared;

		public RaitingWindow()
		{
			raiting_friends = false;
			ImageSprite header = ImageSpriteStack.getImageSprite ("bestplayers");
			_background = ImageSpriteStack.getImageSprite ("descr_bg");
			_background.image.type = UnityEngine.UI.Image.Type.Sliced;
			_background.width = 894;
			_background.height = 736;
			addChild(_background);
			width = _background.width;
			height = _background.height;
			_lines = new List<RaitingLine> ();
			HoveringTextButton back = new HoveringTextButton(Strings.getString("НАЗАД"), "start_btn");
			back.image.type = UnityEngine.UI.Image.Type.Sliced;
			back.width = 160;
			back.height = 57;
			back.setText (Strings.getString("НАЗАД"));
			back.x = width - back.width - 27;
			back.y = height - 25 - back.height;
			back.onClick += onCloseBtn;
			addChild (back);

			_btns = new List<TopBtn> ();

			header.x = (width - header.width) / 2;
			header.y = 25;
			addChild(header);
			
			_label = TextFieldStack.getTextField();
			_label.name = "title";
			_label.size = 32;

			_label.text = Strings.getString("ЛУЧШИЕ ИГРОКИ");
			_label.y = 27;

			_label.x = (width-_label.width)/2;
			addChild(_label);



			_topbtn = new HoveringTextButton(Strings.getString("РЕЙТИНГ ДРУЗЕЙ"),"start_btn");
			_topbtn.x=20;
			_topbtn.y=20;
			_topbtn.label.font = TextField.ratingButtonFont;
			_topbtn.label.size = 18;
			_topbtn.label.fontStyle = UnityEngine.FontStyle.Normal;
			_topbtn.image.type = UnityEngine.UI.Image.Type.Sliced;
			_topbtn.height = 43;
			// The label is positioned again after its text is re-set below, where the button is
			// made 30 wider than the label, leaving 15 on each side.
			_topbtn.label.x = (_topbtn.width - _topbtn.label.width) / 2;
			_topbtn.label.y = (_topbtn.height - _topbtn.label.height) / 2;
			_topbtn.onClick+=onTopBtn;

			_topbtn.label.text = Strings.getString("РЕЙТИНГ ДРУЗЕЙ");
			_topbtn.width = _topbtn.label.width + 30;
			_topbtn.label.x = 15;
			addChild(_topbtn);

			shared = this;
		}

		/// <summary>
		/// Flips the mode and requests fresh data; the button always names the other mode, while
		/// the header names the current one.
		/// </summary>
		public void onTopBtn(object sender)
		{
			raiting_friends = !raiting_friends;
			if(raiting_friends)
			{
				_topbtn.label.text = Strings.getString("ЛУЧШИЕ ИГРОКИ");
				_topbtn.width = _topbtn.label.width + 30;
				_topbtn.label.x = 15;
				_label.text = Strings.getString("РЕЙТИНГ ДРУЗЕЙ");
				_label.x = (width-_label.width)/2;
				Mainn.net.get_raitingForFriends ();
			}
			else
			{
				_topbtn.label.text = Strings.getString("РЕЙТИНГ ДРУЗЕЙ");
				_topbtn.width = _topbtn.label.width + 30;
				_topbtn.label.x = 15;
				_label.text = Strings.getString("ЛУЧШИЕ ИГРОКИ");
				_label.x = (width-_label.width)/2;
				Mainn.net.get_raiting ();
			}
		}

		/// <summary>
		/// num must be a page index; the matching page button is set on and every other off before
		/// the lines are rebuilt.
		/// </summary>
		public void setPage(int num)
		{
			if (num > _page_count)
				return;

			_page = num;
			TopBtn btn = _btns[num];
			for (int i = 0; i < _btns.Count; i++)
			{
				if (_btns[i] == btn)
					_btns[i].setOn();
				else
					_btns[i].setOff();
			}
			updatePage();
		}

		/// <summary>
		/// Destroys the previous lines except the own-record line, then creates the entries for the
		/// current page. Example with 25 entries on page 2: last = 30 is clamped to 25, so entries
		/// 20..24 are shown at y = 106 + 51 * (i % 10).
		/// </summary>
		public void updatePage()
		{
			for (int i = 0; i < _lines.Count; i++)
			{
				if (_lines[i] != _you)
					_lines[i].destroy ();
			}
			JsonArray ids = new JsonArray ();
			RaitingLine li = null;
			_lines = new List<RaitingLine>();
			int last = (_page + 1) * 10;
			if (last >= _raitingData.Count)
				last = _raitingData.Count;
			for (int i = _page * 10; i < last; i++)
			{
				ids.Add(_raitingData[i]["vk_id"]);
				JsonObject entry = _raitingData[i] as JsonObject;
				li = new RaitingLine(entry, i + 1,-1);
				li.y = 106 + 51 * (i % 10);
				li.x = 25;
				addChild (li);
				_lines.Add (li);
			}

			Mainn.shared.getUsersPhotos (ids);
		}

		/// <summary>
		/// Builds a row from the player's stored record and finds the player's 1-based position in
		/// the data by id; pos stays -1 when the player is not in the list.
		/// </summary>
		public void updateYouRecord()
		{
			if (_raitingData == null)
				return;
			if (_you != null)
				_you.destroy ();
			JsonObject row = new JsonObject ();
			row["vk_id"] = GameDataCeeper.you.vk_id;

			row["time"] = GameDataCeeper.raiting_time;
			JsonArray arr = new JsonArray ();
			for(int i = 0; i < 4; i ++)
				arr.Add( GameDataCeeper.raiting_troops[i] );

			row.Add ("name", Strings.getString("Мой  рекорд"));
			row.Add ("troops",arr);
			row.Add("kills",GameDataCeeper.raiting_kills);
			row.Add("level",GameDataCeeper.raiting_level);
			int pos = -1;
			for (int i = 0; i < _raitingData.Count; i++)
			{
				JsonObject o = _raitingData[i] as JsonObject;
				if ((long)o["vk_id"] == GameDataCeeper.you.vk_id)
				{
					pos = i + 1;
					break;
				}
			}
			_you = new RaitingLine (row, 101,pos);
	
			_you.y = 660;
			_you.x = -155;
			addChild (_you);
		}

		public void setRaiting(JsonArray arr)
		{
			_raitingData = arr;
			_page = 0;
			updateYouRecord ();
			for (int i = 0; i < _btns.Count; i++)
				_btns[i].destroy();
			_btns = new List<TopBtn> ();

			// Ten entries per page, rounded up: 25 entries give (int)(24 * 0.1) + 1 = 3 pages, and
			// 10 entries give 1.
			_page_count = (int)((arr.Count-1) * 0.1) + 1;
			for (int i = 0; i < _page_count; i++)
			{
				TopBtn btn = new TopBtn ();
				btn.setAnim2("pagebtn");
				btn.onFunction+=onBtnClick;
				btn.offFunction+=onBtnClick;
				btn.x = 600 + i * 25;
				btn.y = 40;
				addChild (btn);
				_btns.Add (btn);
			}

			setPage(0);
			base.open ();
		}
		private void onBtnClick(object sender)
		{
			SoundManager.playSound ("button_normal");
			TopBtn btn = sender as TopBtn;
			for (int i = 0; i < _btns.Count; i++)
			{
				if (_btns[i] == btn)
				{
					setPage(i);
					break;
				}
			}
		}

		private void onCloseBtn(object sender)
		{
			DownPanel.shared.visible = true;
			close ();
		}

		protected override void onOpen ()
		{
			DownPanel.shared.visible = false;
		}

		/// <summary>
		/// Compares every line with every returned user; a line gets an avatar only when its id
		/// equals the user's id field.
		/// </summary>
		public void setPhotos (JsonArray users)
		{
			for (int i = 0; i < _lines.Count; i++)
			{
				for (int j = 0; j < users.Count; j++)
				{
					RaitingLine line = _lines[i];
					JsonObject user = users[j] as JsonObject;
					long id = (long)_lines[i].data["vk_id"];
					Loger.shared.addString("GAME: set photos. vk_id = " + id);
					string name = "id";

					long userId = (long)user[name];

					Loger.shared.addString("GAME: set photos. vk_id2 = " + userId);
					Loger.shared.addString("GAME: set photos OK/VK.");
					if (id == userId)
					{
						string p = "photo_50";

						Loger.shared.addString("GAME: set photos. user photo =  = " + (string)user[p]);
						line.setAvatar((string)user[p]);
					}
				}
			}
		}
	}
}

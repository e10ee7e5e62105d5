/*
 * Holds the game's global state as static fields: the player record, JSON tables for troops,
 * enemies, items and hints, screen sizes, volumes, counters and the best ratings for each
 * difficulty. The lookup methods scan the loaded JSON arrays one entry at a time, matching on
 * their "type" key. Each frame, update adds Mainn.delta to time, checks the gold counter against
 * its shadow copy and advances the player. At the end of a run, updateRecord turns level and kills
 * into a rating, keeps the best for each difficulty and raises the player's total when the three
 * bests add up to more. saveLevel must run before loadLevel, which reads its snapshot back.
 */
using UnityEngine;
using AssemblyCSharp;
using System.Json;

namespace AssemblyCSharp
{
	/// <summary>
	/// Plain data holder whose three fields the second constructor sets together; the parameterless
	/// constructor leaves them at their default values.
	/// </summary>
	public class Enem
	{
		public int type;
		public int turn;
		public bool added;
		
		public Enem ()
		{
		}
		
		public Enem (int type, int turn, bool added)
		{
			this.turn = turn;
			this.type = type;
			this.added = added;
		}
	}
	
	public static class GameDataCeeper
	{
		public static int currentLevel;

		/// <summary>
		/// Shared player record; update, updateRecord, saveLevel and loadLevel all read or write
		/// its fields.
		/// </summary>
		public static PlayerData you = new PlayerData ();
		
		public static string referrer = string.Empty;
		
		public static int WIN_LEVEL = 10;

		public static float default_height = 1080;
		public static float current_width = 1920;
		public static float current_height = Mainn.CUR_HEIGHT;
		
		public static float lastFramerate = 60;
		
		public static bool showMagicHints = true;
		
		private static int _goldCount;
		/// <summary>
		/// Shadow of _goldCount kept at three times its value; only the goldCount setter writes
		/// both, so a change made to either one alone shows up as a mismatch in update.
		/// </summary>
		private static int _goldCountTemp;
		public static int deadCount = 0;
		/// <summary>
		/// Grows by Mainn.delta on each update call; updateRecord scales it by 0.001 when storing
		/// raiting_time.
		/// </summary>
		public static int time = 0;
		
		//счетчик обработанных фреймов
		public static int frameCounter = 0;
		
		public static bool isLogined = false;
		
		public static int mifrilToAdd = 0;
		public static int mifrilToVin = 0;
		
		public static JsonArray troops;
		public static JsonArray enemies;
		public static JsonArray levelsArray;

		public static JsonArray enemies0;
		public static JsonArray levelsArray0;
		public static JsonArray enemies1;
		public static JsonArray levelsArray1;
		public static JsonArray enemies2;
		public static JsonArray levelsArray2;

		public static JsonArray hints;
		
		public static JsonArray items;
		
		public static int session = 0;
		
		public static int curDay;
		public static int lastBonusDay;
		
		public static bool haveRecord;
		
		public static bool automove = false;
		
		public static int donateCount = 0;

		public const float GAME_VERSION = 1.14f;
		public const float default_width = 1920;
		
		public static int gameSpeed = 0;
		
		public static bool loseByBtn = false;
		
		/// <summary>
		/// The static initializer reads Mainn.CUR_HEIGHT only once, when the class is first used;
		/// calling this reads it again, so a value set later is picked up.
		/// </summary>
		public static void init()
		{
			current_height = Mainn.CUR_HEIGHT;
		}
		
		private static int _soundVolume;
		public static int soundVolume
		{
			get
			{
				return _soundVolume;
			}
			set
			{
				_soundVolume = value;
			}
		}
		
		private static int _musicVolume;
		public static int musicVolume
		{
			get
			{
				return _musicVolume;
			}
			set
			{
				_musicVolume = value;
			}
		}

		public static int openDifficult = 0;
		public static int completedDifficult = 0;
		
		public static JsonObject startLevelData;
		
		/// <summary>
		/// Must hold at least four elements before updateRecord runs, because it writes indexes 0
		/// to 3.
		/// </summary>
		public static int[] raiting_troops;
		public static int raiting_time = 0;
		public static int raiting_kills = 0;
		public static int raiting_level = 0;
		public static int raiting = 0;
		
		public static int[] raiting_troops1;
		public static int raiting_time1 = 0;
		public static int raiting_kills1 = 0;
		public static int raiting_level1 = 0;
		public static int raiting1 = 0;
		
		public static int[] raiting_troops2;
		public static int raiting_time2 = 0;
		public static int raiting_kills2 = 0;
		public static int raiting_level2 = 0;
		public static int raiting2 = 0;
		
		public static int moneyForRestart = 490;
		
		public static int lifes_count = 5;
		
		public const string VK = "VK";
		public static string socId = Mainn.socialNetwork;
		
		public static string servFolder
		{
			get
			{
			
				string str = string.Empty;
				str = "pomenyashki_VK";
				return str;
			}
		}
		
		public static int servPort
		{
			get
			{
				int port = 3334;
				port = 3349;
				return port;
			}
		}
		
		public static string socIcoSmall
		{
			get
			{
				string ico = string.Empty;
				ico = "icm_vk";
				return ico;
			}
		}
		
		public static string socIcoBig
		{
			get
			{
				string ico = string.Empty;
				ico = "ic_vk";
				return ico;
			}
		}
		
		public static float socialMult
		{
			get
			{
				float mult = 1;
				mult = 1;
				
				return mult;
			}
		}
		
		/// <summary>
		/// Scales by socialMult, which is fixed at 1, then rounds to the nearest multiple of 5: 22
		/// gives 4.4, which rounds to 4, so 20; 23 gives 4.6, which rounds to 5, so 25.
		/// </summary>
		public static int getPrice(int vk_price)
		{
			float f = vk_price * socialMult;
			int r = Mathf.RoundToInt(f/5) * 5;
			
			return r;
		}
		
		/// <summary>
		/// Returns the first entry whose "type" equals the argument, or null if none does; unlike
		/// getEnemy and getItem it does not check its table for null, so troops must be loaded
		/// before the first call.
		/// </summary>
		public static JsonObject getTroop(int type)
		{
			JsonObject ret = null;
			int i = 0;
			while (ret == null && i < troops.Count)
			{
				JsonObject obj = troops[i] as JsonObject;
				int t = (int)obj["type"];
				if (t == type)
					ret = troops[i] as JsonObject;
				else
					i ++;
			}
			
			return ret;
		}
		
		/// <summary>
		/// Same first-match scan over enemies; returns null when the table is not loaded or no
		/// entry matches.
		/// </summary>
		public static JsonObject getEnemy(int type)
		{
			JsonObject ret = null;
			int i = 0;
			if (enemies != null)
			{
				while (ret == null && i < enemies.Count)
				{
					if ((int)enemies[i]["type"] == type)
						ret = enemies[i] as JsonObject;
					else
						i ++;
				}
			}
			
			return ret;
		}
		
		public static JsonObject getItem(int type)
		{
			JsonObject ret = null;
			int i = 0;
			if (items != null)
			{
				while (ret == null && i < items.Count)
				{
					if ((int)items[i]["type"] == type)
						ret = items[i] as JsonObject;
					else
						i ++;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Each passed level is worth 10000 and kills are added on top, so level 3 with 250 kills
		/// gives 20250; any further level outranks any kill count below 10000.
		/// </summary>
		public static int getRating(int level, int kills)
		{
			return (level - 1) * 10000 + kills;
		}
		
		
		
		public static void updateRecord()
		{
			// Negative difficulties count as 0; values above 2 match no case, so no best changes,
			// but time, troops and the total are still updated.
			int d = you.difficult;

			if (d < 0)
				d = 0;
			
			// Same formula as getRating; the level stored beside it is currentLevel - 1, the
			// number of levels passed.
			int rating = (currentLevel - 1) * 10000 + you.kills;
			switch(d)
			{
			case 0:
				if (rating > raiting)
				{
					raiting_kills = you.kills;
					raiting_level = currentLevel - 1;
					raiting = rating;
				}
				break;
			case 1:
				if (rating > raiting1)
				{
					raiting_kills1 = you.kills;
					raiting_level1 = currentLevel - 1;
					raiting1 = rating;
				}
				break;
			case 2:
				if (rating > raiting2)
				{
					raiting_kills2 = you.kills;
					raiting_level2 = currentLevel - 1;
					raiting2 = rating;
				}
				break;
			}
			// Stored as time divided by 1000 and truncated, so 125000 becomes 125.
			raiting_time = (int)(time * 0.001f);
			
			// Copies the types of the first four battle troops; slots with no troop get 1.
			for (int i = 0; i < 4; i++)
				if (Battle.shared.troops.Count - 1 >= i)
					raiting_troops[i] = Battle.shared.troops[i].type;
				else
					raiting_troops[i] = 1;
			
			// Adds the three difficulty bests; haveRecord is only ever set here, when the sum
			// beats the player's stored total.
			int total = raiting + raiting1 + raiting2;
			if (total > you.ratingTotal)
			{
				you.ratingTotal = total;
				haveRecord = true;
			}
			
			// Called last so the ratings window shows the values just updated.
			RaitingWindow.shared.updateYouRecord();
		}
		
		public static void getReferrer()
		{
		}
		
		/// <summary>
		/// Snapshots the kill count so loadLevel can reset kills to it; each call replaces the
		/// previous snapshot.
		/// </summary>
		public static void saveLevel()
		{
			startLevelData = new JsonObject ();
			startLevelData.Add("kills", you.kills);
		}
		
		/// <summary>
		/// Throws if saveLevel has never run, because startLevelData is null until then.
		/// </summary>
		public static void loadLevel()
		{
			you.kills = (int)startLevelData["kills"];
		}
		
		public static int goldCount
		{
			get
			{
				return _goldCount;
			}
			// Writing through this setter is what keeps _goldCountTemp at exactly three times
			// _goldCount.
			set
			{
				_goldCount = value;
				_goldCountTemp = value * 3;
			}
		}
		
		/// <summary>
		/// Clears the top GUI layer, shows a warning text centred horizontally 200 pixels from the
		/// top, then reports the player through Mainn.net.
		/// </summary>
		public static void CheatDetected()
		{
			GUIManager.topLayer.destroyAllChildren();
			
			TextField text = TextFieldStack.getTextField();
			text.size = 32;
			text.text = "ЧИТЕР БУДЕТ НАКАЗАН!!!";
			text.x = (Screen.width - text.width) / 2;
			text.y = 200;
			GUIManager.topLayer.addChild(text, false);
			
			Mainn.net.sendCheater();
		}
		
		/// <summary>
		/// Per-frame step; if _goldCountTemp / 3 differs from _goldCount, CheatDetected runs, and
		/// it runs again on every later call while the mismatch lasts.
		/// </summary>
		public static void update()
		{
			time += Mainn.delta;
			if (_goldCountTemp / 3 != _goldCount)
				CheatDetected();
			
			if (you != null)
				you.update();
		}
	}
}

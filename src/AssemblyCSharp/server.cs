/*
 * Saves and restores game progress, settings, language and music volume as text files under
 * Application.persistentDataPath/Saves, through a singleton created on first use. Each save slot
 * id gets its own user, json and settings files, while the language and music files are shared by
 * all slots. Save methods build JSON from the static GameDataCeeper state and write it with
 * overwriteFile. Restore methods read with getData, parse with System.Json, and write the values
 * back into GameDataCeeper and several UI windows. start sets the current slot and runs the
 * restore steps in a fixed order, and later saves use that slot id.
 */
using System;
using System.IO;
using System.Text;
using System.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using AssemblyCSharp;


namespace AssemblyCSharp
{
	public class Server
	{
		private static Server _instance;
		/// <summary>
		/// Slot id set by start. Save methods append it to their file names, so it stays 0 until
		/// start has been called.
		/// </summary>
		private int _curId;

		public bool load_battle;

		private Server()
		{
		}

		public int curId
		{
			get
			{
				return(_curId);
			}
		}

		public static Server shared
		{
			get
			{
				// Created on first access of shared, with load_battle starting false.
				if(_instance == null)
				{
					_instance = new Server();
					_instance.load_battle = false;
				}
					
				return _instance;
			}
		}

		public void saveUser(PlayerData data)
		{
			JsonObject jso = new JsonObject();

			jso.Add ("mifril",data.mifril);
			jso.Add ("kills",data.kills);
			// Stores one less than currentLevel, for example 5 is written as 4.
			jso.Add ("level",GameDataCeeper.currentLevel-1);
			jso.Add ("maxLevel",GameDataCeeper.you.maxLevel);

			// A negative difficulty is clamped, so the stored value is never below 0.
			int diff = GameDataCeeper.you.difficult;
			if(diff<0)
			{
				diff = 0;
			}

			jso.Add ("difficult", diff);
			jso.Add ("ups",data.upMask);
			jso.Add ("buys",data.buyMask);

			JsonArray troops = new JsonArray();
			// Always writes four troop types, taking battle troops first and filling the rest from
			// raiting_troops. With 2 battle troops, indices 0 and 1 come from Battle and 2 and 3
			// from raiting_troops. restoreUser and onInit read indices 0 to 3.
			for(int i=0;i<4;i++)
			{
				if(Battle.shared.troops.Count-1>=i)
				{
					troops.Add (Battle.shared.troops[i].type);
				}
				else
				{
					troops.Add (GameDataCeeper.raiting_troops[i]);
				}
			}

			jso.Add ("troops",troops);
			// Scaled by 0.001 and truncated, and restoreUser multiplies by 1000. So 12345 is saved
			// as 12 and restored as 12000.
			jso.Add ("time",(int)(GameDataCeeper.time*0.001f));
			jso.Add ("quality",data.quality);
			jso.Add ("mifril_total",data.mifrilTotal);
			jso.Add ("session",GameDataCeeper.session);
			jso.Add ("last_bonus",GameDataCeeper.lastBonusDay);

			string content = jso.ToString();
			// overwriteFile appends ".txt", matching the "user"+id+".txt" name that the restore
			// methods read.
			overwriteFile("user"+_curId,content);
		}

		public void saveSettings()
		{
			JsonObject jso = new JsonObject();

			jso.Add("quality",GameDataCeeper.you.quality);
			jso.Add("speed",GameDataCeeper.gameSpeed);
			jso.Add("bubble",GameDataCeeper.showMagicHints);

			string content = jso.ToString();
			overwriteFile("settings"+_curId,content);
		}

		public void restoreSettings(int id)
		{
			string settingsData = getData("settings"+id+".txt");

			// Empty when the file is missing, the Saves folder was just created, or the file holds
			// only whitespace. In those cases the defaults below apply.
			if(settingsData.Length>0)
			{
				JsonObject jso = JsonValue.Parse (settingsData) as JsonObject;
				GameDataCeeper.you.quality = (int)jso["quality"];
				GameDataCeeper.gameSpeed = (int)jso["speed"];
				GameDataCeeper.showMagicHints = (Boolean)jso["bubble"];
			}
			else
			{
				GameDataCeeper.you.quality = 0;
				GameDataCeeper.gameSpeed = 0;
				GameDataCeeper.showMagicHints = true;
			}

			// Both branches end by applying the values to Unity quality, battle wait time and the
			// language window.
			QualitySettings.SetQualityLevel(GameDataCeeper.you.quality,true);
			Battle.shared.setWaitTime(GameDataCeeper.gameSpeed);
			LanguageWindow.shared.applyLanguage();
		}

		public void restoreLanguage()
		{
			string langData = getData("language.txt");
			// The trimmed file text is used directly as the language name.
			if(langData.Length>0)
			{
				Strings.language = langData;
			}
			else
			{
				Strings.language = "english";
			}

			StartWindow.shared.updateLanguage();
		}

		public void saveLanguage()
		{
			overwriteFile("language",Strings.language);
		}

		public void restoreMusic()
		{
			string musData = getData("music.txt");
			if(musData.Length>0)
			{
				// Parses the text written by saveMusic, and both use the current culture's number
				// format. A missing or empty file leaves the volume unchanged.
				MusicManager.volume = float.Parse(musData);
			}
		} 

		public void saveMusic()
		{
			overwriteFile("music",MusicManager.volume+"");
		}

		public void saveJSON(string json)
		{
			overwriteFile("json"+_curId,json);
		}

		/// <summary>
		/// Removes only the three per-slot files, leaving language and music in place.
		/// </summary>
		public void clearSaves(int saveId)
		{
			File.Delete(Application.persistentDataPath+"/Saves/json"+saveId+".txt");
			File.Delete(Application.persistentDataPath+"/Saves/user"+saveId+".txt");
			File.Delete(Application.persistentDataPath+"/Saves/settings"+saveId+".txt");
		}

		/// <summary>
		/// Creates Saves on demand. StreamWriter replaces any existing content, and the trailing
		/// newline from WriteLine is later removed by getData's Trim.
		/// </summary>
		public void overwriteFile(string filename,string content)
		{
			if(!Directory.Exists(Application.persistentDataPath+"/Saves"))
			{
				Directory.CreateDirectory(Application.persistentDataPath+"/Saves");
			}
			
			StreamWriter sw = new StreamWriter (Application.persistentDataPath+"/Saves/"+filename+".txt"); 
			sw.WriteLine(content); 
			sw.Close(); 
		}

		/// <summary>
		/// Unlike overwriteFile, callers pass the name with its ".txt" extension.
		/// </summary>
		public string getData(string filename)
		{
			string result = string.Empty;

			// If the folder had to be created, no file can exist yet, so an empty string is
			// returned.
			if(!Directory.Exists(Application.persistentDataPath+"/Saves"))
			{
				Directory.CreateDirectory(Application.persistentDataPath+"/Saves");
			}
			else
			{
				if(File.Exists(Application.persistentDataPath+"/Saves/"+filename))
				{
					string str = string.Empty;
					StreamReader reader = new StreamReader(Application.persistentDataPath+"/Saves/"+filename,Encoding.Default);

					// Joins lines with single spaces, so "a\nb" becomes " a b" and, after Trim, "a
					// b".
					do
					{
						str = reader.ReadLine();

						if(str!=null)
						{
							result = result+" "+str;
						}
					}while(str!=null);

					reader.Close();
				}
			}

			return result.Trim();

		}

		public void restoreUser(int id)
		{
			string userData = getData("user"+id+".txt");

			if(userData.Length>0)
			{
				JsonObject jso = JsonValue.Parse(userData) as JsonObject;

				GameDataCeeper.you.mifril = (int)jso["mifril"];
				GameDataCeeper.you.kills = (int)jso["kills"];
				GameDataCeeper.currentLevel = (int)jso["level"];

				// A missing maxLevel key defaults to 0.
				if(jso.ContainsKey("maxLevel"))
				{
					GameDataCeeper.you.maxLevel = (int)jso["maxLevel"];
				}
				else
				{
					GameDataCeeper.you.maxLevel = 0;
				}

				GameDataCeeper.you.difficult = (int)jso["difficult"];
				GameDataCeeper.you.upMask = (int)jso["ups"];
				GameDataCeeper.you.buyMask = (int)jso["buys"];

				GameDataCeeper.raiting_troops[0] = (int)jso["troops"][0];
				GameDataCeeper.raiting_troops[1] = (int)jso["troops"][1];
				GameDataCeeper.raiting_troops[2] = (int)jso["troops"][2];
				GameDataCeeper.raiting_troops[3] = (int)jso["troops"][3];
				// The file stores whole seconds, so this converts back to the saved time unit.
				GameDataCeeper.time = (int)jso["time"]*1000;
				GameDataCeeper.you.quality = (int)jso["quality"];

				GameDataCeeper.you.mifrilTotal = (int)jso["mifril_total"];
			}
		}

		/// <summary>
		/// Restores currency, upgrade and buy masks, tutor and quality, then refreshes the donate
		/// and party windows. A slot with no user file gets starter values instead.
		/// </summary>
		public void restoreResurses(int id)
		{
			string userData = getData("user"+id+".txt");

			if(userData.Length>0)
			{
				JsonObject jso = JsonValue.Parse(userData) as JsonObject;

				GameDataCeeper.you.mifril = (int)jso["mifril"];
				GameDataCeeper.you.mifrilTotal = (int)jso["mifril_total"];
				DonateWindow.shared.updateMifril();
				GameDataCeeper.you.upMask = (int)jso["ups"];
				GameDataCeeper.you.buyMask = (int)jso["buys"];

				string json_data = getData("json"+id+".txt");
				if(json_data.Length>0)
				{
					JsonObject jsoJ = JsonValue.Parse(json_data) as JsonObject;

					// tutor comes from the nested "user" object of the slot's json file, and is -2
					// when that file is empty.
					GameDataCeeper.you.tutor = (int)jsoJ["user"]["tutor"];
				}
				else
				{
					GameDataCeeper.you.tutor = -2;
				}

				GameDataCeeper.you.quality = (int)jso["quality"];
				GameDataCeeper.you.donate = 0;

				// buyMask is floored at 111, the same value used when no save exists.
				if(GameDataCeeper.you.buyMask<111)
				{
					GameDataCeeper.you.buyMask = 111;
				}

				PartyWindow.shared.updateState();
			}
			else
			{
				GameDataCeeper.you.mifril = 0;
				GameDataCeeper.you.mifrilTotal = 0;
				DonateWindow.shared.updateMifril();
				GameDataCeeper.you.upMask = 0;
				GameDataCeeper.you.buyMask = 111;
				GameDataCeeper.you.tutor = -2;
				GameDataCeeper.you.quality = 0;
				GameDataCeeper.you.donate = 0;

				PartyWindow.shared.updateState();
			}
		}

		/// <summary>
		/// Hands the slot's raw json text to Mainn.net.saveJSON, or a placeholder object when it is
		/// empty.
		/// </summary>
		public void restoreJSON(int id)
		{
			string json_data = getData("json"+id+".txt");
			if(json_data.Length>0)
			{
				Mainn.net.saveJSON(json_data);
			}
			else
			{
				Mainn.net.saveJSON("{'empty':'empty'}");
			}
		}

		public void onInit(int id)
		{
			string userData = getData("user"+id+".txt");

			if(userData.Length>0)
			{
				JsonObject jso = JsonValue.Parse(userData) as JsonObject;

				GameDataCeeper.raiting_troops = new int[4];
				GameDataCeeper.raiting_troops[0] = (int)jso["troops"][0];
				GameDataCeeper.raiting_troops[1] = (int)jso["troops"][1];
				GameDataCeeper.raiting_troops[2] = (int)jso["troops"][2];
				GameDataCeeper.raiting_troops[3] = (int)jso["troops"][3];
				GameDataCeeper.you.kills = (int)jso["kills"];
				GameDataCeeper.you.level = (int)jso["level"];

				if(jso.ContainsKey("last_bonus"))
				{
					GameDataCeeper.lastBonusDay = (int)jso["last_bonus"];
				}
				else
				{
					GameDataCeeper.lastBonusDay = 0;
				}
			}

			string json_data = getData("json"+id+".txt");
			if(json_data.Length>0)
			{
				JsonObject jsoJ = JsonValue.Parse(json_data) as JsonObject;
			}

			// These fields, including kills and level read above, are zeroed here whatever the
			// file contains, before being passed to initPlayer.
			GameDataCeeper.you.id  = 0;
			GameDataCeeper.you.level = 0;
			GameDataCeeper.you.wallpost_time = 0;
			GameDataCeeper.you.vk_id = 0;
			GameDataCeeper.you.str_id = ""+0;
			GameDataCeeper.you.kills = 0;
			GameDataCeeper.you.kills1 = 0;
			GameDataCeeper.you.kills2 = 0;
			GameDataCeeper.you.level1 = 0;
			GameDataCeeper.you.level2 = 0;

			// Level is weighted by 10000, so level 3 with 25 kills gives 30025. With the fields
			// zeroed above, this yields 0.
			GameDataCeeper.raiting_kills = GameDataCeeper.you.kills+GameDataCeeper.you.kills1+GameDataCeeper.you.kills2;
			GameDataCeeper.raiting_level = GameDataCeeper.you.level+GameDataCeeper.you.level1+GameDataCeeper.you.level2;
			GameDataCeeper.raiting = GameDataCeeper.raiting_level*10000 + GameDataCeeper.raiting_kills;
			GameDataCeeper.you.donate = 0;
			GameDataCeeper.donateCount = 0;

			GameDataCeeper.raiting_time = 0;
			GameDataCeeper.raiting_troops = new int[4];
			GameDataCeeper.raiting_troops[0] = 0;
			GameDataCeeper.raiting_troops[1] =  0;
			GameDataCeeper.raiting_troops[2] =  0;
			GameDataCeeper.raiting_troops[3] =  0;

			GameDataCeeper.curDay = 0;
			// A slot without a user file gets lastBonusDay 1. Otherwise it keeps the file's
			// last_bonus, or 0 if that key is absent.
			if(userData.Length==0)
			{
				GameDataCeeper.lastBonusDay = 1;
			}

			Mainn.net.initPlayer(GameDataCeeper.you);
		}

		/// <summary>
		/// Order matters. restoreUser runs after restoreResurses and overwrites mifril,
		/// mifrilTotal, the masks (including the 111 floor) and quality with the raw file values,
		/// and refills raiting_troops after onInit zeroed it. restoreSettings runs last and
		/// overrides quality again.
		/// </summary>
		public void start(int id)
		{
			// Set first, so every later save in the session targets this slot.
			_curId = id;
			Server.shared.onInit(id);
			Server.shared.restoreResurses(id);
			Server.shared.restoreJSON(id);
			Server.shared.restoreUser(id);
			Server.shared.restoreSettings(id);
		}
	}

}

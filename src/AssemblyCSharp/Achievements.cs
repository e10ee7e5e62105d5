/*
 * Keeps achievement state in two forms: Achievement objects that pair an enum id with a name, a
 * description and an achieved flag, and a static Achievements class with one bool per enum member.
 * Achievements.setAchievement turns an integer id into the matching flag, and clearAchievements
 * resets every flag. toJSON and fromJSON write and read all fifteen flags under string keys that
 * must match on both sides for a flag to survive a save and reload.
 */
using System.Json;

namespace AssemblyCSharp
{
	public class Achievement {
		/// <summary>
		/// The explicit values matter. setAchievement compares the int it receives against these
		/// members cast to int, so renumbering a member changes which flag a given integer sets.
		/// </summary>
		public enum Types {
			ACH_WIN_NORMAL                  = 0, 
			ACH_WIN_NIGHTMARE				= 1,
			ACH_WIN_HELL					= 2,
			ACH_WIN_WITH_NOOBS              = 3,  
			ACH_OPEN_ALL_ITEMS				= 4, 
			ACH_OPEN_ALL_SKILLS             = 5, 
			ACH_OPEN_ALL_HEROES				= 6,
			ACH_ONE_KILL_THREE              = 7, 
			ACH_ONE_KILL_FIVE				= 8, 
			ACH_GET_777_MIFRIL              = 9, 
			ACH_KILL_100					= 10,
			ACH_KILL_200                    = 11, 
			ACH_KILL_300					= 12,
			ACH_KILL_HOG					= 13,
			ACH_DAMAGE250_FOR_TURN			= 14
		}

		public Types achievementID;
		public string name;
		public string description;
		/// <summary>
		/// Starts false in the constructor, and nothing in this file sets it to true.
		/// </summary>
		public  bool achieved;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Achievement"/> class.
		/// </summary>
		/// <param name="achievementID">Your Achievement ID from the Steamworks Site</param>
		public Achievement(Types achievementID, string name, string descr = "")
		{
			// descr defaults to the empty string, so description is only null if null is passed in
			// explicitly.
			this.achievementID = achievementID;
			this.name = name;
			this.description = descr;
			this.achieved = false;
		}
	}
	/// <summary>
	/// Each flag starts false. Because they are public static fields, any code can read or set them
	/// directly as well as through the methods below.
	/// </summary>
	public static class Achievements {
		public static bool winNormal = false;
		public static bool winNightmare = false;
		public static bool winHell = false;
		public static bool openAllItems = false;
		public static bool openAllSkills = false;
		public static bool winWithNoobs = false;
		public static bool oneKillThree = false;
		public static bool oneKillFive = false;
		public static bool get777Mifril = false;
		public static bool openAllHeroes = false;
		public static bool kill100 = false;
		public static bool kill200 = false;
		public static bool kill300 = false;
		public static bool killHog = false;
		public static bool damage250forTurn = false;

		/// <summary>
		/// Sets the one flag whose enum value equals aId. For example, aId 9 sets get777Mifril. An
		/// id outside 0 to 14 matches no case and changes nothing. Flags are only ever set to true
		/// here, so repeating a call has no further effect.
		/// </summary>
		public static void setAchievement(int aId){
			string str = string.Empty;
			switch (aId) {
			case (int) Achievement.Types.ACH_WIN_NORMAL:
				winNormal = true;
				str = "winNormal";
				break;
			case (int) Achievement.Types.ACH_WIN_NIGHTMARE:
				winNightmare = true;
				str = "winNightmare";
				break;
			case (int) Achievement.Types.ACH_WIN_HELL:
				winHell = true;
				str = "winHell";
				break;
			case (int) Achievement.Types.ACH_WIN_WITH_NOOBS:
				winWithNoobs = true;
				str = "winWithNoobs";
				break;
			case (int) Achievement.Types.ACH_OPEN_ALL_ITEMS:
				openAllItems = true;
				str = "openAllItems";
				break;
			case (int) Achievement.Types.ACH_OPEN_ALL_SKILLS:
				openAllSkills = true;
				str = "openAllSkills";
				break;
			case (int) Achievement.Types.ACH_OPEN_ALL_HEROES:
				openAllHeroes = true;
				str = "openAllHeroes";
				break;
			case (int) Achievement.Types.ACH_ONE_KILL_THREE:
				oneKillThree = true;
				str = "oneKillThree";
				break;
			case (int) Achievement.Types.ACH_ONE_KILL_FIVE:
				oneKillFive = true;
				str = "oneKillFive";
				break;
			case (int) Achievement.Types.ACH_GET_777_MIFRIL:
				get777Mifril = true;
				str = "get777Mifril";
				break;
			case (int) Achievement.Types.ACH_KILL_100: 
				kill100 = true;
				str = "kill100";
				break;
			case (int) Achievement.Types.ACH_KILL_200:
				kill200 = true;
				str = "kill200";
				break;
			case (int) Achievement.Types.ACH_KILL_300:
				kill300 = true;
				str = "kill300";
				break;
			case (int) Achievement.Types.ACH_KILL_HOG:
				killHog = true;
				str = "killHog";
				break;
			case (int) Achievement.Types.ACH_DAMAGE250_FOR_TURN:
				damage250forTurn = true;
				str = "damage250forTurn";
				break;
			}
		}

		/// <summary>
		/// Resets all fifteen static flags to false. Achievement instances and their achieved
		/// fields are not touched.
		/// </summary>
		public static void clearAchievements(){
			winNormal = false;
			winNightmare = false;
			winHell = false;
			openAllItems = false;
			openAllSkills = false;
			winWithNoobs = false;
			oneKillThree = false;
			oneKillFive = false;
			get777Mifril = false;
			openAllHeroes = false;
			kill100 = false;
			kill200 = false;
			kill300 = false;
			killHog = false;
			damage250forTurn = false;
		}

		/// <summary>
		/// Builds a new object with one bool entry per flag. These key strings are the ones
		/// fromJSON looks up, so renaming a key on only one side loses that flag on reload.
		/// </summary>
		public static JsonObject toJSON(){
			JsonObject json = new JsonObject();
			json.Add("winNormal", winNormal);
			json.Add("winNightmare", winNightmare);
			json.Add("winHell", winHell);
			json.Add("openAllItems", openAllItems);
			json.Add("openAllSkills", openAllSkills);
			json.Add("winWithNoobs", winWithNoobs);
			json.Add("oneKillThree", oneKillThree);
			json.Add("oneKillFive", oneKillFive);
			json.Add("get777Mifril", get777Mifril);
			json.Add("openAllHeroes", openAllHeroes);
			json.Add("kill100", kill100);
			json.Add("kill200", kill200);
			json.Add("kill300", kill300);
			json.Add("killHog", killHog);
			json.Add("damage250forTurn", damage250forTurn);
			return json;
		}

		/// <summary>
		/// Overwrites every flag. A key present in json supplies the value, and a missing key
		/// resets that flag to false. So a save with fewer keys clears the missing achievements
		/// instead of keeping their current values. json must not be null, since ContainsKey is
		/// called on it directly.
		/// </summary>
		public static void fromJSON(JsonObject json){
			if(json.ContainsKey("winNormal")){
				winNormal = (bool) json["winNormal"];
			} else {
				winNormal = false;
			}
			if (json.ContainsKey("winNightmare"))
			{
				winNightmare = (bool) json["winNightmare"];
			} else {
				winNightmare = false;
			}
			if (json.ContainsKey("winHell"))
			{
				winHell = (bool) json["winHell"];
			} else {
				winHell = false;
			}
			if (json.ContainsKey("openAllItems")){
				openAllItems = (bool) json["openAllItems"];
			} else {
				openAllItems = false;
			}
			if (json.ContainsKey("openAllSkills"))
			{
				openAllSkills = (bool) json["openAllSkills"];
			} else {
				openAllSkills = false;
			}
			if (json.ContainsKey("winWithNoobs"))
			{
				winWithNoobs = (bool) json["winWithNoobs"];
			} else {
				winWithNoobs = false;
			}
			if (json.ContainsKey("oneKillThree"))
			{
				oneKillThree = (bool) json["oneKillThree"];
			} else {
				oneKillThree = false;
			}
			if (json.ContainsKey("oneKillFive"))
			{
				oneKillFive = (bool) json["oneKillFive"];
			} else {
				oneKillFive = false;
			}
			if (json.ContainsKey("get777Mifril"))
			{
				get777Mifril = (bool) json["get777Mifril"];
			} else {
				get777Mifril = false;
			}
			if (json.ContainsKey("openAllHeroes"))
			{
				openAllHeroes = (bool) json["openAllHeroes"];
			} else {
				openAllHeroes = false;
			}
			if (json.ContainsKey("kill100"))
			{
				kill100 = (bool) json["kill100"];
			} else {
				kill100 = false;
			}
			if (json.ContainsKey("kill200"))
			{
				kill200 = (bool) json["kill200"];
			} else {
				kill200 = false;
			}
			if (json.ContainsKey("kill300"))
			{
				kill300 = (bool) json["kill300"];
			} else {
				kill300 = false;
			}
			if (json.ContainsKey("killHog"))
			{
				killHog = (bool) json["killHog"];
			} else {
				killHog = false;
			}
			if (json.ContainsKey("damage250forTurn"))
			{
				damage250forTurn = (bool) json["damage250forTurn"];
			} else {
				damage250forTurn = false;
			}
		}
	}
}

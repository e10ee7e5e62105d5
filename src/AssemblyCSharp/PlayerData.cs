/*
 * Holds the player's counters, bag and inventory; toJSON and fromJSON move a subset of the
 * counters plus three static GameDataCeeper values to and from a JsonObject under the same keys,
 * and getSkillLevel reads skills through SkillShop.shared.
 */
using System.Json;

namespace AssemblyCSharp
{
	// The player's profile (GameDataCeeper.you). toJSON is the "user" part of the json save; the
	// rest of the profile is in the user save file (Server.saveUser). skills: bit per known skill.
	public class PlayerData
	{
		public int id;
		public string name = string.Empty;
		public string str_id = string.Empty;
		public long vk_id;
		public int level, level1, level2;
		public int maxLevel;
		public int kills, kills1, kills2;
		public int sessionKills;
		public int mifril;
		public int mifrilTotal;
		public int stars;
		public int starsTotal;
		public int starsCanBuy;
		public int skills;
		public int difficult;
		public int donate;
		public int quality;
		public int tutor;
		public int updated;
		public int buyMask;
		public int upMask;
		public int ratingTotal;
		public int wallpost_time;
		/// <summary>
		/// SkillShop.knowSkill later sets bag.slots to 2 plus the level of a learned bag skill.
		/// </summary>
		public Bag bag = new Bag(2);
		public Inventory inventory = new Inventory();

		public int getSkillLevel(Skill.Types type){
			// Gives the highest level among known skills of this type, or 0 if none is known; e.g.
			// known gold levels 1 and 2 give 2. Null slots are skipped.
			int res = 0;
			foreach(Skill skill in SkillShop.shared.skills){
				if(skill != null && skill.type == type && skill.known && skill.level > res)
					res = skill.level;
			}
			return res;
		}

		public void update(){
		}

		public JsonObject toJSON(){
			JsonObject json = new JsonObject();
			json.Add("tutor", tutor);
			// session, openDifficult and completedDifficult are static GameDataCeeper fields saved
			// with the profile; fromJSON writes them back there.
			json.Add("session", GameDataCeeper.session);
			json.Add("difficult", difficult);
			json.Add("maxLevel", maxLevel);
			json.Add("stars", stars);
			json.Add("starsTotal", starsTotal);
			json.Add("starsCanBuy", starsCanBuy);
			json.Add("skills", skills);
			json.Add("updated", updated);
			json.Add("ratingTotal", ratingTotal);
			json.Add("openDifficult", GameDataCeeper.openDifficult);
			json.Add("completedDifficult", GameDataCeeper.completedDifficult);
			return json;
		}

		public void fromJSON(JsonObject json){
			tutor = (int)json["tutor"];
			GameDataCeeper.session = (int)json["session"];
			difficult = (int)json["difficult"];
			maxLevel = (int)json["maxLevel"];
			stars = (int)json["stars"];
			starsTotal = (int)json["starsTotal"];
			starsCanBuy = (int)json["starsCanBuy"];
			skills = (int)json["skills"];
			updated = (int)json["updated"];
			ratingTotal = (int)json["ratingTotal"];
			GameDataCeeper.openDifficult = (int)json["openDifficult"];
			GameDataCeeper.completedDifficult = (int)json["completedDifficult"];
		}
	}
}

/*
 * Holds one level of one skill: icon joins the type name and level, e.g. "skill_gold2", and known
 * tests one bit of GameDataCeeper.you.skills, e.g. bit 8 for shield level 3.
 */
namespace AssemblyCSharp
{
	// One level of one skill; known is bit type*3+level-1 of GameDataCeeper.you.skills.
	public class Skill
	{
		public enum Types { cure, gold, shield, upgrades, bag }

		public Types type;
		public string name;
		public string description;
		public int level;
		public string icon;
		public bool enabled;

		public Skill (Types type, string name, string description, int level)
		{
			this.type = type;
			this.name = name;
			this.description = description;
			this.level = level;
			icon = "skill_" + type + level;
		}

		public bool known{
			get{
				return (GameDataCeeper.you.skills >> ((int)type * 3 + level - 1) & 1) == 1;
			}
		}
	}
}

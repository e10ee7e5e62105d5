namespace AssemblyCSharp
{
	// The 15 skills (index type*3+level-1); learning a level costs that many stars.
	public class SkillShop
	{
		private static SkillShop _instance;

		public Skill[] skills;
		public int spentStars;

		private SkillShop ()
		{
			skills = new Skill[15];
		}

		public static SkillShop shared {
			get {
				if (_instance == null) {
					_instance = new SkillShop();
				}
				return _instance;
			}
		}

		public void knowSkill(int index){
			Skill skill = skills[index];
			if(!skill.enabled || skill.known) return;
			GameDataCeeper.you.stars -= skill.level;
			GameDataCeeper.you.skills |= 1 << index;
			if(skill.type == Skill.Types.bag)
				GameDataCeeper.you.bag.slots = 2 + skill.level;
			refreshSkills();
		}

		/// <summary>
		/// A level is enabled when known, or when the level below is known (or it is the first) and
		/// the stars cover its cost. spentStars is the cost of all known levels.
		/// </summary>
		public void refreshSkills(){
			spentStars = 0;
			for(int i=0; i < skills.Length; i++){
				Skill skill = skills[i];
				if(skill == null) continue;
				if(skill.known){
					spentStars += skill.level;
					skill.enabled = true;
				}else{
					skill.enabled = (skill.level == 1 || skills[i-1].known) && GameDataCeeper.you.stars >= skill.level;
				}
			}
		}

		public void resetSkills(){
			GameDataCeeper.you.stars += spentStars;
			GameDataCeeper.you.skills = 0;
			refreshSkills();
		}

		public void onFirstOpen(){
			refreshSkills();
		}
	}
}

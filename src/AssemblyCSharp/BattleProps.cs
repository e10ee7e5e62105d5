/*
 * clone copies a battle's fields and gives the copy its own levels list and requirements array, so
 * changing either in the copy leaves the original's alone; the BattleLevel and PropResource
 * objects inside stay shared.
 */
using System.Collections.Generic;

namespace AssemblyCSharp
{
	// One battle (map) from the battles2 config.
	public class BattleProps
	{
		public int id;
		public string name;
		public int type;
		public List<BattleLevel> levels = new List<BattleLevel>();
		public float x;
		public float y;
		public string map_pic;
		public int night;
		public string description;
		public PropResource[] requirements = new PropResource[5];

		public BattleProps clone(){
			BattleProps res = (BattleProps)MemberwiseClone();
			res.levels = new List<BattleLevel>(levels);
			res.requirements = (PropResource[])requirements.Clone();
			return res;
		}
	}
}

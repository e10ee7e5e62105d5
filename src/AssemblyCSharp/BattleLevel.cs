using System.Collections.Generic;

namespace AssemblyCSharp
{
	// One level of a battle: its map prefab and rewards.
	public class BattleLevel
	{
		public List<PropResource> rewards = new List<PropResource>();
		public string level;
		public string map;
		public int needgold;
	}
}

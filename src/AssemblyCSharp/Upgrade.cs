namespace AssemblyCSharp
{
	// One offer of the upgrade shop: health (0), hero damage (1) or ability damage (2) of a troop,
	// with the size and gold cost from the troop's config (hsize/hcost, asize/acost, msize/mcost).
	public class Upgrade
	{
		public int upgradeType;
		public Troop troop;
		public int size;
		public int cost;

		public Upgrade (int upgradeType, Troop troop)
		{
			this.upgradeType = upgradeType;
			this.troop = troop;
			switch(upgradeType){
				case Troop.UP_HEALTH:
					size = troop.hsize;
					cost = troop.hcost;
					break;
				case Troop.UP_ATTACK:
					size = troop.asize;
					cost = troop.acost;
					break;
				case Troop.UP_MAGIC:
					size = troop.msize;
					cost = troop.mcost;
					break;
			}
		}

		public void applyToUnit(){
			troop.upgrade(upgradeType, size);
		}
	}
}

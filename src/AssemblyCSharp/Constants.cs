namespace AssemblyCSharp
{
	// Unit.a_type: every unit in reach, the first one, the first one and the one behind it.
	public static class AttackType
	{
		public const int SINGLE = 0;
		public const int FIRST = 1;
		public const int SMASH = 2;
	}

	// Ability ids of Unit.addAbility that the hero potion gives and Troop.setPreItem takes back.
	public static class Ability
	{
		public const int TRIPLET = 1;
		public const int FLYTRIPLET = 2;
	}

	// Tutorial bubble types shown again when a troop is selected (Tutorial.BUBBLE_STATS, BUBBLE_MAGIC).
	public static class BalloonType
	{
		public const int CONT_AFTERATTACK = 1;
		public const int START_WAITING = 2;
	}

	public static class TextBubble
	{
		// Tutorial bubble types that stay up when the stat bar hides (BUBBLE_DEADS .. BUBBLE_QUEST).
		public static class Buble
		{
			public const int snape = 3;
			public const int mind = 4;
			public const int blesssed = 5;
			public const int cursed = 6;
		}
	}
}

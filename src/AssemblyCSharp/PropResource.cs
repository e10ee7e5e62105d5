namespace AssemblyCSharp
{
	// An amount of one resource (a battle reward or requirement).
	public class PropResource
	{
		public const int GOLD = 0;
		public const int WOOD = 1;
		public const int IRON = 2;
		public const int MIFRIL = 3;
		public const int EXP = 4;

		public int type;
		public int value;

		public PropResource (int type, int value)
		{
			this.type = type;
			this.value = value;
		}
	}
}

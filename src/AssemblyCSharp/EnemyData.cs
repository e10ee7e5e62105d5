/*
 * Holds one enemy entry: its type, a turn number and an added flag.
 */
namespace AssemblyCSharp
{
	public class EnemyData
	{
		public int type;
		public int turn;
		public bool added;

		public EnemyData ()
		{
		}

		public EnemyData (int type, int turn, bool added)
		{
			this.turn = turn;
			this.type = type;
			this.added = added;
		}
	}
}

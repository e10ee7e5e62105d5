namespace AssemblyCSharp
{
	// A level entry of Config.levels, looked up by id.
	public class LevelProps
	{
		public int id;

		public LevelProps clone(){
			return (LevelProps)MemberwiseClone();
		}
	}
}

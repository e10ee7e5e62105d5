namespace AssemblyCSharp
{
	// A magic entry of Config.magics, looked up by id.
	public class MagicProps
	{
		public int id;

		public MagicProps clone(){
			return (MagicProps)MemberwiseClone();
		}
	}
}

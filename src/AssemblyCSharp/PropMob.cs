namespace AssemblyCSharp
{
	// Element type of Config.mobs.
	public class PropMob
	{
	}
}

namespace AssemblyCSharp
{
	// Element type of Config.inv_items.
	public class ItemProps
	{
	}
}

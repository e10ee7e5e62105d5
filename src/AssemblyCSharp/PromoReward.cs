/*
 * Holds one promo reward, a type string, a value and a count, which PromoManager.getReward reads.
 */
using System.Json;
namespace AssemblyCSharp
{
	public class PromoReward
	{
		public string type;
		public int value;
		public int count;
		public PromoReward(string type,int value, int count)
		{
			this.type = type;
			this.value = value;
			this.count = count;
		}
	}
}

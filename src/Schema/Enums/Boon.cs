namespace Schema.Enums
{
	public class Boon
	{
		/// <summary>
		/// Boost is 0, FirstCostPurchase 1 and Region2X 2, so new members go at the end.
		/// </summary>
		public enum Type
		{
			Boost,
			FirstCostPurchase,
			Region2X,
		}
	}
}

namespace Schema.Enums
{
	public class Ads
	{
		/// <summary>
		/// MagicBeerStep is 0 and Boon is 4. Declaration order fixes these values.
		/// </summary>
		public enum Type
		{
			MagicBeerStep,
			BoonStep,
			InstantStep,
			FreeCashCoin,
			Boon,
		}
	}
}

namespace Schema.Enums
{
	public class RewardDaily
	{
		/// <summary>
		/// Daily is 0, so an unset RewardDaily.Type reads as Daily.
		/// </summary>
		public enum Type
		{
			Daily,
			Cash,
		}
	}
}

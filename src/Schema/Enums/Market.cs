namespace Schema.Enums
{
	public class Market
	{
		/// <summary>
		/// Its single member, GooglePlay, has the value 0.
		/// </summary>
		public enum Type
		{
			GooglePlay
		}
	}
}

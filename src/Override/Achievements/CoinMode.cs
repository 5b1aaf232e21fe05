namespace Override.Achievements
{
	public class CoinMode : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static CoinMode Instance;

		public CoinMode()
		{
			Instance = this;
		}
	}
}

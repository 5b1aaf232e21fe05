namespace Override.Achievements
{
	public class CashMining : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static CashMining Instance;

		public CashMining()
		{
			Instance = this;
		}
	}
}

namespace Override.Achievements
{
	public class GoldMining : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static GoldMining Instance;

		public GoldMining()
		{
			Instance = this;
		}
	}
}

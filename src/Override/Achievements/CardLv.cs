namespace Override.Achievements
{
	public class CardLv : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static CardLv Instance;

		public CardLv()
		{
			Instance = this;
		}
	}
}

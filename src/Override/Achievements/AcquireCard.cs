namespace Override.Achievements
{
	public class AcquireCard : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static AcquireCard Instance;

		public AcquireCard()
		{
			Instance = this;
		}
	}
}

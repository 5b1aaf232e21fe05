namespace Override.Achievements
{
	public class DrunkenPirate : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static DrunkenPirate Instance;

		public DrunkenPirate()
		{
			Instance = this;
		}
	}
}

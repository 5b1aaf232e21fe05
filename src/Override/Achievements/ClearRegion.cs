namespace Override.Achievements
{
	public class ClearRegion : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static ClearRegion Instance;

		public ClearRegion()
		{
			Instance = this;
		}
	}
}

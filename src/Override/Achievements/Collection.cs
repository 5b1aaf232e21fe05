namespace Override.Achievements
{
	public class Collection : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static Collection Instance;

		public Collection()
		{
			Instance = this;
		}
	}
}

namespace Override.Achievements
{
	public class Training : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static Training Instance;

		public Training()
		{
			Instance = this;
		}
	}
}

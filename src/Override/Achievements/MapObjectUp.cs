namespace Override.Achievements
{
	public class MapObjectUp : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static MapObjectUp Instance;

		public MapObjectUp()
		{
			Instance = this;
		}
	}
}

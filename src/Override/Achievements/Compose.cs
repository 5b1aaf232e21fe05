namespace Override.Achievements
{
	public class Compose : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static Compose Instance;

		public Compose()
		{
			Instance = this;
		}
	}
}

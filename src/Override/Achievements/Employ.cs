namespace Override.Achievements
{
	public class Employ : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static Employ Instance;

		public Employ()
		{
			Instance = this;
		}
	}
}

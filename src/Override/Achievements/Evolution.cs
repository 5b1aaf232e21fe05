namespace Override.Achievements
{
	public class Evolution : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static Evolution Instance;

		public Evolution()
		{
			Instance = this;
		}
	}
}

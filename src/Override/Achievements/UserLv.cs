namespace Override.Achievements
{
	public class UserLv : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static UserLv Instance;

		public UserLv()
		{
			Instance = this;
		}
	}
}

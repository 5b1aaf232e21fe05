namespace Override.Achievements
{
	public class EmployPremium : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static EmployPremium Instance;

		public EmployPremium()
		{
			Instance = this;
		}
	}
}

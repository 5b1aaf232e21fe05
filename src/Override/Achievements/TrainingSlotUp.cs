namespace Override.Achievements
{
	public class TrainingSlotUp : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static TrainingSlotUp Instance;

		public TrainingSlotUp()
		{
			Instance = this;
		}
	}
}

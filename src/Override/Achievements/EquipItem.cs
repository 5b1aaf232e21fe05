namespace Override.Achievements
{
	public class EquipItem : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static EquipItem Instance;

		public EquipItem()
		{
			Instance = this;
		}
	}
}

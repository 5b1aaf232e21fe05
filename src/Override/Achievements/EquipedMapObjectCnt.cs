namespace Override.Achievements
{
	public class EquipedMapObjectCnt : Achievement
	{
		/// <summary>
		/// Set by the constructor, so the most recently built instance wins.
		/// </summary>
		public static EquipedMapObjectCnt Instance;

		public EquipedMapObjectCnt()
		{
			Instance = this;
		}
	}
}

namespace Override.Achievements
{
	/// <summary>
	/// Record 0 is the number of stars won over all regions; each step of the chain asks for
	/// Value0 of them.
	/// </summary>
	public class TotalStars : Achievement
	{
		public static TotalStars Instance;

		public TotalStars()
		{
			Instance = this;
		}

		public int GetSmartScore()
		{
			return GetRecord(0);
		}

		public int GetSmartMaxScore()
		{
			return Metadata == null ? GetRecord(0) : Metadata.Value0;
		}
	}
}

namespace Schema.Enums
{
	public class Ranking
	{
		/// <summary>
		/// Colosseum is 0 and Plunder is 1, as carried in RankInfo.Type.
		/// </summary>
		public enum Type
		{
			Colosseum,
			Plunder,
		}
	}
}

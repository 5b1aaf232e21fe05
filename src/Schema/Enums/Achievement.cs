namespace Schema.Enums
{
	public class Achievement
	{
		/// <summary>
		/// Values follow declaration order from 0 to 15, so inserting a member renumbers every
		/// later one.
		/// </summary>
		public enum Type
		{
			AcquireCard,
			CardLv,
			CashMining,
			ClearRegion,
			CoinMode,
			Collection,
			Compose,
			DrunkenPirate,
			Employ,
			EmployPremium,
			EquipItem,
			EquipedMapObjectCnt,
			Evolution,
			GoldMining,
			TotalStars,
			UserLv,
		}
	}
}

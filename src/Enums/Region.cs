namespace Enums.Region
{
	public enum EnemyType
	{
		Normal,
		Special,
		Boss,
		Extension,
	}

	public enum FigureType
	{
		/// <summary>
		/// Normal is 0, the value of an unset field.
		/// </summary>
		Normal,
		Boss,
		Civilian,
		Merchant,
		Golden,
		MagicBeer,
		Island,
		Coin,
		Weapon,
		Armor,
		Pvp,
	}
}

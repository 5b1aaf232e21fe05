namespace Schema.Enums
{
	public class CharType
	{
		/// <summary>
		/// None is 0, so an unset field reads as None. Accessory is 4.
		/// </summary>
		public enum Type
		{
			None,
			PIRATE,
			Weapon,
			Armor,
			Accessory,
		}
	}
}

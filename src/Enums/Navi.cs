namespace Enums.Navi
{
	public enum MoveType
	{
		/// <summary>
		/// UNKNOWN is 0, the value of an unset field.
		/// </summary>
		UNKNOWN,
		SIDE,
		CROSS,
	}
}

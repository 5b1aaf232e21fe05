namespace Enums.Effect
{
	/// <summary>
	/// Values of a status effect's VariationType column.
	/// </summary>
	public enum EffectClassLimit
	{
		None,
		Silent,
	}
}

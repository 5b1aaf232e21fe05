namespace Schema.Enums
{
	public class Toggle
	{
		/// <summary>
		/// ON is an alias of On (1). Off is 0 and is the default.
		/// </summary>
		public enum Type
		{
			Off,
			On,
			ON = On,
		}
	}
}

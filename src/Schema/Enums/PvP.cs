namespace Schema.Enums
{
	public class PvP
	{
		/// <summary>
		/// Pvc is the only member, and its value 0 is also the default.
		/// </summary>
		public enum Type
		{
			Pvc
		}
	}
}

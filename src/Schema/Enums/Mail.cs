namespace Schema.Enums
{
	public class Mail
	{
		/// <summary>
		/// General is 0, so an unset mail type reads as General.
		/// </summary>
		public enum Type
		{
			General,
			PVP,
		}
	}
}

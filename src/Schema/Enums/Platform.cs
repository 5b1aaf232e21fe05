namespace Schema.Enums
{
	public class Platform
	{
		/// <summary>
		/// DEVICE repeats Device (1), so Facebook is 2, Google 3 and Instagram 4.
		/// </summary>
		public enum Type
		{
			None,
			Device,
			DEVICE = Device,
			Facebook,
			FACEBOOK = Facebook,
			Google,
			GPG = Google,
			Instagram,
		}
	}
}

namespace Schema.Enums
{
	public class Worldmap
	{
		public class SubstationFail
		{
			public enum Type
			{
				None
			}
		}
	}
}

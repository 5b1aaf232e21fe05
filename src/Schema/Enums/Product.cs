namespace Schema.Enums
{
	public class Product
	{
		/// <summary>
		/// Has no members, so any value it holds comes only from a cast from int.
		/// </summary>
		public enum Type
		{
		}
	}
}

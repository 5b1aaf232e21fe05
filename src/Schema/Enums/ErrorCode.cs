namespace Schema.Enums
{
	public class ErrorCode
	{
		/// <summary>
		/// OK and Success are aliases of None (0), and Failure starts at 1.
		/// </summary>
		public enum Type
		{
			None = 0,
			OK = None,
			Success = None,
			Failure,
			Database,
			Invalid_MetaData,
			Short_Cost,
			Masking_Failed,
			User_Name_Overlapped,
		}
	}
}

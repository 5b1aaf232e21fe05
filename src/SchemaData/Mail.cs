/*
 * Mail entry holding a sender, a message, an item and PvP result details such as a replay uid.
 */
namespace SchemaData
{
	public class Mail
	{
		public int Uid = 0;
		public string Sender;
		public string Message;
		public int Item = 0;
		
		public PVPResultType PVPResult;
		public int ReplayUid = 0;
		public int PVPTargerUid = 0;
		public int PVPTargerLevel = 0;
	}

	public enum PVPResultType
	{
	}
}

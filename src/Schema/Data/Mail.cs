using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Mail
	{
		[ProtoMember(1)] public int UID;
		[ProtoMember(2)] public Schema.Enums.Mail.Type Type;
		[ProtoMember(3)] public string Message;
		[ProtoMember(4)] public int Attach;
		[ProtoMember(5)] public int Count;
		/// <summary>
		/// Expire is a bool flag. Timestamp is the only long time-like field here.
		/// </summary>
		[ProtoMember(6)] public bool Expire;
		[ProtoMember(7)] public long Timestamp;
		[ProtoMember(8)] public int Replay;
	}
}

using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Currency
	{
		[ProtoMember(1)] public int Gold;
		[ProtoMember(2)] public int Cash;
		[ProtoMember(3)] public int MagicBeer;
		[ProtoMember(4)] public int Honor;
		/// <summary>
		/// Each counter is followed by its long refresh value: Ticket 5 with 6, Rudder 7 with 8,
		/// BlackRudder 9 with 10.
		/// </summary>
		[ProtoMember(5)] public int Ticket;
		[ProtoMember(6)] public long RefreshTicket;
		[ProtoMember(7)] public int Rudder;
		[ProtoMember(8)] public long RefreshRudder;
		[ProtoMember(9)] public int BlackRudder;
		[ProtoMember(10)] public long RefreshBlackRudder;
	}
}

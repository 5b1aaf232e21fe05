using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Tool
{
	/// <summary>
	/// Holds the module number from which the Tool message ids are generated.
	/// </summary>
	public static class Api
	{
		public const ushort Module = 4;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	/// <summary>
	/// Success is 0, which is also what an unset Result reads as.
	/// </summary>
	[ProtoContract]
	public class CreateCharacter
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Weapon;
		[ProtoMember(4)] public int Exp;
		[ProtoMember(5)] public int UID;
	}

	/// <summary>
	/// Has no members and serializes to zero bytes.
	/// </summary>
	[ProtoContract]
	public class DeleteAccount
	{
	}

	/// <summary>
	/// Each Set message pairs a count with its long refresh value, mirroring the Refresh messages
	/// in Synchronize.
	/// </summary>
	[ProtoContract]
	public class SetBlackRudder
	{
		[ProtoMember(1)] public int BlackRudder;
		[ProtoMember(2)] public long RefreshTime;
	}

	[ProtoContract]
	public class SetCash
	{
		[ProtoMember(1)] public int Cash;
	}

	[ProtoContract]
	public class SetGold
	{
		[ProtoMember(1)] public int Gold;
	}

	[ProtoContract]
	public class SetHonor
	{
		[ProtoMember(1)] public int Honor;
	}

	[ProtoContract]
	public class SetMagicBeer
	{
		[ProtoMember(1)] public int MagicBeer;
	}

	[ProtoContract]
	public class SetRudder
	{
		[ProtoMember(1)] public int Rudder;
		[ProtoMember(2)] public long RefreshTime;
	}

	[ProtoContract]
	public class SetTicket
	{
		[ProtoMember(1)] public int Ticket;
		[ProtoMember(2)] public long RefreshTime;
	}

	[ProtoContract]
	public class SetUserLevelToMax
	{
		[ProtoMember(1)] public int UserLevel;
	}
}

using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Authentication
{
	public static class Api
	{
		/// <summary>
		/// The module number for this namespace. Each module here uses its own: 1, 9 and 10.
		/// </summary>
		public const ushort Module = 1;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	/// <summary>
	/// ProtoMember numbers are wire tags. Renumbering a member breaks the exchange with the other
	/// side. A contract with no members carries only its message id.
	/// </summary>
	[ProtoContract]
	public class CancelWithdraw
	{
	}

	[ProtoContract]
	public class CreateAccount
	{
	}

	[ProtoContract]
	public class Encript
	{
		[ProtoMember(1)] public byte[] Key;
		[ProtoMember(2)] public byte[] IV;
		[ProtoMember(3)] public List<string> Versions = new List<string>();
		[ProtoMember(4)] public bool IsBlock;
		[ProtoMember(5)] public long Until;
	}

	[ProtoContract]
	public class HandShake
	{
		[ProtoMember(1)] public List<int> Ids = new List<int>();
	}

	[ProtoContract]
	public class Login
	{
		/// <summary>
		/// Success is 0, so a reply that omits Result reads as success.
		/// </summary>
		public enum ErrorCode
		{
			/// <summary>
			/// Enum members travel as their numbers, so new ones belong at the end.
			/// </summary>
			Success,
			InvalidAccount,
			ErrorCode_Withdrawal,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public string Id;
		[ProtoMember(3)] public string Token;
		[ProtoMember(4)] public Schema.Enums.Platform.Type Platform;
		[ProtoMember(5)] public string GUID;
		[ProtoMember(6)] public int UserNo;
	}

	[ProtoContract]
	public class UserInfo
	{
		[ProtoMember(1)] public string Name;
		[ProtoMember(2)] public int UserLevel;
		[ProtoMember(3)] public int TutorialStep;
		[ProtoMember(4)] public int PurchaseCount;
		[ProtoMember(5)] public Schema.Data.Inventory Inventory;
		[ProtoMember(6)] public Schema.Data.Currency Currency;
		[ProtoMember(7)] public int ExtensionCount;
		/// <summary>
		/// The lists start empty, so a reply without them gives empty lists, not null.
		/// </summary>
		[ProtoMember(8)] public List<Schema.Data.Trap> Traps = new List<Schema.Data.Trap>();
		[ProtoMember(9)] public List<Schema.Data.Spell> Spells = new List<Schema.Data.Spell>();
		[ProtoMember(10)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(11)] public List<Schema.Data.TrainingSlot> TrainingSlots = new List<Schema.Data.TrainingSlot>();
		[ProtoMember(12)] public int SelectedPresetSlot;
		[ProtoMember(13)] public List<Schema.Data.Preset> Presets = new List<Schema.Data.Preset>();
		[ProtoMember(14)] public List<Schema.Data.Decoration> Decorations = new List<Schema.Data.Decoration>();
		[ProtoMember(15)] public List<int> Ships = new List<int>();
		[ProtoMember(16)] public List<int> Cannons = new List<int>();
		[ProtoMember(17)] public List<int> Themes = new List<int>();
		[ProtoMember(18)] public List<Schema.Data.Mail> Mails = new List<Schema.Data.Mail>();
		[ProtoMember(19)] public int CannonAccuracy;
		[ProtoMember(20)] public int CannonImpact;
		[ProtoMember(21)] public int CannonPower;
		[ProtoMember(22)] public int HgihkrudLevel;
	}

	[ProtoContract]
	public class Withdraw
	{
		/// <summary>
		/// Uses the shared error type rather than a nested one.
		/// </summary>
		[ProtoMember(1)] public Schema.Enums.ErrorCode.Type Result;
	}
}

using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.Shop
{
	public static class Api
	{
		/// <summary>
		/// GenerateId passes this number to Engine.Framework.Id.Generate together with typeof(Api).
		/// </summary>
		public const ushort Module = 6;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class Boost
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(4)] public List<Schema.Data.RetryBoost> RetryBoosts = new List<Schema.Data.RetryBoost>();
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class BuyDecoration
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class BuyShopItem
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class ChangeName
	{
		public enum ErrorCode
		{
			Success,
			AlreadyExist,
			ResourceException,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public string Name;
		[ProtoMember(3)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class PurchaseItem
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		/// <summary>
		/// The nested Info needs its own ProtoContract to be serialized. Its tags 1 and 2 are
		/// independent of the outer class's tags.
		/// </summary>
		[ProtoContract]
		public class Info
		{
			/// <summary>
			/// Key and Value stay null when the sender leaves them unset.
			/// </summary>
			[ProtoMember(1)] public string Key;
			[ProtoMember(2)] public string Value;
		}

		[ProtoMember(1)] public ErrorCode Result;
		/// <summary>
		/// Market decodes as the zero member of Schema.Enums.Market.Type when it is absent.
		/// </summary>
		[ProtoMember(2)] public Schema.Enums.Market.Type Market;
		/// <summary>
		/// Empty lists are not written and arrive as the initialized empty list, never null.
		/// </summary>
		[ProtoMember(3)] public List<PurchaseItem.Info> Infos = new List<PurchaseItem.Info>();
		[ProtoMember(4)] public List<Schema.Data.Character> Characters = new List<Schema.Data.Character>();
		[ProtoMember(5)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class RetryBoost
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public Schema.Data.Character Character;
		[ProtoMember(3)] public List<Schema.Data.RetryBoost> RetryBoosts = new List<Schema.Data.RetryBoost>();
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}

	[ProtoContract]
	public class ReviveCollection
	{
		public enum ErrorCode
		{
			/// <summary>
			/// With Success as the only member, Result is always 0 here.
			/// </summary>
			Success,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public Schema.Data.Character Character;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}
}

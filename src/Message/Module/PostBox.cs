using System.Collections.Generic;
using ProtoBuf;

namespace Message.Module.PostBox
{
	public static class Api
	{
		/// <summary>
		/// GenerateId passes this number to Engine.Framework.Id.Generate together with typeof(Api).
		/// </summary>
		public const ushort Module = 8;

		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			Engine.Framework.Id.Generate(typeof(Api), Module);
		}
	}

	[ProtoContract]
	public class OpenMail
	{
		public enum ErrorCode
		{
			Success,
			Fail,
		}

		[ProtoMember(1)] public ErrorCode Result;
		[ProtoMember(2)] public int UID;
		/// <summary>
		/// Reward and Currency stay null when the sender leaves them unset.
		/// </summary>
		[ProtoMember(3)] public Schema.Data.Character Reward;
		[ProtoMember(4)] public Schema.Data.Currency Currency;
	}
}

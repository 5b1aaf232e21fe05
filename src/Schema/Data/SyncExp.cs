using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class SyncExp
	{
		/// <summary>
		/// CharacterExp and TrainingExp are separate tags, 2 and 3, for the same CharacterUID.
		/// </summary>
		[ProtoMember(1)] public int CharacterUID;
		[ProtoMember(2)] public int CharacterExp;
		[ProtoMember(3)] public int TrainingExp;
	}
}

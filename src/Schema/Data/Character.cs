using ProtoBuf;

namespace Schema.Data
{
	[ProtoContract]
	public class Character
	{
		/// <summary>
		/// Tags 1 to 21 fix the wire layout. Each equipment slot keeps its id, level and rank in
		/// consecutive tags, for example Weapon in 7, 8 and 9.
		/// </summary>
		[ProtoMember(1)] public int UID;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Level;
		[ProtoMember(4)] public int Exp;
		[ProtoMember(5)] public int Rank;
		[ProtoMember(6)] public bool Favorite;
		[ProtoMember(7)] public int Weapon;
		[ProtoMember(8)] public int WeaponLv;
		[ProtoMember(9)] public int WeaponRank;
		[ProtoMember(10)] public int Armor;
		[ProtoMember(11)] public int ArmorLv;
		[ProtoMember(12)] public int ArmorRank;
		[ProtoMember(13)] public int Accessory;
		[ProtoMember(14)] public int AccLv;
		[ProtoMember(15)] public int AccRank;
		[ProtoMember(16)] public int SkillBook;
		[ProtoMember(17)] public int Awake;
		[ProtoMember(18)] public int PreAwake;
		[ProtoMember(19)] public int Transcendence;
		[ProtoMember(20)] public int Skin;
		[ProtoMember(21)] public int Count;
	}
}

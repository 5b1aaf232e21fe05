using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// One battle as the server keeps it: both ships, the enemy bonuses, the seed of Util.Random and
/// the player's commands with the fixed-step time each was given at. RandomTrace holds the
/// random state at each command, to find where a playback drifts.
/// </summary>
[ProtoContract]
public class Replay
{
	public enum ActionType
	{
		LoadCharacter,
		FireCharacter,
		DoSpell,
		SwitchCannonSlot,
		DiselectCharacter,
		SpellChange,
		Withdraw,
	}

	[ProtoContract]
	public class Action
	{
		[ProtoMember(1)] public float Time;
		[ProtoMember(2)] public ActionType Type;
		[ProtoMember(3)] public int Value1;
		[ProtoMember(4)] public int Value2;
		[ProtoMember(5)] public int Value3;
		[ProtoMember(6)] public int Value4;
		[ProtoMember(7)] public int Value5;
	}

	[ProtoMember(1)] public Schema.Data.Preset AtkShip;
	[ProtoMember(2)] public Schema.Data.Preset DefShip;
	[ProtoMember(3)] public int Seed;
	[ProtoMember(4)] public int LvPlus;
	[ProtoMember(5)] public int RankPlus;
	[ProtoMember(6)] public int EnemyLevel;
	[ProtoMember(7)] public List<Action> Actions = new List<Action>();
	[ProtoMember(8)] public List<int> RandomTrace = new List<int>();
}

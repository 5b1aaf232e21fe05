using System.Collections.Generic;
using ProtoBuf;

namespace Schema.Data
{
	/// <summary>
	/// Describes a ship layout tree: top-level placements, per-floor placements, masts that hold
	/// yards, and SkyYards.
	/// </summary>
	[ProtoContract]
	public class Preset
	{
		/// <summary>
		/// Positions are floats. Each nested class numbers its tags from 1 on its own.
		/// </summary>
		[ProtoContract]
		public class ShipChracter
		{
			[ProtoMember(1)] public int uid;
			[ProtoMember(2)] public int tableID;
			[ProtoMember(3)] public int lv;
			[ProtoMember(4)] public float posx;
			[ProtoMember(5)] public float posy;
		}

		/// <summary>
		/// Rotation and the reverse flag follow the position, in tags 6 and 7.
		/// </summary>
		[ProtoContract]
		public class ShipMapObj
		{
			[ProtoMember(1)] public int tableID;
			[ProtoMember(2)] public int num;
			[ProtoMember(3)] public int lv;
			[ProtoMember(4)] public float posx;
			[ProtoMember(5)] public float posy;
			[ProtoMember(6)] public float rot;
			[ProtoMember(7)] public bool reverse;
		}

		[ProtoContract]
		public class ShipDeco
		{
			[ProtoMember(1)] public int table;
			[ProtoMember(2)] public float posx;
			[ProtoMember(3)] public float posy;
		}

		[ProtoContract]
		public class ShipFloor
		{
			[ProtoMember(1)] public List<ShipChracter> Characters = new List<ShipChracter>();
			[ProtoMember(2)] public List<ShipMapObj> MapObjs = new List<ShipMapObj>();
			[ProtoMember(3)] public List<ShipDeco> ShipDecos = new List<ShipDeco>();
		}

		/// <summary>
		/// ShipYard is used both by ShipMast.Yards and by SkyYards, so a change to it affects both.
		/// </summary>
		[ProtoContract]
		public class ShipYard
		{
			[ProtoMember(1)] public int yardTableID;
			[ProtoMember(2)] public float posx;
			[ProtoMember(3)] public float posy;
			[ProtoMember(4)] public List<ShipChracter> Characters = new List<ShipChracter>();
			[ProtoMember(5)] public List<ShipMapObj> MapObjs = new List<ShipMapObj>();
			[ProtoMember(6)] public List<ShipDeco> ShipDecos = new List<ShipDeco>();
		}

		[ProtoContract]
		public class ShipMast
		{
			[ProtoMember(1)] public int talbeID;
			[ProtoMember(2)] public float posx;
			[ProtoMember(3)] public float posy;
			[ProtoMember(4)] public List<ShipYard> Yards = new List<ShipYard>();
		}

		[ProtoMember(1)] public int Slot;
		[ProtoMember(2)] public int Id;
		[ProtoMember(3)] public int Theme;
		[ProtoMember(4)] public int CaptainUID;
		/// <summary>
		/// AllCharacters holds full Character records, while Characters holds placed ShipChracter
		/// entries.
		/// </summary>
		[ProtoMember(5)] public List<Schema.Data.Character> AllCharacters = new List<Schema.Data.Character>();
		[ProtoMember(6)] public List<ShipChracter> Characters = new List<ShipChracter>();
		[ProtoMember(7)] public List<ShipMapObj> MapObjs = new List<ShipMapObj>();
		[ProtoMember(8)] public List<ShipDeco> ShipDecos = new List<ShipDeco>();
		[ProtoMember(9)] public List<ShipFloor> Floors = new List<ShipFloor>();
		[ProtoMember(10)] public List<ShipMast> Masts = new List<ShipMast>();
		[ProtoMember(11)] public List<ShipYard> SkyYards = new List<ShipYard>();
	}
}

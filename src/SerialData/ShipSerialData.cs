/*
 * Serializable ship layout spread over three places: the lists on Ship itself, each floor, and
 * each yard of each mast. The collectors walk those places in that order and append into a
 * caller's ArrayList, creating it when null: table metadata for characters, map objects and decos,
 * character uids, or deco table ids. GetShipChracterList instead returns the character entries
 * themselves. The deco helpers skip null lists, while the character and map object lists, Floors,
 * Masts and each Yards list must be non-null.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;



namespace SerialData
{
	[Serializable]
	public class SerialData
	{
		/// <summary>
		/// Base hook that adds nothing; Ship overrides it to append its layout's metadata.
		/// </summary>
		public virtual void GetMetaList(ref ArrayList metaList)
		{
		}
	}

	[Serializable]
	public class Ship : SerialData
	{
		[SerializeField]
		public int Id;
		[SerializeField]
		public int Theme;
		[SerializeField]
		public Enums.Ingame.MapType mapType;
		[SerializeField]
		public List<ShipChracter> Characters = null;
		[SerializeField]
		public List<ShipMapObj> MapObjs = null;
		[SerializeField]
		public List<ShipDeco> DecoObjs = null;
		[SerializeField]
		public List<ShipFloor> Floors = null;
		[SerializeField]
		public List<ShipMast> Masts = null;
		[SerializeField]
		public List<ShipYard> SkyYards = null;
		[SerializeField]
		public int CaptainUID;

		#region 선원정보

		// 배치캐릭터 블러오기
		void GetCharacterSchemaList(List<ShipChracter> chraters, ref ArrayList arrayList)
		{
			// Appends table ids, not metadata rows as GetCharacterMetaList does.
			foreach (var shipChracter in chraters)
			{
				arrayList.Add(shipChracter.tableID);
			}
		}

		/// <summary>
		/// Builds a new list in deck, floor, then mast yard order; the entries are the same objects
		/// as in the layout, so changing one changes the ship.
		/// </summary>
		public List<ShipChracter> GetShipChracterList()
		{
			List<ShipChracter> result = new List<ShipChracter>();
			// 갑판 멤버
			foreach (var chracter in Characters)
			{
				result.Add(chracter);
			}

			// 선실
			foreach (var floor in this.Floors)
			{
				foreach (var chracter in floor.Characters)
				{
					result.Add(chracter);
				}
			}

			foreach (var mast in this.Masts)
			{
				foreach (var skyyard in mast.Yards)
				{
					foreach (var chracter in skyyard.Characters)
					{
						result.Add(chracter);
					}
				}
			}

			return result;
		}

		// 배치캐릭터 블러오기
		void GetCharacterMetaList(List<ShipChracter> chraters, ref ArrayList arrayList)
		{
			foreach (var shipChracter in chraters)
			{
				// Appends one Card lookup per character by tableID, so two characters with one
				// table id add two entries.
				arrayList.Add(TableDataManager.GetMetadata<Metadata.Card>(shipChracter.tableID));
			}
		}
		#endregion

		#region 맵오브젝트
		// 배치맵 오브젝트 정보 블러오기
		void GetMapObjsMetaList(List<ShipMapObj> mapObjs, ref ArrayList arrayList)
		{
			foreach (var shipObj in mapObjs)
			{
				// Appends one MapObject lookup per placed object by tableID.
				arrayList.Add(TableDataManager.GetMetadata<Metadata.MapObject>(shipObj.tableID));
			}
		}
		#endregion

		#region 데코
		//인터랙션, 데코
		void GetDecosMetaList(List<ShipDeco> decos, ref ArrayList arrayList)
		{
			// Accepts a null list, so decos may be left unset.
			if (decos == null)
				return;

			foreach (var deco in decos)
			{
				arrayList.Add(TableDataManager.GetMetadata<Metadata.ShipDeco>(deco.tableID));
			}
		}
		#endregion

		/// <summary>
		/// Appends Card, MapObject and ShipDeco rows for every placed object, keeping any entries
		/// already present. Example: one deck character, one floor map object and one yard deco
		/// give three entries in that order.
		/// </summary>
		public override void GetMetaList(ref ArrayList metaList)
		{
			// The list is passed by ref so a null one can be replaced by a new list the caller
			// sees.
			if (metaList == null)
				metaList = new ArrayList();

			// 캐릭터 정보
			GetCharacterMetaList(this.Characters, ref metaList);

			// 배치오브젝트 정보
			GetMapObjsMetaList(this.MapObjs, ref metaList);

			// 데코오브젝트 정보
			GetDecosMetaList(this.DecoObjs, ref metaList);

			foreach (var floor in this.Floors)
			{
				GetCharacterMetaList(floor.Characters, ref metaList);
				GetMapObjsMetaList(floor.MapObjs, ref metaList);
				GetDecosMetaList(floor.DecoObjs, ref metaList);
			}

			foreach (var mast in this.Masts)
			{
				foreach (var skyyard in mast.Yards)
				{
					GetCharacterMetaList(skyyard.Characters, ref metaList);
					GetMapObjsMetaList(skyyard.MapObjs, ref metaList);
					GetDecosMetaList(skyyard.DecoObjs, ref metaList);
				}
			}
		}

		void GetCharacterDataList(List<ShipChracter> chraters, ref ArrayList arrayList)
		{
			foreach (var chracter in chraters)
			{
				// Each uid is an int boxed into the ArrayList.
				arrayList.Add(chracter.uid);
			}
		}

		/// <summary>
		/// Collects character uids in the same deck, floor, yard order as GetMetaList; duplicates
		/// are kept.
		/// </summary>
		public void GetCharacterUidList(ref ArrayList uidList)
		{
			if (uidList == null)
				uidList = new ArrayList();

			// 캐릭터 정보
			GetCharacterDataList(Characters, ref uidList);

			foreach (var floor in Floors)
			{
				GetCharacterDataList(floor.Characters, ref uidList);
			}

			foreach (var mast in this.Masts)
			{
				foreach (var skyyard in mast.Yards)
				{
					GetCharacterDataList(skyyard.Characters, ref uidList);
				}
			}
		}

		void GetDecoDataList(List<ShipDeco> decos, ref ArrayList arrayList)
		{
			// Like GetDecosMetaList, a null decos list adds nothing.
			if (decos == null)
				return;

			foreach (var deco in decos)
			{
				arrayList.Add(deco.tableID);
			}
		}

		/// <summary>
		/// Collects deco table ids from all three places, skipping any null deco list.
		/// </summary>
		public void GetDecoIdList(ref ArrayList idList)
		{
			if (idList == null)
				idList = new ArrayList();

			//인터랙션, 데코
			GetDecoDataList(DecoObjs, ref idList);

			foreach (var floor in Floors)
			{
				GetDecoDataList(floor.DecoObjs, ref idList);
			}

			foreach (var mast in this.Masts)
			{
				foreach (var skyyard in mast.Yards)
				{
					GetDecoDataList(skyyard.DecoObjs, ref idList);
				}
			}
		}


		/// <summary>
		/// A placed character: table id, level, position and uid.
		/// </summary>
		[Serializable]
		public class ShipChracter
		{
			[SerializeField]
			public int tableID = 0;
			[SerializeField]
			public int lv = 0;
			[SerializeField]
			public float posx = 0.0f;
			[SerializeField]
			public float posy = 0.0f;
			[SerializeField]
			public int uid = 0;
		}

		/// <summary>
		/// A placed map object with position, rotation, a reverse flag, level and num.
		/// </summary>
		[Serializable]
		public class ShipMapObj
		{
			[SerializeField]
			public int tableID = 0;
			[SerializeField]
			public float posx = 0.0f;
			[SerializeField]
			public float posy = 0.0f;
			[SerializeField]
			public int num = 0;
			[SerializeField]
			public float rot = 0.0f;
			[SerializeField]
			public bool reverse = false;
			[SerializeField]
			public int lv = 0;
		}

		[Serializable]
		public class ShipDeco
		{
			[SerializeField]
			public int tableID = 0;
			[SerializeField]
			public float posx = 0.0f;
			[SerializeField]
			public float posy = 0.0f;
		}

		/// <summary>
		/// One floor's characters, map objects and decos, walked after the ship's own lists.
		/// </summary>
		[Serializable]
		public class ShipFloor
		{
			[SerializeField]
			public List<ShipChracter> Characters;
			[SerializeField]
			public List<ShipMapObj> MapObjs;
			[SerializeField]
			public List<ShipDeco> DecoObjs;
		}

		/// <summary>
		/// A mast whose Yards the collectors descend into last.
		/// </summary>
		[Serializable]
		public class ShipMast
		{
			[SerializeField]
			public int talbeID = 0;
			[SerializeField]
			public float posx = 0.0f;
			[SerializeField]
			public float posy = 0.0f;
			[SerializeField]
			public List<ShipYard> Yards;
		}

		/// <summary>
		/// Holds the same three lists as ShipFloor, plus its own table id and position.
		/// </summary>
		[Serializable]
		public class ShipYard
		{
			[SerializeField]
			public int yardTableID = 0;
			[SerializeField]
			public float posx = 0.0f;
			[SerializeField]
			public float posy = 0.0f;
			[SerializeField]
			public List<ShipChracter> Characters;
			[SerializeField]
			public List<ShipMapObj> MapObjs;
			[SerializeField]
			public List<ShipDeco> DecoObjs;
		}
	}
}

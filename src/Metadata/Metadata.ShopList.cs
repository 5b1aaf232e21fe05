/*
 * Describes one shop list entry: a category and six shop ids read from the ShopID1 to ShopID6
 * columns. It also holds an icon from 2d_common.unity3d, a billing flag, a count, a limit, a
 * wanted rank and a limit type.
 */
using static Enums.Common;
using static ResourceManagerNew;
using System.Collections.Generic;

namespace Metadata
{
	public class ShopList : Metadata
	{
		[Key] public readonly int ID;
		public readonly int Category;
		[List("ShopID1", "ShopID2", "ShopID3", "ShopID4", "ShopID5", "ShopID6")]
		public readonly int[] ShopID;

		public readonly string Icon;
		[ResourceManagerNew.AssetBundle("2d_common.unity3d", "Icon", true, 1)]
		public UnityEngine.Sprite IconSprite;

		public readonly bool IsBilling;
		public readonly int Count;
		public readonly int Limit;
		public readonly int WantedRank;
		public readonly LimitType LimitType;

		public ShopList() { }
	}
}

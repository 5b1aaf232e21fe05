/*
 * Wanted rank rows with point thresholds, a name text and icon filled by load attributes, and
 * lookups from a point total. Both lookups walk the rows in table order, so they expect rising
 * thresholds.
 */
using System.Collections;

namespace Metadata
{
	public class WantedRank : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Nametext;
		[Text.TextTableAtt(Enums.TextCategory.System, "Nametext")]
		public readonly Text Name;
		public readonly int WantedPoint;
		public readonly int Rate;
		[ResourceManagerNew.LoadResource]
		public readonly Card EndReward;
		public readonly string Icon;
		[ResourceManagerNew.AssetBundle("2d_common.unity3d", "Icon", true, 1)]
		public UnityEngine.Sprite IconAsset;


		/// <summary>
		/// Returns the first row whose threshold is above curPoint, or null once curPoint reaches
		/// the last threshold.
		/// </summary>
		public static WantedRank NextWantedRank(int curPoint)
		{
			ArrayList metadatas = TableDataManager.GetMetadatas<WantedRank>();

			foreach (WantedRank metadata in metadatas)
			{
				if (metadata.WantedPoint > curPoint)
				{
					return metadata;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the last row before the first threshold above curPoint. Example: thresholds 0,
		/// 100, 300 with 150 points give the 100 row; below the first threshold gives null.
		/// </summary>
		public static WantedRank CurWantedRank(int curPoint)
		{
			ArrayList metadatas = TableDataManager.GetMetadatas<WantedRank>();
			WantedRank prevMetaData = null;

			foreach (WantedRank metadata in metadatas)
			{
				if (metadata.WantedPoint > curPoint)
				{
					return prevMetaData;
				}
				prevMetaData = metadata;
			}

			return prevMetaData;
		}
	}
}

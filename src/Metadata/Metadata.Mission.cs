/*
 * Holds one mission definition with its category and six target values. CheckMisson compares a
 * player's mission state against it. It reports the current count and target and whether the
 * mission can be claimed.
 */
using static Enums.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Metadata
{
	public class Mission : Metadata
	{
		[Key] public readonly int Id;
		public readonly MissionType Type;
		public readonly MissionCategory Category;
		[List("Value1", "Value2", "Value3", "Value4", "Value5", "Value6")]
		public readonly int[] Values;
		public readonly int Reward;
		public readonly string Icon;

        public Sprite IconAsset;		

        public Mission() { }

        /// <summary>
        /// Returns false when the state or its metadata row is missing, and then cnt and max keep
        /// the values the caller passed in. Otherwise cnt and max are set before the reward check,
        /// so callers get progress even when this returns false.
        /// </summary>
        public static bool CheckMisson(Schema.Data.Mission m, ref int cnt, ref int max)
        {
            if (m == null)
                return false;
            var data = TableDataManager.GetMetadata<Mission>(m.Id);
            if (data == null)
                return false;
            // Compose, Evolution and EvolutionItem read index 1 of both arrays; every other
            // category reads index 0.
            switch (data.Category)
            {
                case Enums.Common.MissionCategory.Colosseum:
                    max = data.Values[0];
                    cnt = m.Values[0];
                    break;
                case Enums.Common.MissionCategory.Compose:
                    max = data.Values[1];
                    cnt = m.Values[1];
                    break;
                case Enums.Common.MissionCategory.Evolution:
                    max = data.Values[1];
                    cnt = m.Values[1];
                    break;
                case Enums.Common.MissionCategory.WantedPoint:
                    max = data.Values[0];
                    cnt = m.Values[0];
                    break;
                case Enums.Common.MissionCategory.WorldMapPvP:
                    max = data.Values[0];
                    cnt = m.Values[0];
                    break;
                case Enums.Common.MissionCategory.EvolutionItem:
                    max = data.Values[1];
                    cnt = m.Values[1];
                    break;
                default:
                    max = data.Values[0];
                    cnt = m.Values[0];
                    break;
            }
            // A nonzero m.Reward makes the result false whatever the progress. With Reward 0, max
            // 5 and cnt 7 give true, and max 5 and cnt 4 give false.
            if (m.Reward != 0)
                return false;
            return max <= cnt;

        }
	}
}

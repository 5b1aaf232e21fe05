/*
 * Achievement table rows with a per-type index of each type's starting entry. Build scans every
 * loaded row and, for each Type, keeps the row with the smallest Id. GetFirstAchievement then
 * reads that index and returns null for a type with no rows or before Build has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Enums;
using UI;

namespace Metadata
{
    using Schema.Enums;
    public class Achievement : Metadata
    {
        [Key]
        public readonly int Id;
        public readonly Schema.Enums.Achievement.Type Type;
        public readonly int Value0;
        public readonly int Value1;
        public readonly int Value2;
        public readonly int Value3;
        public readonly int Value4;
        public readonly int Next;
        public readonly int Reward;
        public readonly int LvLock;
        public readonly string Icon;
        public Sprite IconAsset;

        [Text.TextTableAtt(TextCategory.Achievement, "Id")]
        public readonly Text Name;

        [Text.TextTableAtt(TextCategory.AchievementExplain, "Id")]
        public readonly Text Explain;

        private static Dictionary<Schema.Enums.Achievement.Type, Achievement> metadataByType = new Dictionary<Schema.Enums.Achievement.Type, Achievement>();

        /// <summary>
        /// Empties the index; GetFirstAchievement returns null for every type until Build runs
        /// again.
        /// </summary>
        public static void ClearAchievement()
        {
            metadataByType.Clear();
        }

        public static void Build()
        {
            ArrayList achievementList = TableDataManager.GetMetadatas<Achievement>();
            // A new dictionary replaces the old one, so a rebuild keeps no entries from an earlier
            // table.
            metadataByType = new Dictionary<Schema.Enums.Achievement.Type, Achievement>();
            foreach (Achievement each in achievementList)
            {
                Achievement beforeMetadata = null;
                if (metadataByType.TryGetValue(each.Type, out beforeMetadata))
                {
                    // Example: rows of one type with Ids 305, then 300, then 310 leave 300 stored.
                    if (beforeMetadata.Id > each.Id)
                    {
                        metadataByType.Remove(each.Type);
                        metadataByType.Add(each.Type, each);
                    }
                }
                else
                {
                    metadataByType.Add(each.Type, each);
                }
            }
        }

        public static Achievement GetFirstAchievement(Schema.Enums.Achievement.Type type)
        {
            Achievement metaData = null;
            if (metadataByType.TryGetValue(type, out metaData))
            {
                return metaData;
            }
            return null;
        }
    }
}

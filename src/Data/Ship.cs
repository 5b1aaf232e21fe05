/*
 * Holds a ship record and turns its three upgrade levels into final Power, Accuracy and Impact.
 * Refresh resets each stat to the ship's table value and, for every level that is not 0, adds the
 * matching ShipStat row. The Set methods store a new level and add that level's row to the current
 * value. GenerateDataWithSchemaData creates a ship from an id and applies level 1 to all three
 * stats.
 */
namespace Data
{
    using Schema.Data;
    using UnityEngine;
    using static ResourceManagerNew;
    using System.Collections.Generic;

    [System.Serializable]
    public class Ship : Data
    {
        public SchemaData.Ship SchemaData;                      // 가져온 SchemaData
        
        public Metadata.Ship Metadata;                      // 메타 데이타

        private List<Metadata.Card> EquipCardDatas = new List<Metadata.Card>();

        public float Power;
        public float Accuracy;
        public float Impact;

        /// <summary>
        /// Constructor
        /// </summary>
        public Ship()
        {
        }

        /// <summary>
        /// Init
        /// </summary>
        public override bool Init(object schemaData, object addData = null)
        {
            // A schema of another type fails with a logged error before any table is read.
            this.SchemaData = schemaData as SchemaData.Ship;
            if (this.SchemaData == null)
            {
                Util.Debug.LogError("Try to InitCardData by" + schemaData.GetType().ToString());
                return false;
            }

            return this.Refresh();
        }

        /// <summary>
        /// Stores the level, then adds that level's row to the current Power; the earlier level is
        /// restored if the refresh reports failure.
        /// </summary>
        public bool SetPower(int level)
        {
            int beforeLevel = SchemaData.PowerLevel;
            SchemaData.PowerLevel = level;
            if(!RefreshPower())
            {
                SchemaData.PowerLevel = beforeLevel;
            }
            return true;
        }
        public bool SetAccuracy(int level)
        {
            int beforeLevel = SchemaData.AccuracyLevel;
            SchemaData.AccuracyLevel = level;
            if (!RefreshAccuracy())
            {
                SchemaData.AccuracyLevel = beforeLevel;
            }
            return true;
        }
        public bool SetImpact(int level)
        {
            int beforeLevel = SchemaData.ImpactLevel;
            SchemaData.ImpactLevel = level;
            if (!RefreshImpact())
            {
                SchemaData.ImpactLevel = beforeLevel;
            }
            return true;
        }

        /// <summary>
        /// Init runs with all levels at 0, so Refresh leaves the base values. Each Set call then
        /// adds the level-1 row once; for example, base Power 10 plus a row Power of 2 gives 12.
        /// </summary>
        public static Ship GenerateDataWithSchemaData(int id)
        {
            SchemaData.Ship schemaData = new SchemaData.Ship();
            schemaData.Id = id;

            Ship data = new Ship();
            data.Init(schemaData);
            data.SetPower(1);
            data.SetImpact(1);
            data.SetAccuracy(1);
            return data;
        }
        
        public override bool Refresh(int more = 0)
        {
            // 최종 스탯
            bool result = true;
            // The table row is reread on every refresh, so the stats restart from the base values
            // rather than stacking across refreshes.
            this.Metadata = TableDataManager.GetMetadata<Metadata.Ship>(this.SchemaData.Id);
            if (this.Metadata == null)
            {
                return false;
            }

            Power = Metadata.Power;
            Accuracy = Metadata.Accuracy;
            Impact = Metadata.Impact;

            if (this.SchemaData == null)
            {
                Util.Debug.LogError("metadata is null");
                return false;
            }

            // Level 0 means no upgrade, so no row is added for that stat.
            if (SchemaData.PowerLevel != 0)
            {
                if (false == RefreshPower())
                {
                    result = false;
                }
            }

            if (SchemaData.AccuracyLevel != 0)
            {
                if (false == RefreshAccuracy())
                {
                    result = false;
                }
            }

            if (SchemaData.ImpactLevel != 0)
            {
                if (false == RefreshImpact())
                {
                    result = false;
                }
            }

            return result;
        }
        private bool RefreshPower()
        {
            // ShipStat rows are keyed by level alone, and a level with no row falls back to the
            // level-1 row. Example: Power 10 and a level-3 row with Power 5 give 15.
            Metadata.ShipStat stat = TableDataManager.GetMetadata<Metadata.ShipStat>(SchemaData.PowerLevel);
            if (null == stat)
            {
                stat = TableDataManager.GetMetadata<Metadata.ShipStat>(1);
            }
            Power += stat.Power;
            return true;
        }
        private bool RefreshAccuracy()
        {
            Metadata.ShipStat stat = TableDataManager.GetMetadata<Metadata.ShipStat>(SchemaData.AccuracyLevel);
            if (null == stat)
            {
                stat = TableDataManager.GetMetadata<Metadata.ShipStat>(1);
            }
            Accuracy += stat.Accuracy;
            return true;
        }
        private bool RefreshImpact()
        {
            Metadata.ShipStat stat = TableDataManager.GetMetadata<Metadata.ShipStat>(SchemaData.ImpactLevel);
            if (null == stat)
            {
                stat = TableDataManager.GetMetadata<Metadata.ShipStat>(1);
            }
            Impact += stat.Impact;
            return true;
        }
    }
}

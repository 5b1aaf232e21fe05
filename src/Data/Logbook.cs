/*
 * Holds a logbook record with its table row and tracks progress as the highest difficulty reached
 * plus the open chapter within it. Clear advances that progress after a stage is won. GetStatData
 * reads per-level ship stats for this logbook, and GenerateDataWithSchemaData builds one from an
 * id.
 */
namespace Data
{
    using Schema.Data;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using static Enums.CardMeta;
    using UnityEngine;
    using static ResourceManagerNew;

    [System.Serializable]
    public class Logbook : Data
    {
        /// <summary>
        /// 가져온 SchemaData
        /// </summary>
        public SchemaData.Logbook Schemadata;

        public Metadata.Logbook Metadata;

        /// <summary>
        /// Constructor
        /// </summary>
        public Logbook()
        {
        }

        /// <summary>
        /// Init
        /// </summary>
        public override bool Init(object schemaData, object addData = null)
        {
            if (schemaData == null)
            {
                Util.Debug.LogError("param schemaData is null");

                return false;
            }

            this.Schemadata = schemaData as SchemaData.Logbook;
            if (this.Schemadata == null)
            {
                Util.Debug.LogError("Try to InitCardData by" + schemaData.GetType().ToString());

                return false;
            }

            this.Metadata = TableDataManager.GetMetadata<Metadata.Logbook>(this.Schemadata.Id);
            if (this.Metadata == null)
            {

                Util.Debug.LogError("metadata is null");
                return false;
            }

            return this.Refresh();
        }
        public Metadata.ShipStat GetStatData(int level)
        {
            // Ship stat rows are keyed by the pair of this logbook's Id and the level.
            return TableDataManager.GetMetadata<Metadata.ShipStat>(new KeyValuePair<int, int>(Metadata.Id, level));
        }
        /// <summary>
        /// Progress only moves forward. A clear on a higher difficulty jumps straight to it with
        /// that chapter, and a clear on a lower one changes nothing.
        /// </summary>
        public void Clear(int difficult, int chapter)
        {
            if (difficult > Schemadata.DifficultLevel)
            {
                Schemadata.DifficultLevel = difficult;
                Schemadata.Chapter = chapter;
            }
            else if (difficult < Schemadata.DifficultLevel)
            {
                // 이미 어려운난이도를 클리어
            }
            else
            {
                if (chapter + 1 > Schemadata.Chapter)
                {
                    // Clearing the last chapter moves to the next difficulty at chapter 0, except
                    // on difficulty 1. Example: with 5 chapters, clearing chapter 4 on difficulty
                    // 0 gives difficulty 1, chapter 0, while the same clear on difficulty 1 leaves
                    // progress as it is.
                    if (chapter + 1 >= Metadata.Chapters.Count)
                    {
                        // 난이도 클리어해서 새로운 난이도 개방
                        // 하드가 마지막 단계라 더 올라갈곳이 없으니까
                        // 무시
                        if (difficult != 1)
                        {
                            Schemadata.DifficultLevel += 1;
                            Schemadata.Chapter = 0;
                        }
                    }
                    else
                    {
                        // 다음챕터 개방
                        Schemadata.Chapter = chapter + 1;
                    }
                }
            }
        }

        public static Logbook GenerateDataWithSchemaData(int id)
        {
            SchemaData.Logbook schemaData = new SchemaData.Logbook();
            schemaData.Id = id;

            Logbook data = new Logbook();
            // Init's result is ignored, so a missing table row still yields an object with null
            // Metadata.
            data.Init(schemaData, null);
            return data;
        }
    }
}

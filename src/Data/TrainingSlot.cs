/*
 * Links a training slot record to the character placed in it and projects how much experience that
 * character has earned so far. Init resolves the character and the table row through Refresh.
 * RefreshCharacterData then keeps a separate preview card, TempCharacterData, whose experience is
 * the real card's plus the time-based gain, so the real card is left unchanged.
 */
using System;
using Enums;
using Schema.Data;
using UI;

namespace Data
{
    /// <summary>
    /// 인력소 출력 슬롯 정보
    /// </summary>
    public class TrainingSlot : Data
    {
        /// <summary>
        /// 서버 정보
        /// </summary>
        public Schema.Data.TrainingSlot SchemaData;
        
        /// <summary>
        /// 인력소 메타 데이터
        /// </summary>
        public Metadata.Training Metadata;

        /// <summary>
        /// 캐릭터 정보
        /// </summary>
        public Card CharacterData;

        /// <summary>
        /// Preview copy of CharacterData with the projected experience; null whenever no character
        /// is placed.
        /// </summary>
        public Card TempCharacterData;

        /// <summary>
        /// 캐릭터 매칭 데이터
        /// </summary>
        public SchemaDataMatch<Schema.Data.Character, Card> CharacterMatch;
        
        public override bool Init(object schemaData, object addData = null)
        {
            if (schemaData == null)
            {
                Util.Debug.LogError("param schemaData is null");

                return false;
            }
            this.SchemaData = schemaData as Schema.Data.TrainingSlot;
            if (this.SchemaData == null)
            {
                Util.Debug.LogError("Try to InitCardData by" + schemaData.GetType().ToString());

                return false;

            }

            // Character data is built only once the training row is known, since CalcExp reads its
            // ExpPerSecnd.
            if (this.Refresh() == false)
            {
                return false;
            }

            this.RefreshCharacterData();

            return true;
        }

        public override bool Refresh(int more = 0)
        {
            // 여기에서 캐릭터의 UID로 다시 캐릭터 찾아줌..
            if (this.SchemaData.CharacterUID == 0)
            {
                // UID 0 means an empty slot, which clears both the match and the card.
                this.CharacterMatch = null;
                this.CharacterData = null;
            }
            else if (UserDataManager.Instance.CharacterDatas.TryGetValue(this.SchemaData.CharacterUID, out this.CharacterMatch))
            {
                this.CharacterData = this.CharacterMatch.Data;
            }

            // The training row is resolved after the character, so a missing row returns false
            // with the character fields already updated.
            this.Metadata = TableDataManager.GetMetadata<Metadata.Training>(this.SchemaData.Metadata);
            if (this.Metadata == null)
            {
                return false;
            }
            
            return true;
        }

        public void InitCharacterData()
        {
            if (this.CharacterData == null)
            {
                this.TempCharacterData = null;
                return;
            }

            // The clone carries only identity, equipment, favorite and rank; CalcExp fills in the
            // experience before the preview card is built.
            Schema.Data.Character cloneSchema = new Schema.Data.Character();

            cloneSchema.UID = CharacterData.schemadata.UID;
            cloneSchema.Id = CharacterData.schemadata.Id;
            cloneSchema.Accessory = CharacterData.schemadata.Accessory;
            cloneSchema.Armor = CharacterData.schemadata.Armor;
            cloneSchema.Favorite = CharacterData.schemadata.Favorite;
            cloneSchema.Rank = CharacterData.schemadata.Rank;
            cloneSchema.Weapon = CharacterData.schemadata.Weapon;

            this.CalcExp(cloneSchema);

            this.TempCharacterData = new Card();
            this.TempCharacterData.Init(cloneSchema);
        }

        public void RefreshCharacterData()
        {
            if (this.CharacterData == null)
            {
                this.TempCharacterData = null;
                return;
            }
            else if (this.TempCharacterData == null || this.TempCharacterData.schemadata.UID != this.CharacterData.schemadata.UID)
            {
                // A missing preview, or one for a different character, is rebuilt from scratch;
                // otherwise only its experience is recalculated.
                this.InitCharacterData();
                return;
            }

            this.CalcExp(this.TempCharacterData.schemadata);

            this.TempCharacterData.Refresh();
        }

        private void CalcExp(Schema.Data.Character cloneSchema)
        {
            // Starts from the real card's experience each time, so repeated refreshes do not add
            // the gain twice.
            cloneSchema.Exp = CharacterData.schemadata.Exp;
            // Begin and expiry are stored as ticks; new DateTime(ticks) has an unspecified kind,
            // which ToLocalTime treats as UTC.
            var begin = new DateTime(this.SchemaData.BeginTime).ToLocalTime();
            var now = DateTime.Now;
            var expire = new DateTime(this.SchemaData.ExpireTime).ToLocalTime();
            // Time after expiry earns nothing, so the clock is capped there.
            if (now > expire)
            {
                now = expire;
            }

            var sum = (now - begin).Ticks;
            // A tick is 100 ns, so multiplying by 1e-7 gives seconds: 90 seconds at an ExpPerSecnd
            // of 2 adds 180, truncated to an int.
            var durSeconds = sum * 1.0E-07;

            cloneSchema.Exp += (int) (durSeconds * this.Metadata.ExpPerSecnd);
        }
    }
}

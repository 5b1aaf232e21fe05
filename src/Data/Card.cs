using UnityEngine;
using Enums;
using SchemaData;
using Schema.Data;

namespace Data
{
	/// <summary>
	/// Game data for one character card: resolves table metadata from the server schema, then
	/// derives level, rank and stats from experience, rank and equipped items.
	/// </summary>
	public class Card : Data
	{
        public class LevelComparer : System.Collections.Generic.IComparer<Card>
        {
            /// <summary>
            /// Orders by Level only, so equal levels keep no defined order unless the sort used is
            /// stable.
            /// </summary>
            public int Compare(Card pA, Card pB)
            {
                return pA.Level.CompareTo(pB.Level);
            }
        }

        public class GradeComparer : System.Collections.Generic.IComparer<Card>
        {
            public int Compare(Card pA, Card pB)
            {
                // Requires Rank to be set by Refresh first; a card whose rank lookup failed throws
                // here.
                return pA.Rank.Grade.CompareTo(pB.Rank.Grade);
            }
        }

        public class PowerComparer : System.Collections.Generic.IComparer<Card>
        {
            public int Compare(Card pA, Card pB)
            {
                // Power is the displayed attack plus displayed HP, so the 3.1 and 0.24 display
                // factors weigh the ordering.
                return (pA.GetDisplayAttack() + pA.GetDisplayHP()).CompareTo(pB.GetDisplayAttack() + pB.GetDisplayHP());
            }
        }

        /// <summary>
        /// Shared stateless comparers; one instance each serves every sort.
        /// </summary>
        public static LevelComparer LevelCompare = new LevelComparer();
        public static GradeComparer GradeCompare = new GradeComparer();
        public static PowerComparer PowerCompare = new PowerComparer();

        public User OwnerPlayer;

        public CardMeta.Source Source;                          // 카드의 정보 origin
        public Schema.Data.Character schemadata;                // SchemaData (From Server)

        [ResourceManagerNew.LoadResource] public Metadata.Card metadata;                           // Metadata - Character
        [ResourceManagerNew.LoadResource] public Metadata.Card pieceMetadata;                      // 조각 Character(각성하기전 캐릭터) Meta

        public int TrainExp;                                   // 훈련 경험치
        public Metadata.Rank Rank;                             // 등급 정보 (schemadata.Rank + metadata.Rank)

        // equip schemaData
        [ResourceManagerNew.LoadResource] public Item Weaphon, Armor, Accessory, Book;

        // current info (기존 + 승급 + 훈련 Bonus)
        public int Level;
        
        /// <summary>
        /// Final stats: base metadata scaled by level and rank, plus the equipment totals below.
        /// </summary>
        public float Hp, Attack, Defence, Size, Speed, Push, Weight;
        public float LandingImpactRange, LandingImpactToHight, LandingImpactToSame, LandingImpactToLow;

        /// <summary>
        /// Sums over all equipped items, rebuilt from zero on every RefreshStatEquip call.
        /// </summary>
        public float EquipHp, EquipAttack, EquipDefence, EquipSize, EquipSpeed, EquipPush, EquipWeight;
        public float EquipLandingImpactRange, EquipLandingImpactToHight, EquipLandingImpactToSame, EquipLandingImpactToLow;

        [ResourceManagerNew.LoadResource]private Metadata.Skill awakeSkill;
        public System.Collections.Generic.List<Metadata.Skill> SetSkillMetas = new System.Collections.Generic.List<Metadata.Skill>();

        /// <summary>
        /// Returns false and leaves the card partly set when the schema is null, is not a
        /// Character, or has no metadata row.
        /// </summary>
        public override bool Init(object schemaData, object addData = null)
        {
            if (schemaData == null)
            {
                Util.Debug.LogError("param schemaData is null");
                return false;
            }

            schemadata = schemaData as Schema.Data.Character;
            if (schemadata == null)
            {
                Util.Debug.LogError("Try to InitCardData by" + schemaData.GetType().ToString());
                return false;
            }

            // Metadata
            metadata = TableDataManager.GetMetadata<Metadata.Card>(schemadata.Id);
            if (metadata == null)
            {
                Util.Debug.LogError("metadata is null");
                return false;
            }

            // Piece Character
            if(metadata.CharType == Enums.CardMeta.CardType.Piece)
            {
                pieceMetadata = metadata;
                metadata = TableDataManager.GetMetadata<Metadata.Card>((int)metadata.RangeAttackRange);
            }
            
            // Card
            return Refresh();
		}

        /// <summary>
        /// Rebuilds source, rank, awakening skill and stats; trainExp is added to stored experience
        /// only for the level calculation.
        /// </summary>
        public override bool Refresh(int trainExp = 0)
        {
            // source
            if (schemadata.UID == 0)
            {
                this.Source = CardMeta.Source.Client;

                // grade
                int grade = this.metadata.Rank + this.schemadata.Rank;
                // Clamps to the rank table size so a large bonus cannot index past the last rank;
                // e.g. base 3 + bonus 4 with 5 rows gives rank 5.
                grade = Mathf.Min(grade, TableDataManager.GetMetadatas<Metadata.Rank>().Count);

                this.Rank = TableDataManager.GetMetadata<Metadata.Rank>(grade);
            }
            else
            {
                // Server cards carry their absolute rank in the schema and use it as is.
                this.Source = CardMeta.Source.Server;

                this.schemadata.Rank = Mathf.Max(this.schemadata.Rank);
                this.Rank = TableDataManager.GetMetadata<Metadata.Rank>(this.schemadata.Rank);
            }

            // awake
            switch (schemadata.Awake)
            {
                case 0: awakeSkill = null; break;
                case 1: awakeSkill = metadata.A_Skill0; break;
                case 2: awakeSkill = metadata.A_Skill1; break;
                case 3: awakeSkill = metadata.A_Skill2; break;
                case 4: awakeSkill = metadata.A_Skill3; break;
                case 5: awakeSkill = metadata.A_Skill4; break;
            }

            // Stat
            if (!RefreshStatEquip())
            {
                return false;
            }
            
            // Equipment totals must be built before RefreshStat, which adds them onto the base
            // stats.
            this.TrainExp = trainExp;
            this.RefreshStat(trainExp);

            return true;
        }

        /// <summary>
        /// Resets all equipment totals first, so a refresh never counts an item twice.
        /// </summary>
        private bool RefreshStatEquip()
        {
            // init
            EquipHp = .0f;
            EquipAttack = .0f;
            EquipDefence = .0f;            
            EquipSize = .0f;
            EquipSpeed = .0f;           
            EquipPush = .0f;
            EquipWeight = .0f;
            EquipLandingImpactRange = .0f;
            EquipLandingImpactToHight = .0f;
            EquipLandingImpactToSame = .0f;
            EquipLandingImpactToLow = .0f;

            // WeaponStat
            this.ItemInfo(ref this.Weaphon, schemadata.Weapon, schemadata.WeaponLv, schemadata.WeaponRank);

            // ArmorStat
            this.ItemInfo(ref this.Armor, schemadata.Armor, schemadata.ArmorLv, schemadata.ArmorRank);

            // AccessoryStat
            this.ItemInfo(ref this.Accessory, schemadata.Accessory, schemadata.AccLv);

            // BookStat
            this.ItemInfo(ref this.Book, schemadata.SkillBook, 0);

            // Set
            this.GetSetInfo();

            return true;
        }

        /// <summary>
        /// An id of 0 means the slot is empty, and the slot is cleared in that case.
        /// </summary>
        private void ItemInfo(ref Item equipData, int id, int level, int rank = -1)
        {
            if (id == 0)
            {
                equipData = null;
                return;
            }

            // init
            if (equipData == null ||equipData.schemadata.Id != id || equipData.GetLevel() != level || equipData.GetRank() != rank )
            {
                equipData = Item.GenerateDataWithSchemaData(id, level, rank, this);
            }
            
            if (equipData == null || equipData.metadata == null)
            {
                Util.Debug.LogError("weaphonMetadata is null");
                return;
            }

            // Refresh
            equipData.Refresh();
            
            // Bonus Add
            EquipHp += equipData.Hp;
            EquipAttack += equipData.Attack;
            EquipSpeed += equipData.Speed;          
            EquipPush += equipData.Push;
            EquipWeight += equipData.Weight;
            EquipLandingImpactRange += equipData.LandingImpactRange;
            EquipLandingImpactToHight += equipData.LandingImpactToHight;
            EquipLandingImpactToSame += equipData.LandingImpactToSame;
            EquipLandingImpactToLow += equipData.LandingImpactToLow;
        }

        /// <summary>
        /// Adds the weapon's set skills once for every weapon group that also appears among the
        /// armor groups; an empty string or "0" means no group.
        /// </summary>
        private void GetSetInfo()
        {
            SetSkillMetas.Clear();

            // Set Info
            if (this.Weaphon == null || this.Weaphon.metadata == null || this.Weaphon.metadata.Groups == null)
            {
                return;
            }

            foreach (string group in this.Weaphon.metadata.Groups)
            {
                // groups
                if (string.IsNullOrEmpty(group) == true || group == "0")
                {
                    continue;
                }

                // Returning here ends the whole search, not just the current group.
                if (this.Armor == null || this.Armor.metadata == null || this.Armor.metadata.Groups == null)
                {
                    return;
                }

                // 무기와 방어구의 공통 세트가 있을 경우
                foreach (string armorGroup in this.Armor.metadata.Groups)
                {
                    if (group != armorGroup)
                    {
                        continue;
                    }

                    // apply skill
                    if (this.Weaphon.metadata.S_Skill0 != null)
                    {
                        this.SetSkillMetas.Add(this.Weaphon.metadata.S_Skill0);
                    }

                    if (this.Weaphon.metadata.S_Skill1 != null)
                    {
                        this.SetSkillMetas.Add(this.Weaphon.metadata.S_Skill1);
                    }

                    if (this.Weaphon.metadata.S_Skill2 != null)
                    {
                        this.SetSkillMetas.Add(this.Weaphon.metadata.S_Skill2);
                    }

                    if (this.Weaphon.metadata.S_Skill3 != null)
                    {
                        this.SetSkillMetas.Add(this.Weaphon.metadata.S_Skill3);
                    }

                    if (this.Weaphon.metadata.S_Skill4 != null)
                    {
                        this.SetSkillMetas.Add(this.Weaphon.metadata.S_Skill4);
                    }
                }
            }
        }

        /// <summary>
        /// Stats use the current metadata and Rank, so Refresh must have run first.
        /// </summary>
        private void RefreshStat(int trainExp = 0)
        {
            // Level
            this.Level = GetLevelByExp(this.schemadata.Exp + trainExp);
            
            // Character Stat
            this.Hp = CalcMainStat(this.metadata.Hp, Level) * Rank.Hp;
            this.Attack = CalcMainStat(this.metadata.Attack, Level) * this.Rank.Attack;
            this.Speed = this.metadata.Speed;
            this.Push = this.metadata.Push;
            this.Weight = this.metadata.Weight;
            this.Size = this.metadata.Size;
            // Base defence is always 0, so defence comes from equipment alone.
            this.Defence = 0;
            this.LandingImpactRange = metadata.RImpactRange;
            this.LandingImpactToHight = metadata.RImpact1;
            this.LandingImpactToSame = metadata.RImpact2;
            this.LandingImpactToLow = metadata.RImpact3;

            // Equip Plus
            this.Hp += this.EquipHp;
            this.Attack += this.EquipAttack;
            this.Defence += this.EquipDefence;
            this.Size += this.EquipSize;
            this.Speed += this.EquipSpeed;
            this.Push += this.EquipPush;
            this.Weight += this.EquipWeight;
            this.LandingImpactRange += this.EquipLandingImpactRange;
            this.LandingImpactToHight += this.EquipLandingImpactToHight;
            this.LandingImpactToSame += this.EquipLandingImpactToSame;
            this.LandingImpactToLow += this.EquipLandingImpactToLow;
		}

        /// <summary>
        /// metadata ( pieceMetadata ) 에서 목록출력에 사용할 이름 데이터를 반환한다
        /// </summary>
        public string GetName()
        {
            if(pieceMetadata != null)
            {
                // A piece card shows the piece's name rather than the character it awakens into.
                return pieceMetadata.Name.GetText();
            }
            else if (metadata == null || metadata.Name == null)
            {
                return string.Empty;
            }
            return metadata.Name.GetText() ;
        }

        /// <summary>
        /// metadata 에서 설명 데이터를 반환한다
        /// </summary>
        public string GetExplane()
        {  
            if (pieceMetadata != null)
            {
                // 특수조각 나타나서 설명을 강제 붙임
                string additionalMessage = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 329)).GetText();

                return metadata.Explain == null ? additionalMessage : additionalMessage + "\n\n" + metadata.Explain.GetText();
            }
            return metadata.Explain == null ? string.Empty : metadata.Explain.GetText();
        }

        public Spine.Unity.SkeletonDataAsset GetWeponSkeletonDataAsset()
        {
            Metadata.Card weaphonMetadata = this.GetWeaphonMetadata();
            // Uses the character's own weapon spine when no weapon is equipped.
            return weaphonMetadata == null ? this.metadata.GetWeaponSpineData() : weaphonMetadata.GetWeaponSpineData();
        }

        public Metadata.Skill GetCharacterSkill()
        {
            return this.metadata.Skill;
        }

        public Metadata.Skill GetAwakeSkill()
        {
            return this.awakeSkill;
        }

        public Metadata.Skill GetLifeSkill()
        {
            return null;
        }

        public Metadata.Skill GetWeaponSkill()
        {
            Metadata.Card weaphonMetadata = this.GetWeaphonMetadata();
            return weaphonMetadata == null ? null : weaphonMetadata.Skill;
        }

        public Metadata.Skill GetArmorSkill()
        {
            // armor skill
            Metadata.Card armorMetadata = this.GetArmorMetadata();
            return armorMetadata == null ? null : armorMetadata.Skill;
        }

        public Metadata.Skill GetAccessorySkill()
        {
            // Accessory Skill
            Metadata.Card accessoryMetadata = this.GetAccessoryMetadata();
            return accessoryMetadata == null ? null : accessoryMetadata.Skill;
        }

        public Metadata.Skill GetBookSkillMetadata()
        {
            // Book Skill
            Metadata.Card bookMetadata = this.GetBookMetadata();
            return bookMetadata == null ? null : bookMetadata.Skill;
        }

        public Metadata.Card GetWeaphonMetadata()
        {
            return this.Weaphon == null ? null : this.Weaphon.metadata;
        }

        public Metadata.Card GetArmorMetadata()
        {
            return this.Armor == null ? null : this.Armor.metadata;
        }

        public Metadata.Card GetAccessoryMetadata()
        {
            return this.Accessory == null ? null : this.Accessory.metadata;
        }

        public Metadata.Card GetBookMetadata()
        {
            return this.Book == null ? null : this.Book.metadata;
        }

        /// <summary>
        /// Returns progress toward the next level from 0 to 1, or 0 at the player's level cap or
        /// before user level data loads.
        /// </summary>
        public float GetExpRate()
        {
            if(UserDataManager.Instance.UserLevelData == null)
            {
                return 0f;
            }

            // 만렙이면 0 반환
            if (this.Level >= UserDataManager.Instance.UserLevelData.PiratesLv)
            {
                return 0f;
            }

            int minExp = GetMinExpByLevel(this.Level);
            // The next level's minimum experience is the upper bound of the current level.
            int maxExp = GetMinExpByLevel(this.Level + 1);

            return Util.Math.ValueToRate(minExp, maxExp, this.schemadata.Exp);
        }

        public float GetDisplayAttack()
        {
            // Display scaling only; stored stats are unchanged.
            return this.Attack * 3.1f;
        }

        public float GetDisplayHP()
        {
            return this.Hp * 0.24f;
        }

        public float GetDisplayEquipAttack()
        {
            return this.EquipAttack * 3.1f;
        }

        public float GetDisplayEquipHP()
        {
            return this.EquipHp * 0.24f;
        }

        public float GetDisplayWeight()
        {
            // A heavier card shows a lower value; weight equal to MaxWeight shows 0.
            return 1.0f - (this.Weight / Config.PirateStatus.MaxWeight);
        }

        public float GetDisplayPush()
        {
            return this.Push / Config.PirateStatus.MaxPush;
        }

        public float GetDisplaySpeed()
        {
            return this.Speed / Config.PirateStatus.MaxSpeed;
        }

        /// <summary>
        /// Builds a client-side card (UID 0) at the minimum experience for a level; rank is added
        /// to the base rank in Refresh.
        /// </summary>
        public static Card GenerateDataWithSchemaData(int id, int level, int rank = 0)
        {
            Schema.Data.Character schemaData = new Schema.Data.Character();

            schemaData.UID = 0;
            schemaData.Id = id;
            schemaData.Exp = Card.GetMinExpByLevel(level);
            schemaData.Rank = rank;

            Card cardData = new Card();
            cardData.Init(schemaData);
            return cardData;
        }

        // def
        public static int GetLevelByExp(int exp)
        {
            System.Collections.ArrayList exps = TableDataManager.GetMetadatas<Metadata.Exp>();
            int level = 0;

            foreach (Metadata.Exp e in exps)
            {
                if (e.Total > exp)
                {
                    break;
                }

                level++;
            }

            return level;
        }

        public static int GetMinExpByLevel(int level)
        {
            // Level 0 maps to 1 instead of a table lookup.
            if (level == 0)
            {
                return 1;
            }

            return TableDataManager.GetMetadata<Metadata.Exp>(level).Total;
        }

        public static int GetMaxExpByLevel(int level)
        {
            return TableDataManager.GetMetadata<Metadata.Exp>(level + 1).Total;
        }


        public static float CalcMainStat(float stat, int level)
        {
            // Adds 4% of the base per level above 1; e.g. 100 at level 5 gives 100 + 100*0.04*4 =
            // 116.
            return stat + stat * 0.04f * (level - 1);
        }


        public static float CalcSubStat(float stat, int level)
        {
            // Adds 2% per level above 1; e.g. 100 at level 5 gives 108.
            return stat + stat * 0.02f * (level - 1);
        }
        
        /// <summary>
        /// Same as the instance GetExpRate, but works from raw experience; the level comes from the
        /// truncated integer value.
        /// </summary>
        public static float GetExpRate(float exp)
        {
            int level = Card.GetLevelByExp((int)exp);

            if (UserDataManager.Instance.UserLevelData == null)
            {
                return 0f;
            }

            // 만렙이면 0 반환
            if (level >= UserDataManager.Instance.UserLevelData.PiratesLv)
            {
                return 0f;
            }

            int minExp = GetMinExpByLevel(level);
            int maxExp = GetMinExpByLevel(level + 1);

            return Util.Math.ValueToRate(minExp, maxExp, exp);
        }
	}
}

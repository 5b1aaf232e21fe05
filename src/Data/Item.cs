/*
 * Wraps one server character record that describes an equipment or piece card, joins it with its
 * card table row and derives the final stats. Init (or CopyInit, which first clones the record)
 * resolves the metadata and swaps a piece row for the card it points to. Refresh then marks the
 * source and calls RefreshStat. SetLevel and SetRank write the new value into both this record and
 * the owning card's record before recomputing stats, so the two stay in step.
 * GenerateDataWithSchemaData builds a client-side item from an id alone.
 */
using Enums;
using static Enums.CardMeta;
using Schema.Data;
using System.Collections.Generic;
using Schema.Enums;
using static ResourceManagerNew;
using UI;
using Metadata;

namespace Data
{
    /// <summary>
    /// 아이템 정보 
    /// </summary>
    public class Item : Data
    {
        public Schema.Data.Character schemadata;                            // 서버에서 받아 오는 데이터
        public Card OwnerData;                              // Attach된 Card

        [LoadResource]
        public Metadata.Card metadata;                      // 메타 데이타
        [LoadResource]
        public Metadata.Card pieceMetadata;                 // 조각 메타 데이타
        public Metadata.AccessoryLv accLevelMetadata;       // Table Acc.Lv
        public Metadata.EquipmentLv equipLevelMetadata;     // Table Armor/Weapon.Lv
        public Enums.CardMeta.Source Source;

        public float Hp;                                    // 실제 HP
        public float Attack;                                // 실제 Attack
        public float AddAttck;                              // 강화로 오르는 Attack
        public float AddHp;                                 // 강화로 오르는 Hp
        public float Size;                                  // 실제 Size
        public float Speed;                                 // 실제 Speed
        public float Push;                                  // 실제 Push
        public float Weight;                                // 실제 Weight
        public float LandingImpactRange;                    // 실제 착수 충격 반경
        public float LandingImpactToHight;                  // 실제 착수 충격(높은 곳)
        public float LandingImpactToSame;                   // 실제 착수 충격(같은 곳)
        public float LandingImpactToLow;                    // 실제 착수 충격(낮은 곳)

        /// <summary>
        /// Shared comparer instance used to sort items by GetRank, lowest rank first.
        /// </summary>
        public static GradeComparer GradeCompare = new GradeComparer();
        /// <summary>
        /// Evolution row for the current weapon or armor rank. RefeshRank sets it to null for
        /// accessories and leaves it as is for other card types.
        /// </summary>
        public Metadata.EquipEvolution EquipRank;           // Table EquipRanks

        public class GradeComparer : IComparer<Item>
        {
            /// <summary>
            /// Compares by GetRank, which for weapons also reloads EquipRank on each item, so
            /// sorting touches that field.
            /// </summary>
            public int Compare(Item pA, Item pB)
            {
                return pA.GetRank().CompareTo(pB.GetRank());
            }
        }

        public override bool Init(object schemadata, object addData = null)
        {
            // The owner is assigned before any check, so a failed call still replaces OwnerData;
            // an addData that is not a Card leaves it null.
            this.OwnerData = addData as Card;
            if (schemadata == null)
            {
                Util.Debug.LogError("param schemaData is null");

                return false;
            }
            this.schemadata = schemadata as Schema.Data.Character;
            if (this.schemadata == null)
            {
                Util.Debug.LogError("Try to InitCardData by" + schemadata.GetType().ToString());

                return false;
            }

            // The record Id selects the card row; without that row no stat can be derived, so Init
            // fails.
            this.metadata = TableDataManager.GetMetadata<Metadata.Card>(this.schemadata.Id);
            if (this.metadata == null)
            {
                Util.Debug.LogError("metadata is null");
                return false;
            }

            // A piece row is kept in pieceMetadata for its name and stack rules, while metadata is
            // replaced by the card whose id is the piece's RangeAttackRange cast to int, so stats
            // come from that card.
            if (this.metadata.CharType == CardType.Piece)
            {
                this.pieceMetadata = metadata;
                this.metadata = TableDataManager.GetMetadata<Metadata.Card>((int)this.metadata.RangeAttackRange);
            }

            // Refresh decides the source from UID and recomputes every stat.
            return Refresh();
        }

        /// <summary>
        /// Builds a fresh record from the listed fields of the given one and initialises from that,
        /// so later SetLevel or SetRank calls change the copy and the owner's record but not the
        /// object passed in.
        /// </summary>
        public bool CopyInit(object schemadata, object addData = null)
        {
            if (schemadata == null)
            {
                Util.Debug.LogError("param schemaData is null");
                return false;
            }

            var data = schemadata as Schema.Data.Character;
            Schema.Data.Character newData = new Schema.Data.Character();
            newData.UID = data.UID;
            newData.Accessory = data.Accessory;
            newData.AccLv = data.AccLv;
            newData.AccRank = data.AccRank;
            newData.Armor = data.Armor;
            newData.ArmorLv = data.ArmorLv;
            newData.ArmorRank = data.ArmorRank;
            newData.Awake = data.Awake;
            newData.Count = data.Count;
            newData.Exp = data.Exp;
            newData.Favorite = data.Favorite;
            newData.Id = data.Id;
            newData.Level = data.Level;
            newData.PreAwake = data.PreAwake;
            newData.Rank = data.Rank;
            newData.Skin = data.Skin;
            newData.Transcendence = data.Transcendence;
            newData.Weapon = data.Weapon;
            newData.WeaponLv = data.WeaponLv;
            newData.WeaponRank = data.WeaponRank;
            return Init(newData, addData);
        }

        public override bool Refresh(int trainExp = 0)
        {
            // UID 0 marks a record made on the client, such as those from
            // GenerateDataWithSchemaData; any other UID means it came from the server.
            if (this.schemadata.UID == 0)
            {
                this.Source = Enums.CardMeta.Source.Client;
            }
            else
            {
                this.Source = Enums.CardMeta.Source.Server;
            }

            this.RefreshStat();
            return true;
        }
        
        /// <summary>
        /// Each equipment type stores its level in its own field. Every other card type reports 0,
        /// which RefreshStat treats as no level bonus.
        /// </summary>
        public int GetLevel()
        {
            switch (this.metadata.CharType)
            {
                case CardType.Weapon:
                    return this.schemadata.WeaponLv;
                case CardType.Armor:
                    return this.schemadata.ArmorLv;
                case CardType.Accessory:
                    return this.schemadata.AccLv;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only weapon, armor and accessory types are written; other types go straight to the stat
        /// refresh unchanged.
        /// </summary>
        public void SetLevel(int level)
        {
            switch (this.metadata.CharType)
            {
                case CardType.Weapon:
                    this.schemadata.WeaponLv = level;
                    // The owner card's record is updated too, so the equipped copy shows the same
                    // level.
                    if (this.OwnerData != null)
                        this.OwnerData.schemadata.WeaponLv = level;
                    break;
                case CardType.Armor:
                    this.schemadata.ArmorLv = level;
                    if (this.OwnerData != null)
                        this.OwnerData.schemadata.ArmorLv = level;
                    break;
                case CardType.Accessory:
                    this.schemadata.AccLv = level;
                    if (this.OwnerData != null)
                        this.OwnerData.schemadata.AccLv = level;
                    break;
            }

            RefreshStat();
        }
        /// <summary>
        /// Reloads EquipRank from the rank stored for weapons or armor. Accessories have no
        /// evolution row, and other types keep their previous value.
        /// </summary>
        void RefeshRank()
        {
            switch (this.metadata.CharType)
            {
                case CardType.Weapon:
                    this.EquipRank = TableDataManager.GetMetadata<EquipEvolution>(this.schemadata.WeaponRank);
                    break;
                case CardType.Armor:
                    this.EquipRank = TableDataManager.GetMetadata<EquipEvolution>(this.schemadata.ArmorRank);
                    break;
                case CardType.Accessory:
                    this.EquipRank = null;
                    break;
            }
        }
        public void SetRank(int rank)
        {
            switch (this.metadata.CharType)
            {
                case CardType.Weapon:
                    this.schemadata.WeaponRank = rank;
                    if (this.OwnerData != null)
                        this.OwnerData.schemadata.WeaponRank = rank;
                    // Looked up at once so EquipRank is current even before RefreshStat runs.
                    this.EquipRank = TableDataManager.GetMetadata<Metadata.EquipEvolution>(rank);
                    break;
                case CardType.Armor:
                    this.schemadata.ArmorRank = rank;
                    if (this.OwnerData != null)
                        this.OwnerData.schemadata.ArmorRank = rank;
                    this.EquipRank = TableDataManager.GetMetadata<Metadata.EquipEvolution>(rank);
                    break;
                // Accessories store only the rank number; RefeshRank clears EquipRank during the
                // refresh that follows.
                case CardType.Accessory:
                    this.schemadata.AccRank = rank;
                    if (this.OwnerData != null)
                        this.OwnerData.schemadata.AccRank = rank;
                    break;
            }

            RefreshStat();
        }
        /// <summary>
        /// Returns the stored rank for the card's type and falls back to the table rank when the
        /// stored value is 0.
        /// </summary>
        public int GetRank()
        {
            int rank = 0;
            switch (this.metadata.CharType)
            {
                case CardType.Weapon:

                    rank = this.schemadata.WeaponRank;
                    // Only the weapon branch also reloads EquipRank here.
                    this.EquipRank = TableDataManager.GetMetadata<EquipEvolution>(rank);
                    break;
                case CardType.Armor:
                    rank = this.schemadata.ArmorRank;
                    break;
                case CardType.Accessory:
                    rank = this.schemadata.AccRank;
                    break;
                default:
                    rank = this.metadata.Rank;
                    break;
            }
            // Example: a weapon with WeaponRank 0 and table Rank 3 reports 3, while WeaponRank 5
            // reports 5.
            if (rank == 0)
                rank = this.metadata.Rank;
            return rank;
        }
        /// <summary>
        /// Rebuilds every stat from the tables in a fixed order: the level bonus first, then the
        /// base value scaled by the rank multiplier, then the bonus added on top.
        /// </summary>
        public void RefreshStat()
        {
            // Zeroed first so that a level-0 item or an accessory carries no bonus over from a
            // previous call.
            Hp = 0;
            Attack = 0;
            AddHp = 0;
            AddAttck = 0;

            int level = this.GetLevel();

            // Must run before the multiplier step below, which reads EquipRank.
            RefeshRank();

            if (this.metadata.CharType == CardType.Armor || this.metadata.CharType == CardType.Weapon)
            {
                int level2 = level;
               
                // Level 0 means no upgrade: AddAttck and AddHp stay 0, and equipLevelMetadata
                // keeps any earlier row.
                if(level2 != 0)
                {
                    level2 = UnityEngine.Mathf.Max(level2, 0);
                    // Clamped to the type's top level from EquipmentLv.MaxLvs; for example, level
                    // 120 with a maximum of 100 reads the level-100 row.
                    level2 = UnityEngine.Mathf.Min(level2, Metadata.EquipmentLv.MaxLvs[this.metadata.CharType]);
                    this.equipLevelMetadata = TableDataManager.GetMetadata<EquipmentLv>(new Metadata.EquipmentLv.Key(this.metadata.CharType, level2));
                    this.AddAttck = this.equipLevelMetadata.Attack;
                    this.AddHp = this.equipLevelMetadata.Hp;
                }
            }

            // Accessories take Attack and Hp straight from their level row, keyed by stance, with
            // no rank multiplier and no separate bonus.
            if (this.metadata.CharType == CardType.Accessory)
            {
                // Clamped to 1..MaxLv, so an accessory at level 0 uses the level-1 row.
                level = UnityEngine.Mathf.Max(level, 1);
                level = UnityEngine.Mathf.Min(level, Metadata.AccessoryLv.MaxLv);
                this.accLevelMetadata = TableDataManager.GetMetadata<AccessoryLv>(new Metadata.AccessoryLv.Key(this.metadata.Stance, level));
                this.Attack = this.accLevelMetadata.Attack;
                this.Hp = this.accLevelMetadata.Hp;
            }
            else
            {
                this.accLevelMetadata = null;
                // Base stats come from the card row; a missing EquipRank leaves the factor at 1.
                this.Attack = this.metadata.Attack;
                this.Hp = this.metadata.Hp;

                if (this.metadata.CharType == CardType.Weapon)
                {
                    this.Attack *= this.EquipRank == null ? 1 : this.EquipRank.WeaponAttack;
                    this.Hp *= this.EquipRank == null ? 1 : this.EquipRank.WeaponHp;
                }
                else if (this.metadata.CharType == CardType.Armor)
                {
                    this.Attack *= this.EquipRank == null ? 1 : this.EquipRank.ArmorAttack;
                    this.Hp *= this.EquipRank == null ? 1 : this.EquipRank.ArmorHp;
                }

                // The level bonus is added after scaling, so it is not multiplied: base Attack 50,
                // WeaponAttack 1.2 and AddAttck 10 give 50 × 1.2 + 10 = 70.
                this.Attack += AddAttck;
                this.Hp += AddHp;
            }

            // Physical and landing-impact values are copied from the card row for every type,
            // unaffected by level or rank.
            this.Size = this.metadata.Size;
            this.Speed = this.metadata.Speed;
            this.Push = this.metadata.Push;
            this.Weight = this.metadata.Weight;
            this.LandingImpactRange = this.metadata.RImpactRange;
            this.LandingImpactToHight = this.metadata.RImpact1;
            this.LandingImpactToSame = this.metadata.RImpact2;
            this.LandingImpactToLow = this.metadata.RImpact3;
        }
        
        /// <summary>
        /// A piece shows its own name instead of the target card's.
        /// </summary>
        public string GetName()
        {
            if(this.pieceMetadata != null)
            {
                return this.pieceMetadata.Name.GetText();
            }

            return this.metadata.Name.GetText();
        }

        /// <summary>
        /// For a piece, a system notice comes first, then a blank line and the target card's
        /// explanation if it has one. Other items return the explanation or an empty string.
        /// </summary>
        public string GetExplane()
        {
            if (this.pieceMetadata != null)
            {
                var donGongText = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, UI.UIText.KeyType.TowerDefencePieceCardIndication)).GetText();
                return this.metadata.Explain == null ? donGongText : donGongText + "\n\n" + this.metadata.Explain.GetText();
            }

            return this.metadata.Explain == null ? string.Empty : this.metadata.Explain.GetText();
        }

        /// <summary>
        /// Display values are the stored stats scaled by fixed factors: Attack 70 shows as 217 and
        /// Hp 100 as 24.
        /// </summary>
        public float GetDisplayAttack()
        {
            return Attack * 3.1f;
        }
        public float GetDisplayHP()
        {
            return Hp * 0.24f;
        }

        /// <summary>
        /// The bonus getters use the same factors as the totals, so the two agree on screen.
        /// </summary>
        public float GetDisplayAddAttack()
        {
            return AddAttck * 3.1f;
        }

        public float GetDisplayAddHP()
        {
            return AddHp * 0.24f;
        }

        /// <summary>
        /// Returns weight as a negative fraction of Config.ItemStatus.MaxWeight: weight 30 with a
        /// maximum of 100 gives -0.3.
        /// </summary>
        public float GetDisplayWeight()
        {
            return this.Weight / Config.ItemStatus.MaxWeight * -1;
        }
        /// <summary>
        /// Push and speed are shown as plain fractions of their configured maximums.
        /// </summary>
        public float GetDisplayPush()
        {
            return Push / Config.ItemStatus.MaxPush; 
        }

        public float GetDisplaySpeed()
        {
            return Speed / Config.ItemStatus.MaxSpeed;
        }

        public bool IsStackable()
        {
            // 조각 데이터이거나, 스택 가능 데이터일 경우
            if (this.pieceMetadata != null || this.metadata.IsStackable())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a client-side item (UID 0) from a card id. A level of -1 keeps the record's
        /// level, and a rank of -1 applies the table's default rank. Returns null when no card row
        /// resolves.
        /// </summary>
        public static Item GenerateDataWithSchemaData(int id, int level = -1, int rank = -1, Card owner = null)
        {
            Schema.Data.Character schemaData = new Schema.Data.Character();
            schemaData.UID = 0;
            schemaData.Id = id;

            Item data = new Item();
            // Init's result is not checked; the metadata test below decides success.
            data.Init(schemaData, owner);

            if(data.metadata == null)
            {
                return null;
            }

            if (level != -1)
            {
                // With an owner card, SetLevel and SetRank also write into that card's record.
                data.SetLevel(level);
            }

            if (rank != -1)
            {
                data.SetRank(rank);
            }
            else
            {
                data.SetRank(data.metadata.Rank);
            }

            // Stackable items start with a count of 1, set on the record after the stat work,
            // which does not read it.
            if (data.IsStackable())
            {
                schemaData.Count = 1;
            }

            return data;
        }
    }
}

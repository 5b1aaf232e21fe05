/*
 * Card table rows describe pirates, equipment, skins and stackable goods, with stats scaled from
 * stored integers, and they also fill static collection lists as they load. Each row's CustomLoad
 * files it under ClassFilter.All in the pirate, item or skin list according to its Collection
 * value, and a skin is also recorded against a character id. CollectionSort then orders the pirate
 * and item All lists by CollNum and adds filtered copies for Red, Blue, Green and Gray, plus Armor
 * and Accessory for items. ClearCollectionList empties every list so loading can start again. Art
 * is fetched from asset bundles on first request and cached in instance fields.
 */
namespace Metadata
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using UnityEngine;

    public class Card : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        [Text.TextTableAtt(Enums.TextCategory.Card, "Id")]
        public readonly Text Name;
        [Text.TextTableAtt(Enums.TextCategory.CardExplain, "Id")]
        public readonly Text Explain;
        public readonly int Rank;
        public readonly Enums.CardMeta.ClassType Class;
        [Metadata.List(new string[] {
            "Group1",
            "Group2",
            "Group3",
            "Group4",
            "Group5"})]
        public readonly string[] Groups;
        public readonly Enums.CardMeta.CollectionType Collection;
        public readonly int CollNum;
        /// <summary>
        /// The stored value is multiplied by 0.01 during load, so a cell of 120 becomes 1.2; the
        /// other 0.01 fields below scale the same way.
        /// </summary>
        [Metadata.MultiPly(0.01f)]
        public readonly float Size;
        public readonly string Skeleton;
        public readonly string SubSpine;
        public readonly Enums.CardMeta.InventoryType Inventory;
        public readonly Enums.CardMeta.CardType CharType;
        public readonly string WeaponSkeleton;
        public readonly Enums.CardMeta.Stance Stance;
        public readonly int RangeAttackPeriod;
        public readonly Enums.CardMeta.AI AI;
        public readonly int Cost;
        [ResourceManagerNew.LoadResource]
        public readonly Skill Skill;
        [ResourceManagerNew.LoadResource]
        public readonly Skill S_Skill0;
        [ResourceManagerNew.LoadResource]
        public readonly Skill S_Skill1;
        [ResourceManagerNew.LoadResource]
        public readonly Skill S_Skill2;
        [ResourceManagerNew.LoadResource]
        public readonly Skill S_Skill3;
        [ResourceManagerNew.LoadResource]
        public readonly Skill S_Skill4;
        [ResourceManagerNew.LoadResource]
        public readonly Skill A_Skill0;
        [ResourceManagerNew.LoadResource]
        public readonly Skill A_Skill1;
        [ResourceManagerNew.LoadResource]
        public readonly Skill A_Skill2;
        [ResourceManagerNew.LoadResource]
        public readonly Skill A_Skill3;
        [ResourceManagerNew.LoadResource]
        public readonly Skill A_Skill4;
        [Metadata.MultiPly(0.01f)]
        public readonly float Attack;
        public readonly int Hp;
        [Metadata.MultiPly(0.01f)]
        public readonly float Speed;
        /// <summary>
        /// Push uses the finer factor 0.001, so a cell of 1500 becomes 1.5.
        /// </summary>
        [Metadata.MultiPly(0.001f)]
        public readonly float Push;
        [Metadata.MultiPly(0.01f)]
        public readonly float Weight;
        [Metadata.MultiPly(0.01f)]
        public readonly float RImpactRange;
        [Metadata.MultiPly(0.01f)]
        public readonly float RImpact1;
        [Metadata.MultiPly(0.01f)]
        public readonly float RImpact2;
        [Metadata.MultiPly(0.01f)]
        public readonly float RImpact3;
        /// <summary>
        /// Reused as a card id: for a Piece it holds the origin card's Id (see
        /// GetPieceOriginMetadata), and for a Skin it holds the character card's Id (see
        /// CustomLoad); the ObscuredInt is converted to int where those calls need one.
        /// </summary>
        public readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RangeAttackRange = 0;
        public readonly int PER;
        public readonly int Drop;
        /// <summary>
        /// Cached Spine assets, null until the matching Get...SpineData call loads them.
        /// </summary>
        protected global::Spine.Unity.SkeletonDataAsset CharacterSpineData;
        protected global::Spine.Unity.SkeletonDataAsset CharacterSubSpineData;
        protected global::Spine.Unity.SkeletonDataAsset WeaponSpineData;
        public const float AttackDisplayRate = 3.1f;
        public const float HPDisplayRate = 0.24f;
        /// <summary>
        /// Sprite caches filled by GetCharacterSpriteAsset and GetWeaponSpriteAsset; because they
        /// are public, setting one back to null makes the next call load it again.
        /// </summary>
        public Sprite CharacterSprite;
        public Sprite WeaponSprite;
        /// <summary>
        /// Shared by every Card and keyed by ClassFilter. CustomLoad fills only the All entry, and
        /// the other entries exist only after CollectionSort; SkinCollection never receives
        /// filtered entries there.
        /// </summary>
        public static SortedList<Enums.CardMeta.ClassFilter, List<Card>> PirateColletion = new SortedList<Enums.CardMeta.ClassFilter, List<Card>>();
        public static SortedList<Enums.CardMeta.ClassFilter, List<Card>> ItemCollection = new SortedList<Enums.CardMeta.ClassFilter, List<Card>>();
        public static SortedList<Enums.CardMeta.ClassFilter, List<Card>> SkinCollection = new SortedList<Enums.CardMeta.ClassFilter, List<Card>>();
        /// <summary>
        /// Maps a character card id to the Ids of the skin cards registered for it, with no
        /// duplicates.
        /// </summary>
        public static Dictionary<int, List<int>> CharacterSkinList = new Dictionary<int, List<int>>();
        /// <summary>
        /// A single shared comparer that CollectionSort uses for both the pirate and item lists.
        /// </summary>
        private static CollectionCompairer collectionCompairer = new CollectionCompairer();
        internal object metadata;

        public Card()
        {
        }

        /// <summary>
        /// True for the five stackable card types, Scroll, Piece, Exp, RandomBox and SkillBook, and
        /// false for every other type, including Pirate.
        /// </summary>
        public bool IsStackable()
        {
            return ((((CharType == Enums.CardMeta.CardType.Scroll) || (CharType == Enums.CardMeta.CardType.Piece)) || ((CharType == Enums.CardMeta.CardType.Exp) || (CharType == Enums.CardMeta.CardType.RandomBox))) || (CharType == Enums.CardMeta.CardType.SkillBook));
        }

        /// <summary>
        /// Builds one display line of group names. Output follows CardGroupName table order, not
        /// the order of Groups, and each match is followed by a space. A newline is added only when
        /// at least one group matched. With Groups listing B before A and the table holding A then
        /// B, the result is A's text, a space, B's text, a space and a newline. A group listed
        /// twice in Groups is emitted twice. Each text is looked up in the CardGroup text category
        /// by the row's Text number.
        /// </summary>
        public string GetGroupsText()
        {
            string str = string.Empty;
            ArrayList metadatas = TableDataManager.GetMetadatas<CardGroupName>();
            bool flag = false;
            foreach (CardGroupName current in metadatas)
            {
                for (int i = 0; i < this.Groups.Length; i++)
                {
                    if ((this.Groups[i].CompareTo(current.Name) == 0))
                    {
                        str = str + TableDataManager.GetMetadata<Text>(new Text.Key(Enums.TextCategory.CardGroup, current.Text)).GetText();
                        str = str + " ";
                        flag = true;
                    }
                }
            }
            if ((flag == true))
            {
                str = str + "\n";
            }
            return str;
        }

        /// <summary>
        /// Loads the asset named by Skeleton from spine.unity3d on the first call and caches it. If
        /// the load fails or returns another type, the `as` cast leaves the cache null, so each
        /// later call tries again.
        /// </summary>
        public global::Spine.Unity.SkeletonDataAsset GetCharacterSpineData()
        {
            if ((this.CharacterSpineData == null))
            {
                this.CharacterSpineData = (ResourceManagerNew.Instance.Load("spine.unity3d", this.Skeleton)) as global::Spine.Unity.SkeletonDataAsset;
            }
            return this.CharacterSpineData;
        }

        /// <summary>
        /// Same lazy pattern, keyed by SubSpine.
        /// </summary>
        public global::Spine.Unity.SkeletonDataAsset GetCharacterSubSpineData()
        {
            if ((this.CharacterSubSpineData == null))
            {
                this.CharacterSubSpineData = (ResourceManagerNew.Instance.Load("spine.unity3d", this.SubSpine)) as global::Spine.Unity.SkeletonDataAsset;
            }
            return this.CharacterSubSpineData;
        }

        /// <summary>
        /// Same lazy pattern, keyed by WeaponSkeleton.
        /// </summary>
        public global::Spine.Unity.SkeletonDataAsset GetWeaponSpineData()
        {
            if ((this.WeaponSpineData == null))
            {
                this.WeaponSpineData = (ResourceManagerNew.Instance.Load("spine.unity3d", this.WeaponSkeleton)) as global::Spine.Unity.SkeletonDataAsset;
            }
            return this.WeaponSpineData;
        }

        /// <summary>
        /// Returns the card a Piece comes from, using the Id stored in RangeAttackRange. It returns
        /// null for a null argument or any non-Piece card; when that Id is absent, it returns
        /// whatever GetMetadata returns.
        /// </summary>
        public static Card GetPieceOriginMetadata(Card metadata)
        {
            if ((metadata == null))
            {
                return null;
            }
            if ((metadata.CharType != Enums.CardMeta.CardType.Piece))
            {
                return null;
            }
            return TableDataManager.GetMetadata<Card>((int)metadata.RangeAttackRange);
        }

        /// <summary>
        /// Builds runtime data for a stored character. A pirate card becomes a Data.Card; every
        /// other type becomes an item. It returns null if the Id is not in the table.
        /// </summary>
        public static object GenerateDataFromSchemaData(Schema.Data.Character schema)
        {
            Card metadata = TableDataManager.GetMetadata<Card>(schema.Id);
            if ((metadata == null))
            {
                return null;
            }
            object data = null;
            if ((metadata.CharType == Enums.CardMeta.CardType.Pirate))
            {
                data = new Data.Card();
                ((Data.Card)data).Init(schema, null);
            }
            else
            {
                data = new Data.Item();
                ((Data.Item)data).Init(schema, null);
            }
            return data;
        }

        public static void Unbind()
        {
        }

        /// <summary>
        /// Empties all four static lists. This is required before rows are loaded again, because
        /// CustomLoad appends and CollectionSort uses SortedList.Add, which throws on a key already
        /// present.
        /// </summary>
        public static void ClearCollectionList()
        {
            PirateColletion.Clear();
            ItemCollection.Clear();
            SkinCollection.Clear();
            CharacterSkinList.Clear();
        }

        /// <summary>
        /// The first skin for a character creates its list. Later calls append only skin ids not
        /// yet present, so repeating a pair changes nothing.
        /// </summary>
        public static void AddCharacterSkin(int charId, int skinId)
        {
            List<int> list;
            if (!CharacterSkinList.TryGetValue(charId, out list))
            {
                list = new List<int>();
                list.Add(skinId);
                CharacterSkinList.Add(charId, list);
                return;
            }
            if (list.Contains(skinId) == false)
            {
                list.Add(skinId);
            }
        }

        /// <summary>
        /// Returns null when the character has no skins. Otherwise it returns the shared list
        /// itself, so changing it changes the registry.
        /// </summary>
        public static List<int> GetCharacterSkin(int charId)
        {
            List<int> list = null;
            CharacterSkinList.TryGetValue(charId, out list);
            return list;
        }

        /// <summary>
        /// Runs once per loaded row. Rows with Collection None are skipped, and Collection values
        /// other than Pirate, Equip and Skin are ignored. Every other row is appended, in load
        /// order, to the All list of its collection, and that list is created on first use. A skin
        /// also registers its Id under the character id held in RangeAttackRange.
        /// </summary>
        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            if ((this.Collection == Enums.CardMeta.CollectionType.None))
            {
                return;
            }
            if ((this.Collection == Enums.CardMeta.CollectionType.Pirate))
            {
                if ((PirateColletion.ContainsKey(Enums.CardMeta.ClassFilter.All) == false))
                {
                    PirateColletion.Add(Enums.CardMeta.ClassFilter.All, new List<Card>());
                }
                PirateColletion[Enums.CardMeta.ClassFilter.All].Add(this);
                return;
            }
            if ((this.Collection == Enums.CardMeta.CollectionType.Equip))
            {
                if ((ItemCollection.ContainsKey(Enums.CardMeta.ClassFilter.All) == false))
                {
                    ItemCollection.Add(Enums.CardMeta.ClassFilter.All, new List<Card>());
                }
                ItemCollection[Enums.CardMeta.ClassFilter.All].Add(this);
                return;
            }
            if ((this.Collection == Enums.CardMeta.CollectionType.Skin))
            {
                if ((SkinCollection.ContainsKey(Enums.CardMeta.ClassFilter.All) == false))
                {
                    SkinCollection.Add(Enums.CardMeta.ClassFilter.All, new List<Card>());
                }
                SkinCollection[Enums.CardMeta.ClassFilter.All].Add(this);
                AddCharacterSkin(this.RangeAttackRange, this.Id);
            }
        }

        /// <summary>
        /// Must run after all rows are loaded, and after ClearCollectionList when reloading. It
        /// reads the pirate and item All lists directly, so if either is missing it throws
        /// KeyNotFoundException, and its Add calls throw if the filtered keys already exist.
        /// Sorting is ascending by CollNum. The filtered lists are snapshots of the sorted All
        /// list, so cards added later appear only in All.
        /// </summary>
        public static void CollectionSort()
        {
            PirateColletion[Enums.CardMeta.ClassFilter.All].Sort(collectionCompairer);
            PirateColletion.Add(Enums.CardMeta.ClassFilter.Red, GetFilteredList(Enums.CardMeta.ClassFilter.Red, PirateColletion[Enums.CardMeta.ClassFilter.All]));
            PirateColletion.Add(Enums.CardMeta.ClassFilter.Blue, GetFilteredList(Enums.CardMeta.ClassFilter.Blue, PirateColletion[Enums.CardMeta.ClassFilter.All]));
            PirateColletion.Add(Enums.CardMeta.ClassFilter.Green, GetFilteredList(Enums.CardMeta.ClassFilter.Green, PirateColletion[Enums.CardMeta.ClassFilter.All]));
            PirateColletion.Add(Enums.CardMeta.ClassFilter.Gray, GetFilteredList(Enums.CardMeta.ClassFilter.Gray, PirateColletion[Enums.CardMeta.ClassFilter.All]));
            ItemCollection[Enums.CardMeta.ClassFilter.All].Sort(collectionCompairer);
            ItemCollection.Add(Enums.CardMeta.ClassFilter.Red, GetFilteredList(Enums.CardMeta.ClassFilter.Red, ItemCollection[Enums.CardMeta.ClassFilter.All]));
            ItemCollection.Add(Enums.CardMeta.ClassFilter.Blue, GetFilteredList(Enums.CardMeta.ClassFilter.Blue, ItemCollection[Enums.CardMeta.ClassFilter.All]));
            ItemCollection.Add(Enums.CardMeta.ClassFilter.Green, GetFilteredList(Enums.CardMeta.ClassFilter.Green, ItemCollection[Enums.CardMeta.ClassFilter.All]));
            ItemCollection.Add(Enums.CardMeta.ClassFilter.Gray, GetFilteredList(Enums.CardMeta.ClassFilter.Gray, ItemCollection[Enums.CardMeta.ClassFilter.All]));
            ItemCollection.Add(Enums.CardMeta.ClassFilter.Armor, GetFilteredList(Enums.CardMeta.ClassFilter.Armor, ItemCollection[Enums.CardMeta.ClassFilter.All]));
            ItemCollection.Add(Enums.CardMeta.ClassFilter.Accessory, GetFilteredList(Enums.CardMeta.ClassFilter.Accessory, ItemCollection[Enums.CardMeta.ClassFilter.All]));
        }

        /// <summary>
        /// Loads the sprite named by Skeleton from coin_illust.unity3d on the first call. A failed
        /// load is replaced by ResourceManagerNew.Instance.UnvisibleEmptyImage, which is then
        /// cached, so the load is not retried.
        /// </summary>
        internal Sprite GetCharacterSpriteAsset()
        {
            if ((CharacterSprite == null))
            {
                CharacterSprite = ResourceManagerNew.Instance.Load<Sprite>(("coin_illust.unity3d"), (this.Skeleton));
                if ((CharacterSprite == null))
                {
                    CharacterSprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
            }
            return this.CharacterSprite;
        }

        /// <summary>
        /// Same pattern as GetCharacterSpriteAsset, keyed by WeaponSkeleton.
        /// </summary>
        internal Sprite GetWeaponSpriteAsset()
        {
            if ((WeaponSprite == null))
            {
                WeaponSprite = ResourceManagerNew.Instance.Load<Sprite>(("coin_illust.unity3d"), (this.WeaponSkeleton));
                if ((WeaponSprite == null))
                {
                    WeaponSprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
            }
            return this.WeaponSprite;
        }

        /// <summary>
        /// Returns a new list holding, in order, the cards that Enums.CardMeta.IsCulledByFilter
        /// does not cull for the given filter; the source list is left unchanged.
        /// </summary>
        private static List<Card> GetFilteredList(Enums.CardMeta.ClassFilter filter, List<Card> curCollectonList)
        {
            List<Card> list = new List<Card>();
            for (int i = 0; (i < curCollectonList.Count); i++)
            {
                if ((Enums.CardMeta.IsCulledByFilter(filter, curCollectonList[i]) == false))
                {
                    list.Add(curCollectonList[i]);
                }
            }
            return list;
        }

        private class CollectionCompairer : IComparer<Card>
        {
            public CollectionCompairer()
            {
            }

            /// <summary>
            /// Orders ascending by CollNum. List.Sort is not stable, so cards with equal CollNum
            /// may end up in any order.
            /// </summary>
            public int Compare(Card x, Card y)
            {
                return x.CollNum.CompareTo(y.CollNum);
            }
        }
    }
}

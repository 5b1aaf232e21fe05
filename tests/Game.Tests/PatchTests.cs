using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The patch scene from the start: the bundles it downloads, the tables it loads, the user's
    /// data it synchronizes, and the port it enters.
    /// </summary>
    public class PatchTests
    {
        [Fact]
        public void ThePatchDownloadsWhatItLacksOnceLoadsTheTablesAndEntersThePort()
        {
            using (GameRun run = new GameRun())
            {
                // Static, so it is set before Play; the run creates the account.
                Accounts.NewAccountTutorialStep = 9999;
                const string patch = "until PatchScene\nwatch PatchScene/Progress\nuntil PortScene";
                string first = run.Play(patch);
                // The progress text spaces its letters out. 18 is the count the first start
                // downloads.
                Assert.Contains("~ PatchScene/Progress \"D o w n l o a d i n g.       0 /    18\"", first);
                Assert.Contains("18 /    18\"", first);
                Assert.Contains("~ PatchScene/Progress \"Loading Metadata", first);
                Assert.Contains("~ PatchScene/Progress \"Welcome!\"", first);
                Assert.Contains("loaded PortScene", first);

                // This is the same run started again, so the bundles from the first start are
                // already there and nothing is downloaded.
                string second = run.Play(patch);
                Assert.DoesNotContain("D o w n l o a d i n g", second);
                Assert.Contains("~ PatchScene/Progress \"Welcome!\"", second);
                Assert.Contains("loaded PortScene", second);
            }
        }
    }

    /// <summary>
    /// The table loader and the data rules on the tables of assets/data_tables, loaded in this
    /// process as the patch loads them.
    /// </summary>
    public class TableTests
    {
        [Fact]
        public void RowsAreFoundByTheirKeysAndLinkedOnceEveryTableIsLoaded()
        {
            Patched.Load();
            // Keys are typed: the int 1001 finds the card, but the string "1001" finds nothing.
            Metadata.Card pirate = TableDataManager.GetMetadata<Metadata.Card>(1001);
            Assert.Null(TableDataManager.GetMetadata<Metadata.Card>("1001"));
            Assert.Equal(1f, pirate.Size);

            // Links to other rows are resolved once every table is loaded, so a card points at the
            // very Skill and Card objects a lookup returns.
            Assert.Same(TableDataManager.GetMetadata<Metadata.Skill>(101), pirate.Skill);
            Assert.Same(TableDataManager.GetMetadata<Metadata.Skill>(103), pirate.A_Skill0);
            // A link the table leaves unset stays null.
            Assert.Null(pirate.S_Skill0);
            Assert.Same(TableDataManager.GetMetadata<Metadata.Card>(5002), TableDataManager.GetMetadata<Metadata.WantedRank>(1).EndReward);

            // EquipmentLv rows are keyed by type and level together, so the weapon and armor rows
            // of level 2 are distinct.
            Metadata.EquipmentLv weapon = TableDataManager.GetMetadata<Metadata.EquipmentLv>(new Metadata.EquipmentLv.Key(Enums.CardMeta.CardType.Weapon, 2));
            Metadata.EquipmentLv armor = TableDataManager.GetMetadata<Metadata.EquipmentLv>(new Metadata.EquipmentLv.Key(Enums.CardMeta.CardType.Armor, 2));
            Assert.Equal(Enums.CardMeta.CardType.Weapon, weapon.Type);
            Assert.Equal(Enums.CardMeta.CardType.Armor, armor.Type);
        }

        [Fact]
        public void ARowNamingAMissingKeyLeavesThatLinkEmptyAndTheRestLoads()
        {
            Patched.Load();
            // The loader reads from a private cache of the asset bundle. Replacing the Card entry
            // there changes what the next Load parses.
            Dictionary<string, object> cache = ((Dictionary<string, Dictionary<string, object>>)typeof(ResourceManagerNew)
                .GetField("loadedAssetBundle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ResourceManagerNew.Instance))["data_tables.unity3d"];
            string cards = File.ReadAllText(Path.Combine(Application.dataPath, "data_tables", "Card.xml"));
            // Points A_Skill0 of the row that had 103 at a skill id with no row.
            cache["Card"] = new TextAsset(cards.Replace("A_Skill0=\"103\"", "A_Skill0=\"999\""));
            try
            {
                TableDataManager.Load();
                Metadata.Card pirate = TableDataManager.GetMetadata<Metadata.Card>(1001);
                Assert.Null(pirate.A_Skill0);
                Assert.Same(TableDataManager.GetMetadata<Metadata.Skill>(101), pirate.Skill);
                Assert.NotNull(TableDataManager.GetMetadata<Metadata.Card>(1002).Skill);
                Assert.True(TableDataManager.IsLoaded);
            }
            finally
            {
                // The tables are shared by every fact in the process. The real Card table is
                // therefore restored and reloaded even when an assertion fails.
                cache.Remove("Card");
                TableDataManager.Load();
            }
        }

        [Fact]
        public void TextsAreFoundByCategoryAndIndexInTheChosenLanguage()
        {
            Patched.Load();
            Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 100));
            // The category is part of the key, so the same index under Card is a different row.
            Assert.Null(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.Card, 100)));
            Assert.Equal("Are you sure? This cannot be undone.", text.GetText(SystemLanguage.English));
            Assert.Equal("정말 하시겠습니까? 되돌릴 수 없습니다.", text.GetText(SystemLanguage.Korean));
            Assert.Equal("确定吗？此操作无法撤销。", text.GetText(SystemLanguage.Chinese));
            // Chinese reads the simplified column.
            Assert.Equal("确定吗？此操作无法撤销。", text.GetText(SystemLanguage.ChineseSimplified));
            Assert.Equal("確定嗎？此操作無法撤銷。", text.GetText(SystemLanguage.ChineseTraditional));
            // A language with no column gives an empty string, not null.
            Assert.Equal(string.Empty, text.GetText(SystemLanguage.French));

            // GetText() with no argument uses ClientOption.Instance.Language.
            ClientOption.Instance.Language = SystemLanguage.Japanese;
            Assert.Equal("本当によろしいですか？元に戻せません。", text.GetText());
            // A card's Name links to the Card text row with the card's own id.
            Assert.Same(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.Card, 1001)), TableDataManager.GetMetadata<Metadata.Card>(1001).Name);
        }

        [Fact]
        public void EveryTextTheCodeAndTheTablesNameHasARow()
        {
            Patched.Load();
            List<string> missing = new List<string>();
            System.Func<Enums.TextCategory, int, bool> has = (category, id) => TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(category, id)) != null;
            // Finds literal pairs like TextCategory.System, 100 in the sources. The look-behind
            // skips longer names ending in Category. The look-ahead skips a number followed by
            // arithmetic, since the index used is then not that literal. Hex literals are parsed
            // in base 16.
            foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "..", "src"), "*.cs", SearchOption.AllDirectories))
                foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), @"(?<![A-Za-z])(?:EnumText|Text)?Category\.(\w+)\s*,\s*(0x[0-9a-fA-F]+|\d+)\b(?!\s*[-+*/])"))
                    if (!has(System.Enum.Parse<Enums.TextCategory>(m.Groups[1].Value), System.Convert.ToInt32(m.Groups[2].Value, m.Groups[2].Value.StartsWith("0x") ? 16 : 10)))
                        missing.Add(Path.GetFileName(file) + ": " + m.Value);
            // Every SystemString value needs a System text row of the same number.
            foreach (Enums.SystemString id in System.Enum.GetValues(typeof(Enums.SystemString)))
                if (!has(Enums.TextCategory.System, (int)id))
                    missing.Add("SystemString." + id);
            // Each field marked TextTableAtt has to resolve to a text row on every loaded row of
            // its table. GetMetadatas is called through reflection because the type is known only
            // at run time, and a null list counts as no rows.
            foreach (System.Type type in typeof(Metadata.Text).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields())
                    if (field.IsDefined(typeof(Metadata.Text.TextTableAtt)))
                        foreach (object row in (System.Collections.ArrayList)typeof(TableDataManager).GetMethod("GetMetadatas").MakeGenericMethod(type).Invoke(null, null) ?? new System.Collections.ArrayList())
                            if (field.GetValue(row) == null)
                                missing.Add(type.Name + "." + field.Name);
            Assert.Empty(missing);
        }

        /// <summary>
        /// Fails at the lookup when a row is missing, rather than at a later null dereference.
        /// </summary>
        static T Row<T>(object key) where T : Metadata.Metadata
        {
            T row = TableDataManager.GetMetadata<T>(key);
            Assert.NotNull(row);
            return row;
        }

        [Fact]
        public void ACardsLevelComesFromItsExperienceAndItsStatsFromLevelRankAndEquipment()
        {
            Patched.Load();
            // Exp row n's Total is the experience where level n begins, so one less is still level
            // 1. Past the last row, the level stops at the number of Exp rows.
            Assert.Equal(1, Data.Card.GetLevelByExp(Row<Metadata.Exp>(2).Total - 1));
            Assert.Equal(2, Data.Card.GetLevelByExp(Row<Metadata.Exp>(2).Total));
            Assert.Equal(TableDataManager.GetMetadatas<Metadata.Exp>().Count, Data.Card.GetLevelByExp(int.MaxValue));

            Metadata.Card lance = Row<Metadata.Card>(1003);
            Data.Card made = Data.Card.GenerateDataWithSchemaData(1003, 3, 1);
            Assert.Equal(3, made.Level);
            // A made card's rank is its card's Rank plus the given rank. A rank above the table,
            // 10 here, stops at the last row.
            Assert.Same(Row<Metadata.Rank>(lance.Rank + 1), made.Rank);
            // Stats are base × level factor × rank: at level 3 the factor is 1.08.
            Assert.Equal(lance.Hp * 1.08f * made.Rank.Hp, made.Hp, 3);
            Assert.Equal(lance.Attack * 1.08f * made.Rank.Attack, made.Attack, 3);
            Assert.Equal(TableDataManager.GetMetadatas<Metadata.Rank>().Count, Data.Card.GenerateDataWithSchemaData(1003, 1, 10).Rank.Grade);

            Metadata.Card sword = Row<Metadata.Card>(1001);
            Data.Card owned = new Data.Card();
            // Exp row 3's Total puts this card at level 3, so the same 1.08 factor applies. An
            // owned card takes Rank row 2 as stored, not added to its card's own rank.
            Assert.True(owned.Init(new Schema.Data.Character() { UID = 7, Id = 1001, Exp = Row<Metadata.Exp>(3).Total, Rank = 2, Weapon = 2001, WeaponLv = 2, WeaponRank = 2 }));
            Assert.Same(Row<Metadata.Rank>(2), owned.Rank);
            Assert.Equal(owned.Weaphon.Attack, owned.EquipAttack, 3);
            // The weapon's stats are added after the scaling, not scaled with the card.
            Assert.Equal(sword.Attack * 1.08f * owned.Rank.Attack + owned.Weaphon.Attack, owned.Attack, 3);
            Assert.Equal(sword.Hp * 1.08f * owned.Rank.Hp + owned.Weaphon.Hp, owned.Hp, 3);
            // A weapon taken off empties the slot, so its skills and spine go with it.
            owned.schemadata.Weapon = 0;
            Assert.True(owned.Refresh());
            Assert.Null(owned.Weaphon);
            Assert.Equal(sword.Attack * 1.08f * owned.Rank.Attack, owned.Attack, 3);
            // An id with no Card row fails Init.
            Assert.False(new Data.Card().Init(new Schema.Data.Character() { Id = 999 }));
        }

        [Fact]
        public void AnItemsStatsComeFromItsRankAndLevelRows()
        {
            Patched.Load();
            Metadata.Card sword = Row<Metadata.Card>(2001);
            Metadata.EquipEvolution rank = Row<Metadata.EquipEvolution>(2);
            Metadata.EquipmentLv level = Row<Metadata.EquipmentLv>(new Metadata.EquipmentLv.Key(Enums.CardMeta.CardType.Weapon, 2));
            Data.Item weapon = Data.Item.GenerateDataWithSchemaData(2001, 2, 2);
            // Weapon stats are the card stat × the EquipEvolution percentage + the EquipmentLv row
            // of its level.
            Assert.Equal(sword.Attack * rank.WeaponAttack + level.Attack, weapon.Attack, 3);
            Assert.Equal(sword.Hp * rank.WeaponHp + level.Hp, weapon.Hp, 3);
            Metadata.EquipmentLv top = Row<Metadata.EquipmentLv>(new Metadata.EquipmentLv.Key(Enums.CardMeta.CardType.Weapon, Metadata.EquipmentLv.MaxLvs[Enums.CardMeta.CardType.Weapon]));
            // Level 99 stops at the weapon's MaxLvs row.
            Assert.Equal(sword.Attack * rank.WeaponAttack + top.Attack, Data.Item.GenerateDataWithSchemaData(2001, 99, 2).Attack, 3);

            Metadata.Card coat = Row<Metadata.Card>(3001);
            // Level 0 adds no level row.
            Data.Item armor = Data.Item.GenerateDataWithSchemaData(3001, 0, 1);
            Assert.Equal(coat.Attack * Row<Metadata.EquipEvolution>(1).ArmorAttack, armor.Attack, 3);
            Assert.Equal(coat.Hp * Row<Metadata.EquipEvolution>(1).ArmorHp, armor.Hp, 3);
            // The rank rows are percentages: a rank-1 coat keeps its card's attack.
            Assert.Equal(coat.Attack, armor.Attack, 3);

            Enums.CardMeta.Stance stance = Row<Metadata.Card>(4001).Stance;
            // Accessory stats come from the AccessoryLv row of its stance: level 0 reads row 1,
            // and 99 stops at MaxLv.
            Assert.Equal(Row<Metadata.AccessoryLv>(new Metadata.AccessoryLv.Key(stance, 1)).Attack, Data.Item.GenerateDataWithSchemaData(4001, 0).Attack, 3);
            Assert.Equal(Row<Metadata.AccessoryLv>(new Metadata.AccessoryLv.Key(stance, Metadata.AccessoryLv.MaxLv)).Hp, Data.Item.GenerateDataWithSchemaData(4001, 99).Hp, 3);
        }

        [Fact]
        public void AShipsStatsAddTheRowOfEachLevelToItsOwn()
        {
            Patched.Load();
            Metadata.Ship row = Row<Metadata.Ship>(2);
            Data.Ship ship = new Data.Ship();
            Assert.True(ship.Init(new SchemaData.Ship() { Id = 2, PowerLevel = 3, AccuracyLevel = 0, ImpactLevel = 99 }));
            // Each stat adds the ShipStat row of its own level to the ship's row, and level 0 adds
            // nothing.
            Assert.Equal(row.Power + Row<Metadata.ShipStat>(3).Power, ship.Power, 3);
            Assert.Equal(row.Accuracy, ship.Accuracy, 3);
            // ImpactLevel 99 is expected to add row 1's Impact, and a generated ship adds row 1's
            // Power.
            Assert.Equal(row.Impact + Row<Metadata.ShipStat>(1).Impact, ship.Impact, 3);
            Assert.Equal(row.Power + Row<Metadata.ShipStat>(1).Power, Data.Ship.GenerateDataWithSchemaData(2).Power, 3);
            // A ship id with no row fails Init.
            Assert.False(new Data.Ship().Init(new SchemaData.Ship() { Id = 99 }));
        }
    }
}

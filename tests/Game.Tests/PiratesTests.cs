using System;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Pirates management from the port, past the tutorial: the list and a pirate's info, favorites,
    /// equipment and its enhancing, evolution, combination, awakening, training, selling and opening
    /// coins and boxes.
    /// </summary>
    public class PiratesTests
    {
        internal const string ToManage = PortTests.ToPort + "click InPortPanel/OnManageButtonClick\nwait 2\n";
        const string ToInfo = ToManage + "click PirateCoin0\nwait 2\n";

        /// <summary>A level-10 account with gold, jewels and magic beer, holding these cards too
        /// (the last one is the newest, first in the list).</summary>
        internal static Account Player(params int[] cards)
        {
            Account account = PortTests.Player(10, 100000, 100);
            account.Currency.MagicBeer = 20;
            foreach (int id in cards)
                account.AddCard(id);
            return account;
        }

        static Schema.Data.Character Card(Account account, int uid)
        {
            return account.Cards.Find(card => card.UID == uid);
        }

        /// <summary>The slot buttons of the pirate list in the order the last dump shows them.</summary>
        static string[] Slots(string output)
        {
            string list = output.Substring(output.LastIndexOf("RightCharacterListTap"));
            MatchCollection found = Regex.Matches(list, "PirateSlot\\(Clone\\)\n *(PirateCoin\\d+)");
            string[] slots = new string[found.Count];
            for (int i = 0; i < found.Count; i++)
                slots[i] = found[i].Groups[1].Value;
            return slots;
        }

        [Fact]
        public void ThePirateListSortsAndShowsAPiratesInfo()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1003, 1001);
                Card(account, 3).Rank = 3;
                string output = run.Play(ToManage + "dump\nclick Sorts/Grade\nwait 2\ndump");
                Assert.Contains("Text \"Pirates\"", output);
                string[] slots = Slots(output);
                Assert.Equal(4, slots.Length);
                Assert.Equal("PirateCoin1", slots[0]);

                output = run.Play(ToManage + "click Sorts/Grade\nwait 2\nclick " + slots[0] + "\nwait 2\ndump");
                Assert.Contains("nameText \"Bart\"", output);
                Assert.Contains("coinImage <coin_3>", output);

                // A skill tile opens the skill's details; the awakening tile opens its awakening skills, one chosen by a tap.
                output = run.Play(ToInfo + "click pirateSkill\nwait 1\ndump\nclick UIPopup/SkillInfo/Ok\nwait 1\nclick awakeSkill\nwait 1\nclick UIPopup/SkillInfo/Awake/Slot1\nwait 1\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("Skill\n          Name \"Heavy Blow\"", dumps[1]);
                Assert.Matches("Slot0 .*\n +Name \"Axe Throw\"", dumps[2]);
                Assert.Contains("Skill\n          Name \"Rapid Shot\"", dumps[2]);
            }
        }

        [Fact]
        public void AFavoriteIsKeptAndMarkedInTheList()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001);
                string output = run.Play(ToInfo + "click OnClickPirateFavorite\nwait 1\nclick OnClickPreState\nwait 2\ndump");
                Assert.True(Card(account, 3).Favorite);
                Assert.Matches("PirateCoin0 <m_Sprite> \\[button\\]\n(?: +(?:OddSpots|EvenSpots|\\d)\n)* +Favorite\n", output);
            }
        }

        [Fact]
        public void AWeaponIsEquippedAndTheOneWornComesBack()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(2001, 2001, 1001);
                Card(account, 5).Weapon = 2002;
                string output = run.Play(ToInfo + "click OnClickPirateItemEquip\nwait 1\nclick PirateItemEquipPanel_New/List/ItemSlot(Clone)\nwait 1\n"
                    + "click CardComparePanel/OnClickEquipButton\nwait 2\ndump\nclick curPirateInfo/equipedWeaphon\nwait 1\ndump");
                Schema.Data.Character pirate = Card(account, 5);
                Assert.Equal(2001, pirate.Weapon);
                Assert.Single(account.Cards, card => card.Id == 2001);
                Assert.Single(account.Cards, card => card.Id == 2002);
                Assert.Contains("itemName \"Cutlass\"", output);
                // The worn item's card opens its card info.
                Assert.Matches("SimpleCardInfoPanel\n(?:.*\n)*? +image <weapon_2001>\n(?:.*\n)*? +Name \"Cutlass\"", output.Split("> dump")[2]);
            }
        }

        [Fact]
        public void AnItemIsEnhancedWithScrollsGoldAndJewels()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(2001);
                account.AddCard(6001).Count = 5;
                string output = run.Play(ToManage + "click OnClickItemTap\nwait 2\nclick LeftItemListOptionTap/Types/Equip\nwait 2\n"
                    + "click ItemSlot(Clone)/Slot\nwait 1\nclick SimpleCardInfoPanel/OnClickEnhanceButton\nwait 1\n"
                    + "click ItemSelectScrollPanel/List/ScrollSlot(Clone)\nwait 1\ndump\nclick ItemEnhancePanel/PreviewUp\nwait 1\ndump\nclick ItemEnhancePanel/PreviewDown\n"
                    + "click ItemEnhancePanel/PreviewDown\nwait 1\ndump\nclick Buttons/PremiumEnhance\nwait 1\nclick UIPopup/CommonOkCancelResource/Ok\nwait 4\ndump");
                Assert.Equal(2, Card(account, 3).WeaponLv);
                Assert.Equal(4, Card(account, 4).Count);
                Assert.Equal(100000 - 100, account.Currency.Gold);
                Assert.Equal(100 - 10, account.Currency.Cash);
                Assert.Equal("4", PortTests.Number(output, "haveScrollImageText"));
                // The arrows page the preview from the next level, +1, up to +2 and down to the plain item.
                string[] dumps = output.Split("> dump");
                Assert.Contains("itemName \"+1 Cutlass\"", dumps[1]);
                Assert.Contains("itemName \"+2 Cutlass\"", dumps[2]);
                Assert.DoesNotContain("+1 Cutlass", dumps[2]);
                Assert.Equal(2, Regex.Matches(dumps[3], "itemName \"Cutlass\"").Count);
            }
        }

        [Fact]
        public void APirateEvolvesWithThreeOfItsGradeAndNotWithoutThem()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001, 1001, 1001);
                string evolve = ToInfo + "click OnClickPirateEvolution\nwait 1\nclick List/PirateSlot(Clone)[0]\nclick List/PirateSlot(Clone)[1]\n"
                    + "click List/PirateSlot(Clone)[2]\nclick PirateEvolutionPanel_New/OnClickConfirm\nwait 3\ndump";
                run.Play(evolve);
                Assert.Equal(2, Card(account, 5).Rank);
                Assert.Equal(2, account.Cards.Count);
                Assert.Equal(100000 - 2000, account.Currency.Gold);

                string output = run.Play(ToInfo + "click OnClickPirateEvolution\nwait 1\ndump");
                Assert.Contains("NeedMaterial", output);
                Assert.DoesNotContain("PirateEvolutionPanel_New", output);
                Assert.Equal(2, Card(account, 5).Rank);

                // Four of grade 4 (the Evolution table's last row) make one of the top grade.
                for (int i = 0; i < 4; i++)
                    account.AddCard(1001).Rank = 4;
                run.Play(evolve);
                Assert.Equal(new[] { 5 }, account.Cards.FindAll(card => card.Rank >= 4).ConvertAll(card => card.Rank));
            }
        }

        [Fact]
        public void TwoPiratesOfAKindCombineIntoANewOne()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001, 1001);
                run.Play(ToInfo + "click OnClickPirateCombine\nwait 1\nclick List/PirateSlot(Clone)\nclick PirateCombinePanel_New/OnClickConfirm\nwait 3");
                Assert.Null(Card(account, 3));
                Assert.Null(Card(account, 4));
                Schema.Data.Character made = account.Cards.Find(card => card.UID > 4);
                Assert.Equal(1001, made.Id);
                Assert.InRange(made.Rank, 1, 2);
                Assert.Equal(100000 - 1000, account.Currency.Gold);

                // A pair of grade 4 combines for the Combine table's grade-4 gold.
                account.AddCard(1001).Rank = 4;
                account.AddCard(1001).Rank = 4;
                run.Play(ToInfo + "click OnClickPirateCombine\nwait 1\nclick List/PirateSlot(Clone)\nclick PirateCombinePanel_New/OnClickConfirm\nwait 3");
                Assert.Equal(100000 - 1000 - 4000, account.Currency.Gold);
            }
        }

        [Fact]
        public void APirateAwakensTwiceAndRollsBack()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001);
                Card(account, 3).Rank = 3;
                string awaken = "click PirateAwakePanel_New/OnClickConfirm\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 3\n";
                run.Play(ToInfo + "click OnClickPirateAwake\nwait 1\n" + awaken + awaken + "click PirateAwakePanel_New/OnClickRollback\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 3");
                Schema.Data.Character pirate = Card(account, 3);
                Assert.Equal(0, account.Currency.MagicBeer);
                Assert.Equal(100000 - 20000, account.Currency.Gold);
                Assert.Equal(0, pirate.PreAwake);
                Assert.InRange(pirate.Awake, 1, 2);

                // Bart, at grade 3 too, awakens twice to his own skills; the first shows as the old one,
                // and once the panel closes his info shows the last one.
                Schema.Data.Character bart = account.AddCard(1003);
                bart.Rank = 3;
                account.Currency.Gold = 100000;
                account.Currency.MagicBeer = 20;
                string output = run.Play(ToInfo + "click OnClickPirateAwake\nwait 1\n" + awaken + awaken + "dump\nclick PirateAwakePanel_New/OnClickClose\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\ndump");
                Assert.Equal(3, bart.Awake + bart.PreAwake);
                Assert.Contains("Name \"" + (bart.PreAwake == 1 ? "Lunge" : "Stunning Blow") + "\"", output);
                Assert.Contains("skillName \"" + (bart.Awake == 1 ? "Lunge" : "Stunning Blow") + "\"", output.Substring(output.LastIndexOf("> dump")));
                Assert.Equal(0, account.Currency.MagicBeer);
            }
        }

        [Fact]
        public void APirateTrainsInANewSlotAndCompletesOrStops()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001);
                const string toTraining = PortTests.ToPort + "click InPortPanel/OnTraningButtonClick\nwait 1\n";
                const string train = "click Slot(Clone)/Empty\nclick EmptyMenu/OnClickInsert\nwait 2\nclick PirateCoin0\nclick OnClickConfirm\nwait 3\n";
                const string remove = "click Slot(Clone)/Filled\nclick FieldMenu/OnClickRemove\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\ndump";
                string output = run.Play(toTraining + "click Locked/OnClickBuy\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\n" + train + "dump");
                Assert.Single(account.TrainingSlots);
                Assert.Equal(3, account.TrainingSlots[0].CharacterUID);
                Assert.Contains("Filled <m_Sprite> [button]", output);

                Schema.Data.TrainingSlot slot = account.TrainingSlots[0];
                slot.BeginTime -= TimeSpan.FromSeconds(400).Ticks;
                slot.ExpireTime -= TimeSpan.FromSeconds(400).Ticks;
                output = run.Play(toTraining + remove);
                Assert.Equal(0, slot.CharacterUID);
                Assert.Equal(600, Card(account, 3).Exp);
                Assert.Contains("Empty <m_Sprite> [button]", output);

                output = run.Play(toTraining + train + remove);
                Assert.Equal(0, slot.CharacterUID);
                Assert.InRange(Card(account, 3).Exp, 600, 610);
            }
        }

        [Fact]
        public void AnExpItemRaisesALevelAndASkillBookTeachesItsSkill()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001);
                account.AddCard(5003).Count = 2;
                string use = "click OnClickPirateItemUse\nwait 2\nclick ItemSlot(Clone)/Slot\nwait 1\nclick SimpleCardInfoPanel/OnClickPirateItemUseButton\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 3\n";
                run.Play(ToInfo + use);
                Assert.Equal(100, Card(account, 3).Exp);
                Assert.Equal(1, Card(account, 4).Count);

                account.Cards.Remove(Card(account, 4));
                account.AddCard(6101);
                string output = run.Play(ToInfo + use + "dump");
                Assert.Equal(6101, Card(account, 3).SkillBook);
                Assert.DoesNotContain(account.Cards, card => card.Id == 6101);
                Assert.Contains("skillName \"Rapid Shot\"", output);
            }
        }

        [Fact]
        public void APirateWearsASkinItsAccountHolds()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001, 8001);
                string output = run.Play(ToInfo + "click LeftCurrentCharacterInfoTap/OnSkinBtn\nwait 1\nclick SkinSlot(Clone)/UICoin2D[1]\nwait 1\nclick SkinListPanel/Hide\nwait 2\ndump");
                Assert.Equal(8001, Card(account, 3).Skin);
                Assert.Contains("characterImage <char_8001>", output.Substring(output.LastIndexOf("LeftCurrentCharacterInfoTap")));
            }
        }

        [Fact]
        public void APresetsOrderIsDraggedTogetherAndSaved()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1003, 1001);
                Card(account, 3).Rank = 3;
                const string slot = "drag PresetOrderPanel/Inventory/List/Slot(Clone) ";
                string output = run.Play(PortTests.ToPort + "click InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColosseum\nwait 2\nclick ColosseumInfoPanel/OnClickPresetButton\nwait 1\n"
                    + "click PresetOrderPanel/OnClickClose\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\n" + slot + "-144 144\nwait 1\n" + slot + "-288 144\nwait 1\nclick PresetOrderPanel/OnClickClose\nwait 1");
                Assert.Contains("Place at least one pirate.", output);
                Schema.Data.Preset preset = account.Presets.Find(p => p.Slot == Enums.PresetType.ColosseumAutoBattle);
                Assert.Equal(2, preset.Characters.Count);
                Assert.Equal(3, preset.Characters[1].uid);
            }
        }

        [Fact]
        public void APresetPiratesOtherCopyIsNotOfferedForThePreset()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001, 1001);
                account.Presets.Add(new Schema.Data.Preset() { Slot = Enums.PresetType.ColosseumAutoBattle, Characters = { new Schema.Data.Preset.ShipChracter() { uid = 3, tableID = 1001, lv = 1 } } });
                string output = run.Play(PortTests.ToPort + "click InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColosseum\nwait 2\nclick ColosseumInfoPanel/OnClickPresetButton\nwait 1\ndump");
                Assert.Contains("characterImage <char_1001>", output);
                Assert.DoesNotContain("characterImage <char_1001>", output.Substring(output.IndexOf("      Inventory")));
            }
        }

        [Fact]
        public void PiecesMakeTheirPirateAndAnItemIsSold()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(2001);
                for (int i = 0; i < 12; i++)
                    account.AddCard(7003);
                const string toItems = PortTests.ToPort + "click InPortPanel/OnItemButtonClick\nwait 2\n";
                string output = run.Play(toItems + "click ItemSlot(Clone)/Slot\nwait 1\nclick SimpleCardInfoPanel/OnClickPieceAssembleButton\nwait 1\ndump");
                Assert.Equal(2, Card(account, 4).Count);
                Assert.Single(account.Cards, card => card.Id == 1003 && card.Rank == 2);
                Assert.Contains("coinGetText \"You got Bart!\"", output);

                run.Play(toItems + "click ItemSlot(Clone)/Slot[1]\nwait 1\nclick SimpleCardInfoPanel/OnClickSellButton\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2");
                Assert.Null(Card(account, 3));
                Assert.Equal(100000 + 100, account.Currency.Gold);

                // In the sale's selection a tap on the filter already on keeps the choice, on another drops it at once.
                account.AddCard(2001);
                string[] dumps = run.Play(ToManage + "click OnClickItemTap\nwait 2\nclick ItemManageButtons/OnClickItemSell\nwait 2\nclick ItemSlot(Clone)/Slot\nwait 1\n"
                    + "click Types/All/Cover\nwait 2\ndump\nclick Types/Equip/Cover\nwait 2\ndump").Split("> dump");
                Assert.Equal("112", PortTests.Number(dumps[1], "SelectCount"));
                Assert.Contains("Equip [on]", dumps[2]);
                Assert.Equal("012", PortTests.Number(dumps[2], "SelectCount"));
                Assert.DoesNotContain("UIPopup", dumps[2]);
            }
        }

        [Fact]
        public void APirateCoinABoxAndAMysteryChestAreOpenedFromTheItemList()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player();
                Schema.Data.Character chest = account.AddCard(9201);
                chest.Count = 2;
                account.AddCard(9001);
                Schema.Data.Character coin = account.AddCard(9101);
                const string use = "click ItemSlot(Clone)/Slot{0}\nwait 1\nclick SimpleCardInfoPanel/OnClickUserItemUseButton\nwait 3\nclick CoinBord/One/Coin0\nwait 1\ndump\nclick PirateCoinOpenPanel/OpenBtn\nwait 1\nclick PirateCoinOpenPanel/OpenBtn\nwait 1\n";
                string[] dumps = run.Play(PortTests.ToPort + "click InPortPanel/OnItemButtonClick\nwait 2\n" + string.Format(use, "") + string.Format(use, "") + string.Format(use, "[1]")).Split("> dump");
                Schema.Data.Character drawn = account.Cards.Find(card => card.UID == coin.UID + 1);
                Assert.Contains("characterImage <" + (string)Tables.Row("Card", drawn.Id).Attribute("Skeleton") + ">", dumps[1]);
                Assert.Contains("itemTypeImage <type_gold>", dumps[2]);
                Assert.Contains("itemTypeImage <class_sword>", dumps[2]);
                Assert.Null(account.Cards.Find(card => card.Id == 9101 || card.Id == 9001));
                Assert.Equal(1, chest.Count);
                Assert.Equal(100000 + 100 + 3 + 1, account.Currency.Gold + account.Currency.Cash + account.Cards.FindAll(card => card.Id == 2001).Count);
            }
        }

        [Fact]
        public void AnItemEvolvesWithAnotherOfItsKindAndRank()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(2001, 2001);
                run.Play(PortTests.ToPort + "click InPortPanel/OnItemButtonClick\nwait 2\nclick ItemSlot(Clone)/Slot\nwait 1\n"
                    + "click SimpleCardInfoPanel/OnClickItemEvolutionButton\nwait 1\nclick ItemEvolutionPanel/List/ItemSlot(Clone)\n"
                    + "click ItemEvolutionPanel/OnClickConfirm\nwait 3");
                Assert.Single(account.Cards, card => card.Id == 2001);
                Assert.Equal(2, account.Cards.Find(card => card.Id == 2001).WeaponRank);
                Assert.Equal(100000 - 1500, account.Currency.Gold);
            }
        }

        [Fact]
        public void ASoldPirateLeavesForItsGradesGold()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001);
                run.Play(ToInfo + "click OnClickPirateSell\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2");
                Assert.Null(Card(account, 3));
                Assert.Equal(100000 + 100, account.Currency.Gold);

                // A top-grade pirate, asked about twice, sells for its grade's gold.
                account.AddCard(1001).Rank = 5;
                run.Play(ToInfo + "click OnClickPirateSell\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\nclick UIPopup/CommonOkCancel/Ok\nwait 2");
                Assert.Equal(100000 + 100 + 500, account.Currency.Gold);

                // In the sale's selection a change of sort asks first: no keeps the choice, yes drops it.
                account.AddCard(1001);
                string[] dumps = run.Play(ToManage + "click PiratesManageButtons/OnClickPirateSell\nwait 2\nclick PirateCoin0\nwait 1\nclick Sorts/Level/Cover\nwait 1\ndump\n"
                    + "click UIPopup/CommonOkCancel/Cancel\nwait 2\ndump\nclick Sorts/Level/Cover\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\ndump").Split("> dump");
                Assert.Contains("Text \"The cards you chose may be unselected. Change the filter?\"", dumps[1]);
                Assert.Contains("Acquire [on]", dumps[2]);
                Assert.Equal("112", PortTests.Number(dumps[2], "SelectCount"));
                Assert.Contains("Level [on]", dumps[3]);
                Assert.Equal("012", PortTests.Number(dumps[3], "SelectCount"));
            }
        }
    }
}

namespace Game.Tests
{
    /// <summary>
    /// The rules pirates management rests on, on the tables the patch loads: the list's sort orders,
    /// the materials evolution, combination and awakening ask for, the enhance levels, the
    /// experience a training slot gives by the time it has run, and the levels up to the top cap.
    /// </summary>
    public class PiratesRuleTests
    {
        static Data.Card Pirate(int uid, int id, int rank, int exp)
        {
            return UserDataManager.Instance.AddCharacter(new Schema.Data.Character() { UID = uid, Id = id, Rank = rank, Exp = exp, Count = 1 }).Data;
        }

        [Fact]
        public void AFavoriteIsListedOnceWhenTheDataIsLoadedAgain()
        {
            Patched.Load();
            Schema.Data.Character favorite = new Schema.Data.Character() { UID = 1, Id = 1001, Rank = 1, Count = 1, Favorite = true };
            UserDataManager.Instance.AddCharacter(favorite);
            UserDataManager.Instance.DataClear();
            UserDataManager.Instance.AddCharacter(favorite);
            Assert.Single(UserDataManager.Instance.FavoriteCharacterDatas);
        }

        [Fact]
        public void TheListSortsByGradeThenByLevel()
        {
            Patched.Load();
            System.Collections.Generic.List<Data.Card> cards = new System.Collections.Generic.List<Data.Card>
            {
                Pirate(1, 1001, 2, 0), Pirate(2, 1002, 1, 300), Pirate(3, 1003, 3, 100)
            };
            cards.Sort(Data.Card.GradeCompare);
            Assert.Equal(new[] { 2, 1, 3 }, cards.ConvertAll(card => card.schemadata.UID));
            cards.Sort(Data.Card.LevelCompare);
            Assert.Equal(new[] { 1, 3, 2 }, cards.ConvertAll(card => card.schemadata.UID));
            Assert.Equal(new[] { 1, 2, 3 }, cards.ConvertAll(card => card.Level));
        }

        [Fact]
        public void APirateGainsLevelsUpToTheTopCaptainLevelsCap()
        {
            Patched.Load();
            System.Collections.ArrayList levels = TableDataManager.GetMetadatas<Metadata.UserLevel>();
            int cap = ((Metadata.UserLevel)levels[levels.Count - 1]).PiratesLv;
            Assert.Equal(cap, Data.Card.GetLevelByExp(Data.Card.GetMinExpByLevel(cap)));
            Assert.True(Data.Card.GetMaxExpByLevel(cap) > Data.Card.GetMinExpByLevel(cap));
        }

        [Fact]
        public void EvolutionCombinationAndAwakeningAskForTheirMaterials()
        {
            Patched.Load();
            ResourceManagerNew.Instance.GlobalImage = (ResourceManagerNew.Instance.Load("prefabs.unity3d", "Image") as UnityEngine.GameObject).GetComponent<UnityEngine.UI.Image>();
            Data.Card jack = Pirate(1, 1001, 1, 0);
            System.Collections.Generic.List<Data.Card> two = new System.Collections.Generic.List<Data.Card> { Pirate(2, 1001, 1, 0), Pirate(3, 1002, 1, 0) };
            UserDataManager.Instance.SetGameMoney(2000);
            Assert.False(UI.PirateEvolutionPanel_New.HaveMaterial(jack, two));
            two.Add(Pirate(4, 1003, 1, 0));
            Assert.True(UI.PirateEvolutionPanel_New.HaveMaterial(jack, two));
            UserDataManager.Instance.SetGameMoney(1999);
            Assert.False(UI.PirateEvolutionPanel_New.HaveMaterial(jack, two));

            Assert.True(UI.PirateCombinePanel_New.HaveMaterial(jack, two.GetRange(0, 1), false));
            Assert.False(UI.PirateCombinePanel_New.HaveMaterial(jack, new System.Collections.Generic.List<Data.Card>(), false));

            UserDataManager.Instance.SetGameMoney(10000);
            UserDataManager.Instance.SetMagicBeer(9);
            Assert.False(UI.PirateAwakePanel_New.CheckMaterial());
            UserDataManager.Instance.SetMagicBeer(10);
            Assert.True(UI.PirateAwakePanel_New.CheckMaterial());
        }

        [Fact]
        public void AnItemIsEnhancedUpToItsTablesLastLevel()
        {
            Patched.Load();
            Data.Item cutlass = Data.Item.GenerateDataWithSchemaData(2001, 2);
            Assert.True(UI.PiratesManage.ItemEnhanceState.IsMaxEnhanced(cutlass));
            cutlass.SetLevel(3);
            Assert.False(UI.PiratesManage.ItemEnhanceState.IsMaxEnhanced(cutlass));
        }

        [Fact]
        public void ATrainingSlotGivesItsPointsOverItsDuration()
        {
            Patched.Load();
            Data.Card jack = Pirate(1, 1001, 1, 50);
            long now = System.DateTime.UtcNow.Ticks;
            Data.TrainingSlot slot = new Data.TrainingSlot();
            slot.Init(new Schema.Data.TrainingSlot() { SlotUID = 9, Metadata = 1, CharacterUID = 1, BeginTime = now - System.TimeSpan.FromSeconds(150).Ticks, ExpireTime = now + System.TimeSpan.FromSeconds(150).Ticks });
            Assert.InRange(slot.TempCharacterData.schemadata.Exp, 50 + 300, 50 + 302);

            slot.SchemaData.BeginTime = now - System.TimeSpan.FromSeconds(1000).Ticks;
            slot.SchemaData.ExpireTime = now - System.TimeSpan.FromSeconds(700).Ticks;
            slot.RefreshCharacterData();
            Assert.Equal(50 + 600, slot.TempCharacterData.schemadata.Exp);
            Assert.Equal(4, slot.TempCharacterData.Level);
            Assert.Equal(50, jack.schemadata.Exp);
        }
    }
}

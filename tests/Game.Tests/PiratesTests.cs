using System;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Pirates management from the port, past the tutorial: the list and a pirate's info, favorites,
    /// equipment and its enhancing, evolution, combination, awakening, training and selling.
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
                    + "click CardComparePanel/OnClickEquipButton\nwait 2\ndump");
                Schema.Data.Character pirate = Card(account, 5);
                Assert.Equal(2001, pirate.Weapon);
                Assert.Single(account.Cards, card => card.Id == 2001);
                Assert.Single(account.Cards, card => card.Id == 2002);
                Assert.Contains("itemName \"Cutlass\"", output);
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
                    + "click ItemSelectScrollPanel/List/ScrollSlot(Clone)\nwait 1\nclick Buttons/PremiumEnhance\nwait 1\n"
                    + "click UIPopup/CommonOkCancelResource/Ok\nwait 4\ndump");
                Assert.Equal(2, Card(account, 3).WeaponLv);
                Assert.Equal(4, Card(account, 4).Count);
                Assert.Equal(100000 - 100, account.Currency.Gold);
                Assert.Equal(100 - 10, account.Currency.Cash);
                Assert.Equal("4", PortTests.Number(output, "haveScrollImageText"));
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
            }
        }

        [Fact]
        public void APirateTrainsInANewSlotAndStopsWithTheExperienceSoFar()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(1001);
                string output = run.Play(PortTests.ToPort + "click InPortPanel/OnTraningButtonClick\nwait 1\nclick Locked/OnClickBuy\nwait 1\n"
                    + "click UIPopup/CommonOkCancel/Ok\nwait 2\nclick Slot(Clone)/Empty\nclick EmptyMenu/OnClickInsert\nwait 2\n"
                    + "click PirateCoin0\nclick OnClickConfirm\nwait 3\ndump");
                Assert.Single(account.TrainingSlots);
                Assert.Equal(3, account.TrainingSlots[0].CharacterUID);
                Assert.Contains("Filled <m_Sprite> [button]", output);

                output = run.Play(PortTests.ToPort + "click InPortPanel/OnTraningButtonClick\nwait 1\nclick Slot(Clone)/Filled\nclick FieldMenu/OnClickRemove\nwait 1\n"
                    + "click UIPopup/CommonOkCancel/Ok\nwait 2\ndump");
                Assert.Equal(0, account.TrainingSlots[0].CharacterUID);
                Assert.Contains("Empty <m_Sprite> [button]", output);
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
            }
        }
    }
}

using System;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The home port, from the start past the tutorial: the resource bar, the dockyard's cannon,
    /// spell and map-object upgrades, the ship and its mast theme, and the world map.
    /// </summary>
    public class PortTests
    {
        internal const string ToPort = "until InPortPanel\nwait 1\n";
        const string ToDockyard = ToPort + "click InPortPanel/OnMapToolButtonClick\nuntil MaptoolMainPanel\nwait 1\n";
        const string ToUpgrades = ToDockyard + "click MaptoolMainPanel/OnUpgradeButtonClick\nwait 1\n";

        /// <summary>The account the start signs in with, made before it signs in (today's daily
        /// reward received).</summary>
        internal static Account Player(int level, int gold, int cash)
        {
            // Set before SignIn so the account is made with this tutorial step.
            Accounts.NewAccountTutorialStep = 9999;
            // The same id the run signs in with, so the test changes the very account the game
            // loads.
            Account account = Accounts.SignIn(Schema.Enums.Platform.Type.Google, "local-google-player");
            // Today's daily reward is marked received, so no reward popup stands in the way. The
            // daily test moves the date back to yesterday.
            account.DailyDate = DateTime.UtcNow.Date.Ticks;
            account.DailyCount = 1;
            account.UserLevel = level;
            account.Currency.Gold = gold;
            account.Currency.Cash = cash;
            return account;
        }

        /// <summary>The digits an image text showed in the last dump that holds it.</summary>
        internal static string Number(string output, string name)
        {
            // Group 1 is the name line's indent. Group 2 holds the lines indented deeper than it,
            // which is the subtree under the name. The last match comes from the last dump.
            MatchCollection found = Regex.Matches(output, "\n( *)" + name + "\n((?:\\1 .*\n)*)");
            Assert.NotEmpty(found);
            string number = string.Empty;
            // Each image glyph adds one character, separators included, as in "1,234".
            foreach (Match glyph in Regex.Matches(found[found.Count - 1].Groups[2].Value, "Image\\(Clone\\) <(.)>"))
                number += glyph.Groups[1].Value;
            return number;
        }

        [Fact]
        public void TheResourceBarShowsTheAccountAfterThePatch()
        {
            using (GameRun run = new GameRun())
            {
                Player(3, 1234, 56);
                string output = run.Play(ToPort + "dump");
                Assert.Contains("[SceneManager] loaded PortScene", output);
                Assert.Contains("profileName \"Pirate1\"", output);
                Assert.Equal("3", Number(output, "profileLevel"));
                Assert.Equal("1,234", Number(output, "goldText"));
                Assert.Equal("56", Number(output, "gemText"));
            }
        }

        [Fact]
        public void TheCannonIsUpgradedWithGoldAndRefusedWithoutIt()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(5, 350, 0);
                string buy = "click CannonUpgradePanel/OnUpgradePower\nclick CannonUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancelResource/Ok\nwait 1\n";
                // The first confirm comes after two power clicks and spends 300 of the 350 gold.
                // The second has only 50 left and is refused.
                string output = run.Play(ToUpgrades + "click MapToolSpellPanel/OnClickCannon\nwait 1\nclick CannonUpgradePanel/OnUpgradePower\n" + buy + "dump\n" + buy + "dump");
                Assert.Contains("text \"The cannon is upgraded.\"", output);
                Assert.Equal(3, account.CannonPower);
                Assert.Equal(50, account.Currency.Gold);
                Assert.Equal("50", Number(output, "goldText"));
                // Only the last dump holds the refusal of the second purchase.
                Assert.Contains("Text \"That could not be done: the cost is not met, the limit is reached or the name is taken.\"", output.Substring(output.LastIndexOf("> dump")));
            }
        }

        [Fact]
        public void ASpellIsUpgradedAtTheNextLevelsPriceAndRefusedWhenGoldIsShort()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(3, 600, 0);
                // Spell 1 costs 500 of the 600 gold. The second spell is then refused with 100
                // left.
                string output = run.Play(ToUpgrades + "click prefap(Clone)/pivot/UICoinSpell\nwait 1\ndump\nclick SpellUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump\n"
                    + "click UIPopup/CommonOk/Ok\nclick SpellUpgradePanel/OnBackBtn\nwait 1\nclick pivot/UICoinSpell[1]\nwait 1\nclick SpellUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Assert.Contains("Cost \"500\"", output);
                // With no cool-down running there is nothing for jewels to reset.
                Assert.DoesNotContain("OnConfirmPremium", output.Split("> dump")[1]);
                Assert.Contains("\"Upgrade done!\"", output);
                Assert.Contains("Cost \"1000\"", output);
                Assert.Contains("NeedLvText \"Needs level 3\"", output);
                Assert.Equal(2, account.Spells.Find(s => s.Id == 1).Level);
                Assert.True(account.Spells.Find(s => s.Id == 1).CoolDown > DateTime.UtcNow.AddMinutes(59).Ticks);
                Assert.Null(account.Spells.Find(s => s.Id == 2));
                Assert.Equal(100, account.Currency.Gold);
                Assert.Contains("Text \"That could not be done. Check that you have the gold or jewels it costs.\"", output.Substring(output.LastIndexOf("> dump")));
            }
        }

        [Fact]
        public void AMapObjectIsUpgradedAndItsCoolDownResetIsRefusedWithoutJewels()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(3, 250, 100);
                string output = run.Play(ToDockyard + "click MaptoolMainPanel/OnMapObjButtonClick\nwait 1\nclick MapToolMapObjectPanel/OnToggleUpgrade\nclick MapToolMapObjectPanel/List/prefap(Clone)\nwait 1\n"
                    + "click ObjUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\nclick ObjUpgradePanel/OnConfirmPremium\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Assert.Contains("\"Upgrade done!\"", output);
                Assert.Equal("2", Number(output, "mapObjectCurLevel"));
                Assert.Contains("PremiumCash \"179\"", output);
                // While the cool-down runs, only its jewel reset is offered.
                Assert.DoesNotContain("OnConfirm <", output.Split("> dump")[1]);
                Schema.Data.Trap trap = account.Traps.Find(t => t.Id == 301);
                Assert.Equal(2, trap.Level);
                Assert.NotEqual(0, trap.CoolDown);
                Assert.Equal(50, account.Currency.Gold);
                Assert.Equal(100, account.Currency.Cash);
                Assert.Contains("Text \"That could not be done: the cost is not met, the limit is reached or the name is taken.\"", output.Substring(output.LastIndexOf("> dump")));

                // The Bomb goes up twice, its cool-down reset between, and the Rock to the level-5 cap.
                account.UserLevel = 5;
                account.Currency.Gold = 1000;
                account.Currency.Cash = 500;
                trap.Level = 4;
                trap.CoolDown = 0;
                string upgrade = "click ObjUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\nclick UIPopup/CommonOk/Ok\n";
                output = run.Play(ToDockyard + "click MaptoolMainPanel/OnMapObjButtonClick\nwait 1\nclick MapToolMapObjectPanel/OnToggleUpgrade\nclick MapToolMapObjectPanel/List/prefap(Clone)[1]\nwait 1\ndump\n"
                    + upgrade + "click ObjUpgradePanel/OnConfirmPremium\nclick UIPopup/CommonOkCancel/Ok\nwait 1\nclick UIPopup/CommonOk/Ok\n" + upgrade + "dump\nclick ObjUpgradePanel/OnBackBtn\nwait 1\n"
                    + "click MapToolMapObjectPanel/List/prefap(Clone)[0]\nwait 1\n" + upgrade + "dump");
                Assert.Contains("mapObjName \"Bomb\"", output);
                Assert.Contains("Cost \"200\"", output);
                // Dropping the last dump leaves the Bomb's level as the last one shown.
                Assert.Equal("3", Number(output.Remove(output.LastIndexOf("> dump")), "mapObjectCurLevel"));
                Assert.Equal(3, account.Traps.Find(t => t.Id == 302).Level);
                // Level 5 is the cap for the Rock at captain level 5.
                Assert.Equal(5, trap.Level);
                Assert.Equal("5", Number(output, "mapObjectCurLevel"));
                Assert.Contains("Capped", output.Substring(output.LastIndexOf("> dump")));
                // The Bomb's two upgrades and the Rock's spend all 1000 gold; the reset between
                // them is paid in jewels.
                Assert.Equal(0, account.Currency.Gold);
            }
        }

        [Fact]
        public void AJewelResetEndsASpellsCoolDownForThePriceShown()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(3, 600, 500);
                string output = run.Play(ToUpgrades + "click prefap(Clone)/pivot/UICoinSpell\nwait 1\nclick SpellUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\nclick UIPopup/CommonOk/Ok\ndump\n"
                    + "click SpellUpgradePanel/OnConfirmPremium\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Match price = Regex.Match(output, "PremiumCash \"(\\d+)\"");
                Assert.True(price.Success);
                // The jewels drop by exactly the price the panel showed.
                Assert.Equal(500 - int.Parse(price.Groups[1].Value), account.Currency.Cash);
                Assert.Equal(0, account.Spells.Find(s => s.Id == 1).CoolDown);
                Assert.Contains("Cost \"1000\"", output.Substring(output.LastIndexOf("> dump")));
            }
        }

        [Fact]
        public void TheShipIsUpgradedInThePortAndChangedInTheDockyard()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(5, 1000, 0);
                account.Ships.Add(2);
                string output = run.Play(ToPort + "click InPortPanel/OnShipUpgradeButtonClick\nwait 1\nclick ShipUpgradePopup/OnPowerClick\ndump\nclick ShipUpgradePopup/OnCloseClick\nwait 1\n"
                    + "click InPortPanel/OnMapToolButtonClick\nuntil MaptoolMainPanel\nwait 1\nclick MaptoolMainPanel/OnShipBuyClick\nwait 1\n"
                    + "click MapToolShipPanel/List/prefap(Clone)[0]\nwait 1\nclick MapToolShipInfoPanel/OnClickUse\nclick MapToolShipInfoPanel/OnClickBack\nwait 1\nclick MapToolShipPanel/List/prefap(Clone)[1]\nwait 1\nclick MapToolShipInfoPanel/OnClickUse\nwait 1\n"
                    + "click MapToolShipPanel/OnClickBack\nclick MaptoolMainPanel/OnBackButtonClick\nuntil InPortPanel\nwait 1\ndump");
                Assert.Contains("CurrentPowerText \"2\"", output);
                Assert.Contains("PowerCostText \"200\"", output);
                // Reads the gold from the dump inside the popup, before it closes: 1000 - 100 =
                // 900.
                Assert.Equal("900", Number(output.Substring(0, output.IndexOf("click ShipUpgradePopup/OnCloseClick")), "goldText"));
                // The first listed ship offers no Use button.
                Assert.Contains("! nothing to click at MapToolShipInfoPanel/OnClickUse", output);
                Assert.Contains("ship_2(Clone)", output.Substring(output.LastIndexOf("> dump")));
                Assert.Equal(2, account.Presets.Find(p => p.Slot == account.SelectedPresetSlot).Id);
            }
        }

        [Fact]
        public void TheDaysFirstSignInPaysTheNextDailyRewardOnce()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(3, 1000, 0);
                // Yesterday's date makes this sign-in the day's first.
                account.DailyDate = DateTime.UtcNow.Date.AddDays(-1).Ticks;
                string first = run.Play(ToPort + "dump");
                string again = run.Play(ToPort + "dump");
                // Two rows marked Received, from the reward panel on: yesterday's and today's.
                Assert.Equal(2, Regex.Matches(first.Substring(first.IndexOf("    TodayReward")), "\n +Received").Count);
                // The second sign-in of the same day shows no reward panel.
                Assert.DoesNotContain("TodayReward", again);
                Assert.Equal(1, account.Currency.Cash);
                Assert.Equal(2, account.DailyCount);
            }
        }

        [Fact]
        public void AMastThemeIsPickedAndKeptWithTheShip()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(3, 1000, 0);
                string output = run.Play(ToDockyard + "click MaptoolMainPanel/OnAppearanceButtonClick\nwait 1\ndump\nclick ThemeManagePanel/List/themePrefab(Clone)[1]\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\n"
                    + "click ThemeManagePanel/CallbackBackBtn\nclick MaptoolMainPanel/OnBackButtonClick\nuntil InPortPanel");
                Assert.Contains("\"The mast theme is changed.\"", output);
                Assert.Equal(2, account.Presets.Find(p => p.Slot == account.SelectedPresetSlot).Theme);
            }
        }

        [Fact]
        public void ThePortLeadsToTheWorldMapAndBack()
        {
            using (GameRun run = new GameRun())
            {
                Player(1, 1000, 0);
                string output = run.Play(ToPort + "click InPortPanel/OnBackButtonClick\nwait 1\ndump\nclick StartSelectPanel/OnClickWorldMap\nuntil WorldMapPanel\nwait 1\ndump\nclick WorldMapPanel/OnReturnPort\nuntil InPortPanel");
                // dumps[1] is the start select panel and dumps[2] the world map; dumps[0] is the
                // text before any dump.
                string[] dumps = output.Split("> dump");
                int map = output.IndexOf("[SceneManager] loaded WorldmapScene");
                Assert.True(map > 0);
                Assert.Contains("worldmap_1", output);
                // At level 1 the colony is not offered, the world map has no hire button, and the name is changed only in the port.
                Assert.DoesNotContain("OnClickColony", dumps[1]);
                Assert.DoesNotContain("OnEmployButtonClick", dumps[2]);
                Assert.DoesNotContain("OnClickProfileNameChange", dumps[2]);
                // The port must load again after the world map, not just before it.
                Assert.True(output.IndexOf("[SceneManager] loaded PortScene", map) > map);
            }
        }

        [Fact]
        public void TheBarsLevelShowsWhatTheLevelOpensAndItsArrowsPageTheLevels()
        {
            using (GameRun run = new GameRun())
            {
                Player(8, 1000, 0);
                string output = run.Play(ToPort + "click ResourcePanel/OnClickProfileLevel\nwait 1\ndump\nclick UIExtensionClear/mainPopup/Next\nwait 1\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Equal("8", Number(dumps[1], "curLevel"));
                Assert.Contains("Main0 \"A new sea opens on the world map\"", dumps[1]);
                Assert.Contains("Sub0 \"The colosseum opens\"", dumps[1]);
                Assert.Equal("9", Number(dumps[2], "curLevel"));
                Assert.Contains("Sub0 \"Pirate awakening opens\"", dumps[2]);
            }
        }

        [Fact]
        public void TheCaptainsLevelCapsTheCannonAndTheSpellsNextLevel()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Player(2, 5000, 0);
                account.Spells.Add(new Schema.Data.Spell() { Id = 1, Level = 2 });
                // At captain level 2 the spell at level 2 is refused for needing level 3. The
                // cannon stops at power 2 despite three clicks and costs 100 of the 5000 gold.
                string output = run.Play(ToUpgrades + "click prefap(Clone)/pivot/UICoinSpell\nwait 1\nclick SpellUpgradePanel/OnConfirm\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\nclick SpellUpgradePanel/OnBackBtn\nwait 1\n"
                    + "click MapToolSpellPanel/OnClickCannon\nwait 1\nclick CannonUpgradePanel/OnUpgradePower\nclick CannonUpgradePanel/OnUpgradePower\nclick CannonUpgradePanel/OnUpgradePower\nclick CannonUpgradePanel/OnConfirm\nclick UIPopup/CommonOkCancelResource/Ok\nwait 1");
                Assert.Contains("NeedLvText \"Needs level 3\"", output);
                Assert.Contains("Text \"Your captain level is too low.\"", output);
                Assert.Equal(2, account.Spells[0].Level);
                Assert.Equal(2, account.CannonPower);
                Assert.Equal(4900, account.Currency.Gold);
            }
        }
    }
}

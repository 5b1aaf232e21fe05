using System.Collections.Generic;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The map tool (the ship's layout editor) opened from the port, and the debug helpers added to
    /// the running game as a developer adds them in the editor.
    /// </summary>
    public class MapToolTests
    {
        /// <summary>
        /// Each script ends in a newline so scripts can be joined without one command running into
        /// the next.
        /// </summary>
        const string ToMapTool = "until InPortPanel\nwait 1\nclick InPortPanel/OnMapToolButtonClick\nuntil MaptoolMainPanel\nwait 2\n";
        /// <summary>
        /// Boards the first pirate listed and confirms its place with OK.
        /// </summary>
        const string Board = "drag ControllPanel -150 75\nwait 1\nclick MaptoolMainPanel/OnCharacterButtonClick\nwait 1\nclick MapToolCharacterListPanel/List/Slot(Clone)\nwait 1\nclick UIObjectMove/OnOkButtonClick\nwait 1\n";
        /// <summary>
        /// Leaving by the back button is what saves the layout; the tests read the account's preset
        /// only after it.
        /// </summary>
        const string Save = "click MaptoolMainPanel/OnBackButtonClick\nwait 2\n";

        static int CrewOnShip(string output)
        {
            // Only the last dump counts. With no dump in the output LastIndexOf gives -1 and
            // Substring throws.
            string dump = output.Substring(output.LastIndexOf("> dump"));
            string ship = dump.Substring(dump.IndexOf("ship_1(Clone)"));
            // The ship's part ends at its ColliderBox line two spaces in; n pirate clones split it
            // into n + 1 pieces, so 2 aboard gives 3 and a count of 2.
            return ship.Substring(0, ship.IndexOf("\n  ColliderBox")).Split("Character(Clone)").Length - 1;
        }

        [Fact]
        public void TheMapToolShowsTheShipItsCrewAndThePiratesAshoreAndIsLeftWithOnePicked()
        {
            using (GameRun run = PlunderTests.Start())
            {
                // Lance, all, lance: the second dump is taken with the lance filter on again; the
                // last toggle returns to the full list before a pirate is picked.
                string output = PlunderTests.Play(run, "alice", ToMapTool + "click MaptoolMainPanel/OnCharacterButtonClick\nwait 1\ndump\nclick OnToggleLance\nclick OnToggleAll\nclick OnToggleLance\ndump\nclick OnToggleAll\nclick MapToolCharacterListPanel/List/Slot(Clone)\nwait 1\n" + Save);
                Assert.Contains("[SceneManager] loaded MapToolScene", output);
                Assert.Contains("OnBattleMySelf", output);
                // One pirate is aboard before any is boarded.
                Assert.Equal(1, CrewOnShip(output));
                Assert.Contains("Slot(Clone)", output);
                Assert.Contains("characterImage <char_1002>", output);
                Assert.Contains("OnToggleLance <m_Sprite> [on]", output);
                Assert.DoesNotContain(" Slot <m_Sprite>", output);
                // Left with a pirate picked but not placed, the tool closes to the port.
                Assert.Contains("[SceneManager] loaded PortScene", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void ASavedLayoutLoadsBackWhole()
        {
            using (GameRun run = PlunderTests.Start())
            {
                // A pirate boarded is saved with the ship and the one aboard before.
                string placed = PlunderTests.Play(run, "alice", ToMapTool + Board + "dump\nclick MaptoolMainPanel/DefenceTip\n" + Save);
                // The pirate already aboard plus the one just boarded.
                Assert.Equal(2, CrewOnShip(placed));
                Assert.Contains("DefenceTip <m_Sprite> [button]", placed);
                List<string> saved = Layout(PlunderTests.Account("alice").Presets.Find(p => p.Slot == 1));
                // One ship line and one line for each of the two pirates.
                Assert.Equal(3, saved.Count);
                string loaded = PlunderTests.Play(run, "alice", ToMapTool + "dump\n" + Save);
                Assert.Equal(2, CrewOnShip(loaded));
                // The defence tip, tapped once, stays closed.
                Assert.DoesNotContain("DefenceTip", loaded);
                // Both sides are sorted, so only the ids and positions must match, not their
                // order.
                Assert.Equal(saved, Layout(PlunderTests.Account("alice").Presets.Find(p => p.Slot == 1)));
            }
        }

        /// <summary>
        /// Ship id and every pirate, on deck and on each floor, as sorted lines with positions to
        /// two places; a float difference below 0.005 does not tell two saves apart.
        /// </summary>
        static List<string> Layout(Schema.Data.Preset preset)
        {
            List<string> layout = new List<string> { "ship " + preset.Id };
            List<Schema.Data.Preset.ShipChracter> crew = new List<Schema.Data.Preset.ShipChracter>(preset.Characters);
            preset.Floors.ForEach(f => crew.AddRange(f.Characters));
            foreach (Schema.Data.Preset.ShipChracter c in crew)
                layout.Add(c.uid + " " + c.tableID + " " + c.posx.ToString("0.00") + " " + c.posy.ToString("0.00"));
            layout.Sort();
            return layout;
        }

        [Fact]
        public void ADecorationIsBoughtPlacedAndSavedAndTheNextRefusedWhenGoldIsShort()
        {
            using (GameRun run = new GameRun())
            {
                // From 700 gold down to 200 with one decoration bought: it costs 500, so the
                // second OK finds 200 short and the third step cancels it.
                Account account = PortTests.Player(3, 700, 0);
                const string ok = "click UIObjectMove/OnOkButtonClick\nwait 1\n";
                string output = run.Play(ToMapTool + "drag ControllPanel -150 75\nwait 1\nclick MaptoolMainPanel/OnDecoButtonClick\nwait 1\nclick MapToolDecoListPanel/List/prefap(Clone)\nwait 1\n"
                    + ok + ok + "click UIObjectMove/OnCancelButtonClick\nwait 1\n" + Save);
                Assert.DoesNotContain("Exception", output);
                Assert.Equal(200, account.Currency.Gold);
                Assert.Equal(1, account.Decorations.Find(d => d.Id == 1).Total);
                Assert.Single(account.Presets.Find(p => p.Slot == account.SelectedPresetSlot).ShipDecos);
            }
        }

        [Fact]
        public void AMastAndAYardArePlacedUpToTheirLimitAndSavedWithTheShip()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 0, 0);
                const string list = "click MaptoolMainPanel/OnYardMastButtonClick\nwait 1\n";
                const string ok = "click UIObjectMove/OnOkButtonClick\nwait 1\n";
                // The one mast allowed is placed and the icon then places no other; a yard goes across it, above the deck.
                string output = run.Play(ToMapTool + list + "click MapToolYardMastListPanel/Mast\nwait 1\n" + ok + "click MapToolYardMastListPanel/Mast\nwait 1\ndump\n"
                    + "click MapToolYardMastListPanel/OnClickBack\nwait 1\ndrag ControllPanel 0 -60\nwait 1\n" + list + "click MapToolYardMastListPanel/Yard\nwait 1\n" + ok
                    + "click UIObjectMove/OnCancelButtonClick\nwait 1\nclick MapToolYardMastListPanel/OnClickBack\nwait 1\n" + Save + ToMapTool + list + "dump");
                Assert.DoesNotContain("Exception", output);
                // This dump follows the second mast click, so a count still at 1 / 1 shows that
                // click placed nothing.
                Assert.Contains("Mast <m_Sprite> [button]\n        Count \"1 / 1\"", output.Split("> dump")[1]);
                Schema.Data.Preset preset = account.Presets.Find(p => p.Slot == account.SelectedPresetSlot);
                Assert.Equal(1, Assert.Single(preset.Masts).talbeID);
                Assert.Equal(5, Assert.Single(preset.Masts[0].Yards).yardTableID);
                // The second dump is taken after the tool is reopened from the saved layout; the
                // yard is back, one of the two allowed.
                string loaded = output.Split("> dump")[2];
                Assert.Contains("Yard <m_Sprite> [button]\n        Count \"1 / 2\"", loaded);
                Assert.Contains("yard_short(Clone)", loaded);
            }
        }

        [Fact]
        public void ADeckIsChosenSavedAndTestPlayed()
        {
            using (GameRun run = PlunderTests.Start())
            {
                PlunderTests.Play(run, "alice", "until InPortPanel");
                // Raised once the account is in port, before the tool opens.
                PlunderTests.Account("alice").UserLevel = 5;
                string refused = PlunderTests.Play(run, "alice", ToMapTool + "click MaptoolMainPanel/OnBattleMySelf\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\nwait 1\nclick MaptoolMainPanel/Presets/Deck3\nwait 3\n" + Save);
                Assert.Contains("UIPopup", refused);
                Assert.DoesNotContain("loaded InGameScene", refused);
                // Choosing Deck3 and leaving saves it as the selected slot.
                Assert.Equal(3, PlunderTests.Account("alice").SelectedPresetSlot);

                string played = PlunderTests.Play(run, "alice", ToMapTool + "click MaptoolMainPanel/OnBattleMySelf\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 3");
                Assert.Contains("[SceneManager] loaded InGameScene", played);
                // The deck played is the slot chosen before.
                Assert.NotNull(PlunderTests.Account("alice").Presets.Find(p => p.Slot == 3));
            }
        }

        [Fact]
        public void TheServerDebugHelpersSetTheCurrenciesAndAddACard()
        {
            using (GameRun run = PlunderTests.Start())
            {
                // Each helper acts once its active flag is set, after its values; the waits let it
                // run before the next one is added.
                PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\n"
                    + "add Root _DebugSetCurrency\nset Root _DebugSetCurrency.GoldValue 4321\nset Root _DebugSetCurrency.CashValue 77\nset Root _DebugSetCurrency.BlackRudderValue 2\n"
                    + "set Root _DebugSetCurrency.Goldactive true\nset Root _DebugSetCurrency.Cashactive true\nset Root _DebugSetCurrency.BlackRudderactive true\nwait 1\n"
                    + "add Root _DebugAddCardForServer\nset Root _DebugAddCardForServer.ID 1003\nset Root _DebugAddCardForServer.active true\nwait 1");
                Account alice = PlunderTests.Account("alice");
                Assert.Equal(4321, alice.Currency.Gold);
                Assert.Equal(77, alice.Currency.Cash);
                Assert.Equal(2, alice.Currency.BlackRudder);
                Assert.Contains(alice.Cards, c => c.Id == 1003);

                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnManageButtonClick\nwait 1\ndump");
                // The card added by the helper shows in the manage panel of the next visit.
                Assert.Contains("char_1003", output);
            }
        }

        [Fact]
        public void TheGameDebugHelpersWorkOnTheRunningGame()
        {
            using (GameRun run = PlunderTests.Start())
            {
                string output = PlunderTests.Play(run, "alice", ToMapTool
                    + "add Root _DebugAddCharacter\nset Root _DebugAddCharacter.tableId 1001\nset Root _DebugAddCharacter.Lv 1\nset Root _DebugAddCharacter.Rank 1\nset Root _DebugAddCharacter.active true\nwait 1\n"
                    + "add Root _DebugAddUserLogbook\nset Root _DebugAddUserLogbook.id 1\nset Root _DebugAddUserLogbook.AddData true\nwait 1\n"
                    + "add Root _DebugAddSkill\nset Root _DebugAddSkill.target @Character(Clone)\nset Root _DebugAddSkill.SkillID 102\nset Root _DebugAddSkill.active true\nwait 1\n"
                    + "add Root _DebugAddStatusEffectMeta\nset Root _DebugAddStatusEffectMeta.character @Character(Clone)\nset Root _DebugAddStatusEffectMeta.ID 201\nset Root _DebugAddStatusEffectMeta.active true\nwait 1\n"
                    + "add Root _DebugAddStatusEffectType\nset Root _DebugAddStatusEffectType.character @Character(Clone)\nset Root _DebugAddStatusEffectType.typeName RangeAttack\nset Root _DebugAddStatusEffectType.active true\nwait 1\n"
                    + "add Root _DebugLoadMap\nset Root _DebugLoadMap.Id 11\nset Root _DebugLoadMap.active true\nwait 1");
                // Neither a refused command nor a stack frame from a helper may appear.
                Assert.DoesNotContain("! cannot", output);
                Assert.DoesNotContain("at _Debug", output);
                Assert.Contains("[SceneLoad] InGameScene", output);
            }
        }
    }
}

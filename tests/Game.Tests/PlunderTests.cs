using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plunder, entered as a developer does (no button leads to it): the treasure map, searching other
    /// players' ships, attacks, the trip home and its reward, and what an attacked player sees.
    /// </summary>
    public class PlunderTests
    {
        /// <summary>
        /// No button leads to plunder, so the scene is loaded by name and the run waits for its
        /// panel.
        /// </summary>
        const string ToPlunder = "until InPortPanel\nwait 1\nscene PlunderScene\nuntil PlunderPanel\nwait 2\n";
        /// <summary>
        /// Opens the dockyard and leaves it again. The search test runs this for the player who is
        /// to be found, and only "until InPortPanel" for the searcher.
        /// </summary>
        internal const string SaveShip = "until InPortPanel\nwait 1\nclick InPortPanel/OnMapToolButtonClick\nuntil MaptoolMainPanel\nwait 2\nclick MaptoolMainPanel/OnBackButtonClick\nwait 2\n";

        /// <summary>Plays as the player signed in with this id, each with its own data folder.</summary>
        internal static string Play(GameRun run, string id, string commands)
        {
            // The id picks the signed-in player and its own folder under the run's data path, so
            // two players in one run keep apart.
            return run.Play(commands, new Dictionary<string, string> { { "GAME_GOOGLE_ID", id }, { "GAME_DATA", Path.Combine(run.DataPath, id) } });
        }

        internal static Account Account(string id)
        {
            // Looks the player up under the same Google id that Play signs in with.
            return Accounts.Find(Schema.Enums.Platform.Type.Google, id);
        }

        internal static GameRun Start()
        {
            GameRun run = new GameRun();
            // Set before any account is made, so players signed in later in the run start at this
            // tutorial step.
            Accounts.NewAccountTutorialStep = 9999;
            return run;
        }

        /// <summary>
        /// Floor 100 and cap 2000. The plunder began ten minutes ago and ends in the given minutes;
        /// a negative count means it is already over.
        /// </summary>
        static void Carry(Account account, int treasure, int minutes)
        {
            account.Treasure = treasure;
            account.MinTreasure = 100;
            account.MaxTreasure = 2000;
            account.PlunderBegin = DateTime.UtcNow.AddMinutes(-10).Ticks;
            account.PlunderEnd = DateTime.UtcNow.AddMinutes(minutes).Ticks;
        }

        [Fact]
        public void TheTreasureMapShowsTheIslandsOfThePlayersLevel()
        {
            using (GameRun run = Start())
            {
                string output = Play(run, "alice", ToPlunder + "click PlunderPanel/OnSearch\nwait 1\ndump\nclick Islands/Island(Clone)\nwait 1\ndump");
                Assert.Contains("Island(Clone)", output);
                Assert.Contains("name \"Treasure Island\"", output);
                Assert.Contains("Jewelry \"500\"", output);
                Assert.Contains("titleText \"Special Battle\"", output);

                // Every level has its island: level 8's.
                Accounts.NewAccountUserLevel = 8;
                output = Play(run, "bob", ToPlunder + "click PlunderPanel/OnSearch\nwait 1\ndump");
                Assert.Contains("Jewelry \"1375\"", output);
            }
        }

        [Fact]
        public void ASearchFindsShipsCarryingTreasureAndAnAttackStarts()
        {
            using (GameRun run = Start())
            {
                Play(run, "alice", SaveShip);
                Play(run, "bob", "until InPortPanel");
                Carry(Account("alice"), 800, 10);
                Carry(Account("bob"), 300, 10);
                Account("bob").Currency.Gold = 5000;

                // The confirmed search costs 1000 gold (5000 to 4000). Starting the attack uses
                // one black rudder and records alice as the target.
                string output = Play(run, "bob", ToPlunder + "click PlunderPanel/OnSearch\nwait 1\ndump\nclick UIPopup/CommonOkCancel/Ok\nwait 2\ndump\nclick Ships/Ship(Clone)/UICoin2D\nwait 2\ndump\nclick BattleInfoPanel/OnClickStart\nwait 2");
                Assert.Contains("\"Search again for 1000 gold?\"", output);
                Assert.Contains("titleText \"Rival Pirate Ship\"", output);
                Assert.Contains("Jewelry \"800\"", output);
                Assert.Contains("Jewelry \"300\"", output);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
                Assert.Equal(4000, Account("bob").Currency.Gold);
                Assert.Equal(Accounts.BlackRudderMax - 1, Account("bob").Currency.BlackRudder);
                Assert.Equal(Account("alice").UserNo, Account("bob").PlunderTarget);
            }
        }

        [Fact]
        public void AComputerShipFoundByTheSearchIsAttacked()
        {
            using (GameRun run = Start())
            {
                Play(run, "bob", "until InPortPanel");
                Carry(Account("bob"), 300, 10);
                Account("bob").Currency.Gold = 5000;
                // Every level has its computer ship: level 3's.
                Account("bob").UserLevel = 3;

                string output = Play(run, "bob", ToPlunder + "click PlunderPanel/OnSearch\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\nclick Ships/Ship(Clone)/UICoin2D\nwait 2\ndump\nclick BattleInfoPanel/OnClickStart\nwait 3");
                // The computer ship goes by its own name, not the treasure island's.
                Assert.Contains("name \"Treasure Ship\"", output);
                Assert.Contains("idText \"Treasure Ship\"", output);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
                Assert.DoesNotContain("Exception", output);
                Assert.Contains("Jewelry \"400\"", output);
                Assert.Equal(4, Account("bob").PlunderNpc);
            }
        }

        [Fact]
        public void AnAttackedPlayerFindsTheAttackInTheDefenceMail()
        {
            using (GameRun run = Start())
            {
                Play(run, "alice", "until InPortPanel");
                Play(run, "bob", "until InPortPanel");
                Carry(Account("alice"), 800, 10);
                lock (Accounts.Lock)
                    Assert.Equal(350, GameServer.Modules.Plunder.Raid(Account("bob"), Account("alice"), null, 50));

                string output = Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\nclick MailPanel/OnClickPVPDefenceMailTap\ndump");
                Assert.Contains("nameText \"Pirate2\"", output);
                // The 50 passed to Raid is the damage the defence mail shows.
                Assert.Contains("loseInfoText \"Damage 50/100\"", output);
            }
        }

        [Fact]
        public void TheTreasureBroughtHomeComesAsGoldInTheMail()
        {
            using (GameRun run = Start())
            {
                Play(run, "alice", "until InPortPanel");
                // Ended a minute ago, so entering plunder brings the 700 home.
                Carry(Account("alice"), 700, -1);

                Play(run, "alice", ToPlunder);
                Assert.Equal(0, Account("alice").Treasure);

                int gold = Account("alice").Currency.Gold;
                string output = Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\ndump\nclick Normal/List/Mail(Clone)/OnClickConfirm\nwait 1");
                Assert.Contains("infoText \"Gold X 700\"", output);
                Assert.Equal(gold + 700, Account("alice").Currency.Gold);
            }
        }

        [Fact]
        public void AnAttackTakesItsShareAboveTheFloorAndNoMoreThanTheAttackerCanCarry()
        {
            Account attacker = new Account() { Name = "A", Treasure = 1900, MaxTreasure = 2000 };
            Account target = new Account() { Name = "T", Treasure = 800, MinTreasure = 100 };
            // Half of 700 above the floor is 350, but the attacker has room for only 2000 - 1900 =
            // 100.
            Assert.Equal(100, GameServer.Modules.Plunder.Raid(attacker, target, null, 50));
            Assert.Equal(700, target.Treasure);
            Assert.Equal(2000, attacker.Treasure);

            Account empty = new Account() { Name = "E" };
            // 150 asks for more than the 600 above the floor, so the take stops at the floor.
            Assert.Equal(600, GameServer.Modules.Plunder.Raid(empty, target, null, 150));
            Assert.Equal(100, target.Treasure);
            // At the floor nothing more is taken, yet the raid still counts as a loss and sends a
            // mail: three of each.
            Assert.Equal(0, GameServer.Modules.Plunder.Raid(empty, target, null, 100));
            Assert.Equal(3, target.PlunderLose);
            Assert.Equal(3, target.Mails.Count);

            Assert.Equal(150, GameServer.Modules.Plunder.Raid(new Account(), null, Tables.Row("PlunderNpc", 2), 50));
        }
    }
}

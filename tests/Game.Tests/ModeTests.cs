using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game modes, played from the start past the tutorial: the free mode, a challenge level and
    /// a kept battle watched from its mail.
    /// </summary>
    public class ModeTests
    {
        const string ToStartSelect = "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\n";

        [Fact]
        public void TheFreeModeSailsTheShipAndLeadsBackToTheMapAndThePort()
        {
            using (GameRun run = new GameRun())
            {
                PortTests.Player(1, 1000, 0);
                string output = run.Play(ToStartSelect + "click StartSelectPanel/OnClickWorldMap\nuntil WorldMapPanel\nwait 1\nclick WorldMapPanel/OnFreeMode\n"
                    + "until InGameFreeModePanel\nwait 2\ndump\nclick InGameFreeModePanel/OnOpenLocalMapButtonClick\nuntil WorldMapPanel\nwait 1\n"
                    + "click WorldMapPanel/OnFreeMode\nuntil InGameFreeModePanel\nwait 1\nclick InGameFreeModePanel/OnPortButtonClick\nuntil InPortPanel");
                string sail = output.Split("> dump")[1];
                Assert.Contains("InGameFreeModePanel\n      OnOpenLocalMapButtonClick", sail);
                Assert.Contains("myShip", sail);
                Assert.Contains("Character(Clone)", sail);
                Assert.Equal(2, output.Split("[SceneManager] loaded WorldmapScene").Length - 1);
                Assert.True(output.LastIndexOf("[SceneManager] loaded PortScene") > output.LastIndexOf("[SceneManager] loaded InGameScene"));
            }
        }

        [Fact]
        public void AChallengeLevelShowsItsInfoLocksTheNextAndStartsItsFirstStage()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(12, 5000, 0);
                string output = run.Play(ToStartSelect + "click StartSelectPanel/OnClickHgihkurd\nwait 2\ndump\nclick HgihkurdInfoPanel/LevelUp\nwait 1\ndump\n"
                    + "click HgihkurdInfoPanel/LevelDown\nwait 1\nclick HgihkurdInfoPanel/startBtn/OnClickNormalHgihkurdStart\nuntil InGameHgihkurdPaner\nwait 3\ndump");
                string[] dumps = output.Split("> dump");

                // Level 1: three stages, pirates at level 1, 100 gold; level 2 is locked until 1 is cleared.
                Assert.Equal("1", PortTests.Number(dumps[1], "hgihkurdLevelImageText"));
                Assert.Equal("3", PortTests.Number(dumps[1], "stageCountImageText"));
                Assert.Equal("100", PortTests.Number(dumps[1], "nomalPriceImageText"));
                Assert.Contains("startBtn\n", dumps[1]);
                Assert.Equal("2", PortTests.Number(dumps[2], "hgihkurdLevelImageText"));
                Assert.DoesNotContain("startBtn\n", dumps[2]);

                // The first of three stages, its enemies given one of the level's skills.
                Assert.Equal("1", PortTests.Number(dumps[3], "nowStageImageText"));
                Assert.Equal("3", PortTests.Number(dumps[3], "stageCountImageText"));
                Assert.Matches("skillName \"(Stunning|Burning) Blow\"", dumps[3]);
                Assert.Equal(4900, account.Currency.Gold);
                Assert.Equal(1, account.HgihkurdPlaying);
            }
        }

        [Fact]
        public void AKeptBattleIsWatchedFromItsMailAndLeftForThePort()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(5, 1000, 0);
                Replay replay = new Replay() { Seed = 7, AtkShip = Patched.Ship(1, 3, 1001, 1002), DefShip = Patched.Ship(11, 3, 1004) };
                Patched.Fire(replay, 1, 1, 8, -1);
                Accounts.Replays.Add(Galrolio.Network.Compress(replay));
                account.AddMail(Schema.Enums.Mail.Type.PVP, "W|WMPvP|Attack|0|0|3|Bob", 0, 0).Replay = 1;

                string output = run.Play("until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\nclick MailPanel/OnClickPVPAttackMailTap\nwait 1\n"
                    + "click Mail(Clone)/Replay\nuntil UIReplayPanel\nwait 1\ndump\nclick UIReplayPanel/OnBackButtonClick\nclick UIPopup/CommonOkCancel/Ok\nuntil InPortPanel");
                string watched = output.Split("> dump")[1];
                Assert.Contains("UIReplayPanel", watched);
                Assert.Contains("enemyShip", watched);
                Assert.Equal(3, watched.Split("Character(Clone)").Length - 1);
                Assert.True(output.LastIndexOf("[SceneManager] loaded PortScene") > output.IndexOf("[SceneManager] loaded InGameScene"));
            }
        }
    }
}

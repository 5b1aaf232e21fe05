using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game modes, played from the start past the tutorial: the free mode and its logbook, a
    /// challenge level opened at the top level and a kept battle watched from its mail.
    /// </summary>
    public class ModeTests
    {
        /// <summary>
        /// The back button in port leads to the start select panel.
        /// </summary>
        const string ToStartSelect = "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\n";

        [Fact]
        public void TheFreeModeSailsTheShipAndLeadsBackToTheMapAndThePort()
        {
            using (GameRun run = new GameRun())
            {
                PortTests.Player(1, 1000, 0);
                string output = run.Play(ToStartSelect + "click StartSelectPanel/OnClickWorldMap\nuntil WorldMapPanel\nwait 1\nclick WorldMapPanel/OnFreeMode\n"
                    + "until InGameFreeModePanel\nwait 2\ndump\nclick InGameFreeModePanel/OnLogbookButtonClick\nuntil LogbookPanel\nwait 3\ndump\nclick LogbookPanel/OnClickExit\nwait 4\n"
                    + "click InGameFreeModePanel/OnOpenLocalMapButtonClick\nuntil WorldMapPanel\nwait 1\n"
                    + "click WorldMapPanel/OnFreeMode\nuntil InGameFreeModePanel\nwait 1\nclick InGameFreeModePanel/OnPortButtonClick\nuntil InPortPanel");
                // Split leaves the text before the first dump at index 0, so dump n is at index n.
                string sail = output.Split("> dump")[1];
                Assert.Contains("InGameFreeModePanel\n      OnOpenLocalMapButtonClick", sail);
                Assert.Contains("myShip", sail);
                Assert.Contains("Character(Clone)", sail);
                // The logbook the account signs in with opens on its cover.
                Assert.Contains("Name \"The Captain's Log\"", output.Split("> dump")[2]);
                // Once from the start select panel and once from the local map button.
                Assert.Equal(2, output.Split("[SceneManager] loaded WorldmapScene").Length - 1);
                // The port must come after the last battle scene, not only after the first.
                Assert.True(output.LastIndexOf("[SceneManager] loaded PortScene") > output.LastIndexOf("[SceneManager] loaded InGameScene"));
            }
        }

        [Fact]
        public void AChallengeLevelShowsItsInfoLocksTheNextAndStartsItsFirstStage()
        {
            using (GameRun run = new GameRun())
            {
                // The top level opens the challenge.
                Account account = PortTests.Player(12, 5000, 0);
                string output = run.Play(ToStartSelect
                    + "click StartSelectPanel/OnClickHgihkurd\nwait 2\ndump\nclick HgihkurdInfoPanel/LevelUp\nwait 1\ndump\n"
                    + "click HgihkurdInfoPanel/LevelDown\nwait 1\nclick HgihkurdInfoPanel/startBtn/OnClickNormalHgihkurdStart\nuntil InGameHgihkurdPaner\nwait 3\ndump");
                string[] dumps = output.Split("> dump");

                // Level 1: three stages, pirates at level 1, 100 gold; level 2 is locked until 1 is cleared.
                Assert.Equal("1", PortTests.Number(dumps[1], "hgihkurdLevelImageText"));
                Assert.Equal("3", PortTests.Number(dumps[1], "stageCountImageText"));
                Assert.Equal("100", PortTests.Number(dumps[1], "nomalPriceImageText"));
                Assert.Contains("startBtn\n", dumps[1]);
                Assert.Equal("2", PortTests.Number(dumps[2], "hgihkurdLevelImageText"));
                // A locked level shows no start button.
                Assert.DoesNotContain("startBtn\n", dumps[2]);

                // The first of three stages, its enemies given one of the level's skills.
                Assert.Equal("1", PortTests.Number(dumps[3], "nowStageImageText"));
                Assert.Equal("3", PortTests.Number(dumps[3], "stageCountImageText"));
                Assert.Matches("skillName \"(Stunning|Burning) Blow\"", dumps[3]);
                // 5000 less the level's price of 100.
                Assert.Equal(4900, account.Currency.Gold);
                // Back down at level 1 before starting, so that is the level played.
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
                    + "click Mail(Clone)/Replay\nuntil UIReplayPanel\nwait 1\ndump\nclick UIReplayPanel/SetTimeScale2\nuntil FX_CannonFire(Clone)\nframes 20\ndump\n"
                    + "click UIReplayPanel/OnBackButtonClick\nclick UIPopup/CommonOkCancel/Ok\nuntil InPortPanel");
                string watched = output.Split("> dump")[1];
                Assert.Contains("UIReplayPanel", watched);
                Assert.Contains("enemyShip", watched);
                // Two attackers and one defender: three clones.
                Assert.Equal(3, watched.Split("Character(Clone)").Length - 1);
                // At double speed the cannon's flash, a second long at normal speed, is out 20 frames after it shows.
                Assert.DoesNotContain("FX_CannonFire", output.Split("> dump")[2]);
                // The port has to load after the battle scene the replay opened.
                Assert.True(output.LastIndexOf("[SceneManager] loaded PortScene") > output.IndexOf("[SceneManager] loaded InGameScene"));
            }
        }
    }

    /// <summary>
    /// The modes that run inside a battle scene, in this process on the engine stand-in, and the
    /// scoring rules they rest on.
    /// </summary>
    public class ModeRuleTests
    {
        [Fact]
        public void CoinsPiratesFlyThroughCountOnTheCoinPanel()
        {
            Patched.Load();
            UserDataManager.Instance.OnRefreshShipDeployData();
            // As the server answers a coin-mode start for the coin region.
            typeof(Galrolio.Play).GetMethod("OnCoinModeStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new Galrolio.Play(), new object[] { null, new Message.Module.Play.CoinModeStart() { Id = 14, Currency = new Schema.Data.Currency() { Rudder = 4 } } });
            Assert.True(UnityEngine.Host.RunUntil(() => Scene.InGameScene.Instance != null && Scene.InGameScene.Instance.LoadComplete, 300));
            UnityEngine.Host.Frames(30);
            // Three coins on the map before any pirate flies.
            Assert.Equal(3, MapObjectManager.Instance.mapObjList.Count);
            Assert.Equal("0", PortTests.Number(UnityEngine.Host.Dump(), "coinModeCount"));

            // Auto play fires the crew across the deck, through the coins.
            Assert.True(UnityEngine.Host.Click("InGameDeckPanel/OnAutoPlay"));
            Assert.True(UnityEngine.Host.RunUntil(() => MapObjectManager.Instance.mapObjList.Count == 0, 600));
            // Three coins give 30, so each counts 10.
            Assert.Equal(30, GlobalSave.Instance.GetCoinModeScore());
            Assert.Equal("30", PortTests.Number(UnityEngine.Host.Dump(), "coinModeCount"));
        }

        [Fact]
        public void APoleFishingCatchScoresItsTimingTimesItsComboRank()
        {
            Scene.InGameScene scene = Patched.Replay(new Replay() { Seed = 7, AtkShip = Patched.Ship(1, 3, 1001, 1002), DefShip = Patched.Ship(11, 3, 1004) });
            scene.ChangeGameState(Scene.InGameScene.GameState.PoleFishing);

            // Perfect (0.27 s into its gauge) on a first catch: 7. A late Good (0.9 s) within the
            // combo window: 3 at rank 1. The next one at once, still in the window: 3 at rank 2.
            Catch(scene, 8);
            Catch(scene, 27);
            Catch(scene, 0);
            string panel = UnityEngine.Host.Dump();
            // 7 + 3 × 1 + 3 × 2 = 16, with two steps of combo.
            Assert.Equal("16", PortTests.Number(panel, "scoreImageText"));
            Assert.Equal("2", PortTests.Number(panel, "comboImageText"));
        }

        static void Catch(Scene.InGameScene scene, int frames)
        {
            Assert.True(UnityEngine.Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI.PoleFishingModeUI>() != null, 100));
            UI.PoleFishingModeUI gauge = UnityEngine.Object.FindObjectOfType<UI.PoleFishingModeUI>();
            UnityEngine.Host.Frames(frames);
            Assert.True(scene.OnCharacterSelectCheckEvent(gauge.Character));
            // One more frame lets the catch be handled before the next call looks for a gauge.
            UnityEngine.Host.Frames(1);
        }

        [Fact]
        public void ADanceRoundWithoutTheAnswerIsJudgedBad()
        {
            Scene.InGameScene scene = Patched.Replay(new Replay() { Seed = 7, AtkShip = Patched.Ship(1, 3, 1001), DefShip = Patched.Ship(11, 3, 1004) });
            scene.ChangeGameState(Scene.InGameScene.GameState.Dance);
            // No tap is sent, so after the player's turn is announced only the bad result may
            // sound.
            Assert.True(UnityEngine.Host.RunUntil(() => UnityEngine.Host.Find("sound_YourTun(Clone)") != null, 300));
            Assert.True(UnityEngine.Host.RunUntil(() => UnityEngine.Host.Find("sound_TurnBad(Clone)") != null, 300));
            Assert.Null(UnityEngine.Host.Find("sound_TurnGood(Clone)"));
        }

        [Fact]
        public void ADanceNoteScoresOneTapOfTheRightSideByItsTiming()
        {
            DanceNote note = new DanceNote();
            note.Init(2f, true, Enums.Pirate.Team.Ally);
            // Half a second early is no hit; 0.15 s early scores the full 10.
            Assert.False(note.TimingCheck(1.5f, true));
            Assert.True(note.TimingCheck(1.85f, true));
            Assert.Equal(10, note.Score);
            // A note takes one tap only; a second one, even on time, is refused.
            Assert.False(note.TimingCheck(2f, true));
            Assert.True(note.EndCheck(2.01f));

            int[] scores = new int[3];
            float[] taps = { 2.25f, 2.35f, 2.1f };
            bool[] sides = { true, true, false };
            for (int i = 0; i < 3; i++)
            {
                note = new DanceNote();
                note.Init(2f, true, Enums.Pirate.Team.Ally);
                note.TimingCheck(taps[i], sides[i]);
                scores[i] = note.Score;
            }
            // 0.25 s late gives 9 and 0.35 s gives 8; a tap on the wrong side scores 0.
            Assert.Equal(new[] { 9, 8, 0 }, scores);

            note = new DanceNote();
            note.Init(2f, true, Enums.Pirate.Team.Enemy);
            // An enemy note takes no tap; StartCheck is true once, on the first check past its
            // time, and false after.
            Assert.False(note.TimingCheck(2f, true));
            Assert.False(note.StartCheck(2f));
            Assert.True(note.StartCheck(2.01f));
            Assert.False(note.StartCheck(2.02f));
        }
    }
}

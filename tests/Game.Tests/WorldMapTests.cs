using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The world map from the port, past the tutorial: sailing between maps, a region's stages and
    /// stars, the star reward, a golden enemy, another player's ship and its attack and defence
    /// mails, the search, an extension battle and a stage's start.
    /// </summary>
    public class WorldMapTests
    {
        internal const string ToWorldMap = PortTests.ToPort + "click InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickWorldMap\nuntil WorldMapPanel\nwait 3\n";

        [Fact]
        public void TheSpeedUpAdGrantsItsBoonAndNoMoreUntilItEnds()
        {
            using (GameRun run = new GameRun())
            {
                // The speed-up opens at Config OpenLevel.SpeedUp: the map opens on the sixth sea, five back from the first.
                Account account = PortTests.Player(7, 1000, 0);
                // One ad grants the boon. A second tap while the boon lasts is refused with a
                // popup, which the OK after the second dump closes.
                const string ad = "click WorldMapPanel/OnSpeedUp\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\n";
                const string back = "click WorldMapPanel/OnPrevButton\nwait 4\n";
                // Five steps back from the sixth sea reach the first map, where the boon's doubled
                // pay is checked.
                string output = run.Play(PlunderTests.SaveShip + ToWorldMap + ad + "dump\n" + ad + "dump\nclick UIPopup/CommonOk/Ok\n" + back + back + back + back + back + "click worldmap_1/Ship(Clone)\nwait 2\nclick BattleInfoPanel/OnClickStart\n"
                    + "until InGameDeckPanel\nwait 3\nclick InGameDeckPanel/OnAutoPlay\nuntil ClearPanel\nwait 6\ndump");
                Assert.Equal("29", PortTests.Number(output, "SpeedUp_Min"));
                Assert.Contains("SpeedUp_On", output);
                Assert.Contains("Text \"No ad to watch yet.\"", output);
                Assert.Single(Regex.Matches(output, "\\[Ads\\] rewardedVideo"));
                // The next ad time is the boon's end, so no ad is offered until the boon runs out.
                Assert.Equal(account.BoonExpire, account.NextAds[Schema.Enums.Ads.Type.BoonStep]);
                // While the boon lasts a region's 100 gold and 50 experience are paid twice (the reward card is one gold).
                Assert.Equal("201", PortTests.Number(output, "gold"));
                Assert.Contains("\n      SpeedUp\n", output);
                Assert.Equal(1000 + 201, account.Currency.Gold);
                Assert.Contains(account.Cards, card => card.Exp == 2 * 50);
            }
        }

        [Fact]
        public void TheWorldMapOpensOnTheNewestMapAndSailsBack()
        {
            using (GameRun run = new GameRun())
            {
                PortTests.Player(3, 1000, 0);
                string output = run.Play(ToWorldMap + "dump\nclick WorldMapPanel/AutoTip\nclick WorldMapPanel/OnPrevButton\nwait 4\ndump");
                // Everything before this click shows the newest map; everything after it shows the
                // map sailed back to.
                int back = output.LastIndexOf("> click WorldMapPanel/OnPrevButton");
                // The auto-play tip shows until it is tapped, and not on the next visit.
                Assert.Contains("AutoTip <m_Sprite> [button]", output.Substring(0, back));
                // A second visit, after the tip was tapped, draws no tip.
                Assert.DoesNotContain("AutoTip", run.Play(ToWorldMap + "dump").Split("> dump")[1]);
                Assert.Contains("Dialog \"Skull Island\"", output.Substring(0, back));
                Assert.Contains("Dialog \"East Sea\"", output.Substring(back));
                // Takes the block under the last worldmap_1 node, whose lines are all indented at
                // least two spaces, and counts the ship buttons exactly two spaces in, its direct
                // children: four enemies.
                Assert.Equal(4, Regex.Matches(Regex.Match(output.Substring(output.LastIndexOf("\nworldmap_1")), "\nworldmap_1\n(  .*\n)*").Value, "\n  Ship\\(Clone\\) \\[button\\]").Count);
                Assert.Contains("Name \"Small Fishing Boat\"", output.Substring(back));
            }
        }

        [Fact]
        public void AStageStartsFromItsShipOnTheMap()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 0);
                string output = run.Play(ToWorldMap + "click WorldMapPanel/OnPrevButton\nwait 4\nclick worldmap_1/Ship(Clone)\nwait 2\ndump\n"
                    + "click BattleInfoPanel/OnClickRewardList\nwait 1\nclick RewardListPanel/OnClickClose\nclick BattleInfoPanel/OnClickStart\nwait 3");
                Assert.Contains("BattleInfoPanel", output);
                Assert.DoesNotContain("[Exception]", output);
                // The start spends one rudder.
                Assert.Equal(Accounts.RudderMax - 1, account.Currency.Rudder);
                // The region played is one of the first map's enemies, 11 to 13.
                Assert.InRange(account.RegionPlaying, 11, 13);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
            }
        }

        [Fact]
        public void TheTopLevelsMapHasItsEnemiesAndExtensionAndAStageStartsThere()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(12, 1000, 0);
                string output = run.Play(ToWorldMap + "click WorldMapPanel/OnNextButton\nwait 4\ndump\nclick worldmap_12/Ship(Clone)\nwait 2\nclick BattleInfoPanel/OnClickStart\nwait 3");
                Assert.Contains("Dialog \"Dragon Sea\"", output);
                Assert.Contains("map_ext_3", output);
                // Next from the opening map reaches map 12, and the enemy started there is region
                // 121.
                Assert.Equal(121, account.RegionPlaying);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
            }
        }

        [Fact]
        public void ARegionsStagesShowTheirStars()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 0);
                // Stars are set straight on the account for two of the first map's enemies.
                account.RegionStars[11] = 4;
                account.RegionStars[12] = 2;
                string output = run.Play(ToWorldMap + "click WorldMapPanel/OnPrevButton\nwait 4\nclick WorldMapPanel/OnInformation\nwait 1\ndump");
                string panel = output.Substring(output.LastIndexOf("    StarPanel"));
                Assert.Contains("Name \"East Sea\"", panel);
                Assert.Equal("4", PortTests.Number(panel, "Cur"));
                Assert.Equal("9", PortTests.Number(panel, "Max"));
                Assert.Contains("Name \"Small Fishing Boat\"", panel);
            }
        }

        [Fact]
        public void AGoldenEnemyIsFoughtForJewels()
        {
            using (GameRun run = new GameRun())
            {
                // The third argument is the starting jewels: the golden enemy costs 50 of the 60,
                // and the 10 left are too few for a second try.
                Account account = PortTests.Player(3, 1000, 60);
                account.RegionStars[21] = 1;
                const string golden = ToWorldMap + "click WorldMapPanel/OnInformation\nwait 1\nclick OnStartGodlenCash\nwait 1\nclick UIPopup/CommonOkCancelResource/Ok\nwait 3";
                // The golden enemy is won by auto play; the gold and jewels are checked after the
                // clear.
                string output = run.Play(golden + "\nuntil InGameDeckPanel\nwait 3\nclick InGameDeckPanel/OnAutoPlay\nuntil ClearPanel");
                Assert.Equal(10, account.Currency.Cash);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
                // Won, it pays its 1000 gold and its reward (one gold more).
                Assert.DoesNotContain("! ClearPanel did not appear", output);
                Assert.Equal(1000 + 1000 + 1, account.Currency.Gold);
                // RegionPlaying goes back to 0 once the battle is over.
                Assert.Equal(0, account.RegionPlaying);

                // With only 10 jewels the same start is refused and no battle loads.
                output = run.Play(golden + "\ndump");
                Assert.Equal(10, account.Currency.Cash);
                Assert.DoesNotContain("[SceneManager] loaded InGameScene", output);
            }
        }

        [Fact]
        public void AnotherPlayersShipOnTheMapIsBeatenForWantedPointsAndTheBattleIsWatchedFromItsDefenceMail()
        {
            using (GameRun run = PlunderTests.Start())
            {
                PlunderTests.Play(run, "alice", PlunderTests.SaveShip);
                PlunderTests.Play(run, "bob", "until InPortPanel");
                Account bob = PlunderTests.Account("bob");
                bob.UserLevel = 3;
                // The third ship of map 2 is the rival's, whose name shows in the battle info.
                string output = PlunderTests.Play(run, "bob", ToWorldMap + "dump\nclick worldmap_2/Ship(Clone)[2]\nwait 2\ndump\nclick BattleInfoPanel/OnClickRewardList\nwait 1\ndump\nclick RewardListPanel/OnClickClose\nwait 1\nclick BattleInfoPanel/OnClickStart\nuntil InGameDeckPanel\nwait 3\n"
                    + "click InGameDeckPanel/OnCannonModeClick\nclick InGameDeckPanel/OnMoveClick\nwait 1\nclick DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nuntil ClearPanel\nwait 4\ndump");
                Assert.Contains("Name \"" + PlunderTests.Account("alice").Name + "\"", output);
                Assert.Contains("BattleInfoPanel", output);
                Assert.Contains("titleText \"Rival Pirate Ship\"", output);
                // The rival's reward list is the one of its level (RewardList 10001).
                Assert.Contains("image <weapon_2001>", output.Substring(output.IndexOf("    RewardListPanel")));
                Assert.Equal(Accounts.RudderMax - 1, bob.Currency.Rudder);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
                // The whole ship beaten: 100 wanted points at the first rank's rate, counted up on the clear.
                Assert.Equal(100, bob.WantedPoint);
                Assert.Equal("100", PortTests.Number(output, "FameCurNum"));

                output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\nclick MailPanel/OnClickPVPDefenceMailTap\nwait 1\ndump\n"
                    + "click Mail(Clone)/Replay\nuntil UIReplayPanel\nwait 1\ndump");
                Assert.Contains("nameText \"" + bob.Name + "\"", output);
                // The defender's mail shows the loss with the full damage and offers both a replay
                // and a revenge.
                Assert.Contains("loseInfoText \"Damage 100/100\"", output);
                Assert.DoesNotContain("winText", output);
                Assert.Contains("Receive <m_Sprite> [button]", output);
                Assert.Contains("enemyShip", output.Substring(output.LastIndexOf("> dump")));

                output = PlunderTests.Play(run, "bob", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\nclick MailPanel/OnClickPVPAttackMailTap\nwait 1\ndump\n"
                    + "click Mail(Clone)/Replay\nuntil UIReplayPanel\nwait 1\ndump");
                Assert.Contains("nameText \"" + PlunderTests.Account("alice").Name + "\"", output);
                Assert.Contains("perfectText \"Damage 100/100\"", output);
                Assert.Contains("Replay <m_Sprite> [button]", output);
                Assert.Contains("enemyShip", output.Substring(output.LastIndexOf("> dump")));
            }
        }

        [Fact]
        public void TheStarRewardIsHeldBackUntilEarnedThenTaken()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(1, 1000, 0);
                string output = run.Play(ToWorldMap + "click WorldMapPanel/OnShipInfo\nwait 1\ndump\nclick StarTotalPanel/OnClickBack\nwait 2\n"
                    + "click worldmap_1/Ship(Clone)\nwait 2\nclick BattleInfoPanel/OnClickStart\nuntil InGameDeckPanel\nwait 3\nclick InGameDeckPanel/OnAutoPlay\nuntil ClearPanel\nwait 6\nclick ClearPanel/OnClickNext\nuntil WorldMapPanel\nwait 3\ndump\n"
                    + "click WorldMapPanel/OnShipInfo\nwait 1\nclick Reward/OnRewardBtn\nwait 2\ndump\nclick UIPopup/CommonOk/Ok\nclick Reward/OnRewardBtn\nclick StarTotalPanel/OnClickBack\nwait 2\ndump");
                string[] dumps = output.Split("> dump");
                // Before any win the star panel has no reward button to take.
                Assert.DoesNotContain("OnRewardBtn", dumps[1].Substring(dumps[1].LastIndexOf("StarTotalPanel")));
                // The first win's three stars are on the badge as the map comes back, the reward lit.
                Assert.Matches("\n      Star\n        Count \"3 / 1\"\n(?:        .*\n)*?        New\n", dumps[2]);
                // The reward taken adds achievement 16 and exactly one card 6001.
                Assert.Contains(16, account.Achieved);
                Assert.Single(account.Cards, card => card.Id == 6001);
                Assert.Contains("\"You received the reward.\"", dumps[3]);
                // The chain's last reward taken, no button is left to tap again, nor lit on the badge.
                Assert.Contains("! nothing to click at Reward/OnRewardBtn", output);
                Assert.Contains("Count \"3 / 3\"", dumps[4]);
                Assert.DoesNotContain("\n        New\n", dumps[4]);
                Assert.DoesNotContain("[Exception]", output);
            }
        }

        [Fact]
        public void ASearchCostsJewelsAndPlacesTheEnemiesAgain()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 50);
                run.Play(ToWorldMap + "click WorldMapPanel/OnPrevButton\nwait 4");
                // This is the placement seed after a plain visit; a search must change it.
                long seed = account.Regions[1000].Pos;
                string output = run.Play(ToWorldMap + "click WorldMapPanel/OnPrevButton\nwait 4\nclick WorldMapPanel/OnSearch\nwait 1\nclick UIPopup/CommonOkCancelResource/Ok\nwait 2\ndump");
                // The search costs 10 of the 50 jewels.
                Assert.Equal(40, account.Currency.Cash);
                Assert.NotEqual(seed, account.Regions[1000].Pos);
                // The old ships fade out and are gone; only the new placements stay.
                Assert.Equal(4, Regex.Matches(Regex.Match(output.Substring(output.LastIndexOf("\nworldmap_1")), "\nworldmap_1\n(  .*\n)*").Value, "\n  Ship\\(Clone\\) \\[button\\]").Count);
            }
        }

        [Fact]
        public void TheCollectionDimsNothingHeldAndMarksAPirateHeldOnce()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 0);
                // The card is added and removed at once, so 1003 counts as once held but not held
                // now.
                account.Cards.Remove(account.AddCard(1003));
                string output = run.Play(PortTests.ToPort + "click InPortPanel/OnClickCollectionButton\nwait 2\ndump");
                string panel = output.Substring(output.LastIndexOf("    CollectionPanel"));
                Assert.Matches("characterImage <char_1003>\n(?:.*\n)*? *Revive <m_Sprite>", panel);
                // Only that pirate is marked, and only once.
                Assert.Single(Regex.Matches(panel, "Revive <m_Sprite>"));
            }
        }

        [Fact]
        public void TheGuideLeadsToWhatIsNotTriedYet()
        {
            using (GameRun run = new GameRun())
            {
                PiratesTests.Player(2001, 1001);
                string output = run.Play(PortTests.ToPort + "wait 1\ndump\nclick Guide(Clone)\nwait 3\ndump\nclick PirateCoin0\nwait 2\nclick OnClickPirateItemEquip\nwait 1\n"
                    + "click PirateItemEquipPanel_New/List/ItemSlot(Clone)\nwait 1\nclick SimpleCardInfoPanel/OnClickPirateItemEquipConfimButton\nwait 2\nback\nwait 1\nback\nwait 2\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("Guide(Clone) <achievement_13> [button]", dumps[1]);
                Assert.Contains("Text \"Pirates\"", dumps[2]);
                // A pirate equipped, the port's guide drops the tip at once.
                Assert.DoesNotContain("<achievement_13>", dumps[3]);
            }
        }

        [Fact]
        public void TheWantedBoardShowsTheRanksAndTheSeasonsRewards()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(10, 1000, 0);
                // 250 points sit in rank 2, which starts at 200; the next rank starts at 300.
                account.WantedPoint = 250;
                account.WantedWin = 3;
                // A second account with 400 points appears on the board as Pirate2.
                Accounts.SignIn(Schema.Enums.Platform.Type.Google, "rival").WantedPoint = 400;
                string output = run.Play(PortTests.ToPort + "click ResourcePanel/OnClickWantedPointInfoButton\nwait 1\nclick WantedPointInfoPanel/OnClickSeasonReward\nwait 1\ndump");
                Assert.Equal("250", PortTests.Number(output, "wantedPointHaveText"));
                Assert.Equal("300", PortTests.Number(output, "wantedPointNextText"));
                Assert.Contains("wantedPointGradeImage <wanted_2>", output);
                // The board shows nine ranks.
                Assert.Equal(9, Regex.Matches(output, "Rank\\(Clone\\) <wanted_bord_").Count);
                Assert.Contains("Name \"Pirate Emperor\"", output);
                Assert.Contains("characterImage <char_1003>", output.Substring(output.LastIndexOf("    WantedRewardPanel")));
                // The ranking lists the players by their points; the board counts this player's wins.
                Assert.Matches("nameText \"Pirate2\"\n(?:.*\n)*? *scoreText \"400\"\n(?:.*\n)*? *nameText \"Pirate1\"\n(?:.*\n)*? *scoreText \"250\"", output);
                Assert.Contains("Win \"3 times\"", output);
            }
        }

        [Fact]
        public void AnExtensionBattleStartsFromTheNewestMap()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(1, 1000, 0);
                // One battle won: start, auto play to the clear, then back to the map.
                const string won = "click BattleInfoPanel/OnClickStart\nuntil InGameDeckPanel\nwait 3\nclick InGameDeckPanel/OnAutoPlay\nuntil ClearPanel\nwait 6\nclick ClearPanel/OnClickNext\nuntil WorldMapPanel\nwait 3\n";
                string output = run.Play(ToWorldMap + "click worldmap_1/Ship(Clone)\nwait 2\n" + won + "click map_ext_1/OnStartMission\nwait 1\n" + won
                    + "click map_ext_2/OnStartMission\nwait 1\n" + won + "dump\nclick WorldMapPanel/OnNextButton\nwait 4\ndump\nclick map_ext_3/OnStartMission\nwait 1\n" + won);
                Assert.Contains("map_ext_2", output);
                // Four battles are won, each spending one rudder.
                Assert.Equal(Accounts.RudderMax - 4, account.Currency.Rudder);
                // The second extension won opens the second sea, its enemies and its extension, won in turn.
                Assert.Equal(3, account.UserLevel);
                // The popup after the win shows the level reached and what it opens.
                string popup = output.Split("> dump")[1];
                Assert.Equal("2", PortTests.Number(popup, "curLevel"));
                Assert.Contains("Sub0 \"Colonies open\"", popup);
                // The slice between the last dump and the next start shows the second sea as it
                // opens.
                string sea = output.Substring(output.LastIndexOf("> dump"), output.IndexOf("> click map_ext_3") - output.LastIndexOf("> dump"));
                Assert.Contains("Dialog \"Skull Island\"", sea);
                Assert.Contains("map_ext_3", sea);
                Assert.Contains("\n  Ship(Clone) [button]", Regex.Match(sea, "\nworldmap_2\n(  .*\n)*").Value);
            }
        }
    }
}

namespace Game.Tests
{
    /// <summary>
    /// The rules the world map rests on, on the tables the patch loads: star totals from the stars
    /// won against each enemy, the stars a region's extension battles ask of the region before, and
    /// the wanted ranks by points.
    /// </summary>
    public class WorldMapRuleTests
    {
        /// <summary>
        /// Takes enemy ids and stars in pairs and sets them as the ClearRegion achievement's
        /// records; an odd count reads past the end of the array.
        /// </summary>
        static void Stars(params int[] enemyAndRecord)
        {
            Message.Module.Synchronize.UpdateAchievement records = new Message.Module.Synchronize.UpdateAchievement() { Type = (int)Schema.Enums.Achievement.Type.ClearRegion };
            for (int i = 0; i < enemyAndRecord.Length; i += 2)
                records.Records[enemyAndRecord[i]] = enemyAndRecord[i + 1];
            Override.Achievements.ClearRegion.Instance.SetData(records);
        }

        [Fact]
        public void AnExtensionOpensOnceTheRegionBeforeHasItsStars()
        {
            // Each test loads the patched tables itself.
            Patched.Load();
            UI.ExtensionShip ship = new UnityEngine.GameObject("ship").AddComponent<UI.ExtensionShip>();
            int cur = 0, need = 0;
            Stars();
            // Region 999 asks for no stars; with none won, region 1000 asks for
            // Config.BossStar.Region1.
            Assert.True(ship.CheckStarCnt(999, ref cur, ref need));
            Assert.Equal(0, need);
            Assert.False(ship.CheckStarCnt(1000, ref cur, ref need));
            Assert.Equal(Config.BossStar.Region1, need);
            // A region's stars are the stars won against each of its enemies.
            Stars(11, 4, 12, 2, 13, 0, 21, 3);
            Assert.True(ship.CheckStarCnt(1000, ref cur, ref need));
            Assert.Equal(3 + 1, cur);
            Assert.False(ship.CheckStarCnt(1001, ref cur, ref need));
            Assert.Equal(2, cur);
        }

        [Fact]
        public void WantedPointsClimbTheWantedRanks()
        {
            Patched.Load();
            // Rank 1 holds 0 to 199 and rank 2 starts at 200. No rank follows at 900, so the top
            // rank 9 is reached by then and is still held at 5000.
            Assert.Equal(1, Metadata.WantedRank.CurWantedRank(0).Id);
            Assert.Equal(1, Metadata.WantedRank.CurWantedRank(199).Id);
            Assert.Equal(2, Metadata.WantedRank.CurWantedRank(200).Id);
            Assert.Equal(2, Metadata.WantedRank.NextWantedRank(0).Id);
            Assert.Equal(3, Metadata.WantedRank.NextWantedRank(250).Id);
            Assert.Equal(9, Metadata.WantedRank.NextWantedRank(850).Id);
            Assert.Null(Metadata.WantedRank.NextWantedRank(900));
            Assert.Equal(9, Metadata.WantedRank.CurWantedRank(5000).Id);
        }

        [Fact]
        public void ALogbooksChaptersOpenOneByOneThenItsHardMode()
        {
            Patched.Load();
            Data.Logbook book = Data.Logbook.GenerateDataWithSchemaData(1);
            UI.LogbookPanel panel = UnityEngine.Object.Instantiate(ResourceManagerNew.Instance.Load("ui_prefab.unity3d", "LogbookPanel") as UnityEngine.GameObject).GetComponent<UI.LogbookPanel>();
            // Reports whether a chapter of a difficulty can be played and whether it is cleared.
            System.Func<int, int, string> page = (difficult, chapter) =>
            {
                panel.Init(book, difficult, chapter);
                return (panel.IsPlayerble ? "open" : "locked") + (panel.IsClear ? " cleared" : "");
            };
            // Chapter -1 is locked; at the start only the first normal chapter is open.
            Assert.Equal("locked", page(0, -1));
            Assert.Equal("open", page(0, 0));
            Assert.Equal("locked", page(0, 1));

            book.Clear(0, 0);
            // Clearing the same chapter twice still opens only the next one.
            book.Clear(0, 0);
            Assert.Equal("open cleared", page(0, 0));
            Assert.Equal("open", page(0, 1));
            Assert.Equal("locked", page(0, 2));
            Assert.Equal("locked", page(1, 0));

            // Chapters are cleared out of order, the last one first. Once all three normal
            // chapters are cleared, the first hard chapter opens.
            book.Clear(0, 2);
            book.Clear(0, 1);
            Assert.Equal("open cleared", page(0, 2));
            Assert.Equal("open", page(1, 0));
            Assert.Equal("locked", page(1, 1));

            // Hard chapters 1 and 2 are cleared without chapter 0, yet the book's chapter becomes
            // 2 and chapter 2 stays open.
            book.Clear(1, 1);
            book.Clear(1, 2);
            Assert.Equal(2, book.Schemadata.Chapter);
            Assert.Equal("open", page(1, 2));
        }
    }
}

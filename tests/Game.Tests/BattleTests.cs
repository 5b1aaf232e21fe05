using System.Collections.Generic;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Stages of the world map and of the logbook played as a player plays them: the cannon pulled
    /// and let go, a spell, a stage's map objects, the clear paid from the account, and the lose with
    /// its gunpowder bought again.
    /// </summary>
    public class BattleTests
    {
        const string ToStage = WorldMapTests.ToWorldMap
            + "click WorldMapPanel/OnPrevButton\nwait 4\nclick worldmap_1/Ship(Clone)\nwait 2\nclick BattleInfoPanel/OnClickStart\nuntil InGameDeckPanel\nwait 3\n"
            + "click InGameDeckPanel/OnCannonModeClick\nclick InGameDeckPanel/OnMoveClick\nwait 1\n";

        /// <summary>A player past the tutorial whose ship carries these pirates on its deck.</summary>
        static Account Crew(params int[] pirates)
        {
            Account account = PortTests.Player(3, 1000, 100);
            Schema.Data.Preset preset = new Schema.Data.Preset() { Slot = account.SelectedPresetSlot, Id = 1, Theme = 1 };
            preset.Floors.Add(new Schema.Data.Preset.ShipFloor());
            for (int i = 0; i < pirates.Length; i++)
            {
                Schema.Data.Character card = account.Cards.Find(c => c.Id == pirates[i]) ?? account.AddCard(pirates[i]);
                preset.Characters.Add(new Schema.Data.Preset.ShipChracter() { uid = card.UID, tableID = card.Id, lv = 1, posx = i * 2 - 3 });
            }
            account.Presets.Add(preset);
            return account;
        }

        [Fact]
        public void AStageIsWonByAPulledShotAndPaidFromTheAccount()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Crew(1001, 1002);
                string output = run.Play(ToStage + "click InGameDeckPanel/OnAskBtn\nwait 1\ndump\nclick StarShipInfoPanel/OnClickClose\nwait 1\n"
                    + "click DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nuntil ClearPanel\nwait 4\ndump\nclick ClearPanel/OnClickNext\nuntil WorldMapPanel");
                Assert.Contains("Time \"3 shots or fewer\"", output);
                // One shot wins all three stars (sent as 4); the stage pays its 100 gold, its reward
                // (one gold more) and its experience to both pirates aboard.
                KeyValuePair<int, int> stars = Assert.Single(account.RegionStars);
                Assert.Equal(4, stars.Value);
                Assert.Equal(Accounts.RudderMax - 1, account.Currency.Rudder);
                Assert.Equal(1000 + 100 + 1, account.Currency.Gold);
                Assert.All(account.Cards.FindAll(c => c.Id < 2000), card => Assert.Equal(50, card.Exp));
                string panel = output.Substring(output.LastIndexOf("    ClearPanel"));
                Assert.Equal(3, Regex.Matches(panel, "StarEffect\\(Clone\\)").Count);
                Assert.Contains("nameText \"Jack\"", panel);
                Assert.Contains("[SceneManager] loaded WorldmapScene", output.Substring(output.LastIndexOf("> click ClearPanel/OnClickNext")));
            }
        }

        [Fact]
        public void ACrewsSkillsFireInAStageAndNotOnTheWayThere()
        {
            using (GameRun run = new GameRun())
            {
                // A meteor caller stays aboard while a shooter is fired onto the enemy's deck.
                Crew(1106, 1102);
                string output = run.Play(ToStage + "click DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nuntil FX_Skill_Bullet(Clone)\nuntil FX_Skill_Meteor(Clone)");
                Assert.DoesNotContain("did not appear", output);
                Assert.DoesNotContain("Exception", output);
            }
            using (GameRun run = new GameRun())
            {
                // A pirate whose skill moves him plays its animation from the skill bundles.
                Crew(1118);
                string output = run.Play(ToStage + "click DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nwait 10");
                Assert.DoesNotContain("[Error]", output);
            }
        }

        [Fact]
        public void TheMultiShotSwitchTurnsOnAndOffFromItsOpenLevel()
        {
            using (GameRun run = new GameRun())
            {
                Crew(1001, 1002).UserLevel = 6;
                string output = run.Play(WorldMapTests.ToWorldMap + "click worldmap_5/Ship(Clone)\nwait 2\nclick BattleInfoPanel/OnClickStart\nuntil InGameDeckPanel\nwait 3\n"
                    + "click InGameDeckPanel/OnCannonModeClick\nwait 1\ndump\nclick InGameDeckPanel/SlotChange\nwait 1\ndump\nclick InGameDeckPanel/SlotChange\nwait 1\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("SlotChange <m_Sprite> [button]\n      ", dumps[1]);
                Assert.DoesNotContain("SlotText", dumps[1]);
                Assert.Contains("SlotChange <m_Sprite> [button]\n        SlotText", dumps[2]);
                Assert.DoesNotContain("SlotText", dumps[3]);
            }
        }

        [Fact]
        public void ASpellIsCastWhereThePlayerTapsForItsMana()
        {
            using (GameRun run = new GameRun())
            {
                Crew(1001, 1002);
                string output = run.Play(ToStage + "click InGameDeckPanel/OnSpell0\nclick ControllPanel\nwait 0.5\ndump\nclick ControllPanel\nclick ControllPanel\nclick ControllPanel\nwait 1\ndump\nclick InGameDeckPanel/OnSpell1\nclick ControllPanel\nwait 1");
                string[] dumps = output.Split("> dump");
                // The chosen heal is cast at each tap for 3 of the ship's 10 mana, until less than
                // that is left.
                Assert.Contains("FX_Spell_Heal(Clone)", dumps[1]);
                Assert.Equal("7", PortTests.Number(dumps[1], "SpellMana"));
                Assert.Equal("1", PortTests.Number(dumps[2], "SpellMana"));
                // The ship holds no second spell to choose.
                Assert.DoesNotContain("[Exception]", output);
            }
        }

        [Fact]
        public void ThreeShotsLostAtSeaLoseTheStageUntilGunpowderIsBought()
        {
            string weak = "wait 2\ndrag ControllPanel -30 -30\nwait 3\n";
            string lost = ToStage + "click DeckCoinSlot0\n" + weak + "click DeckCoinSlot1\n" + weak + "click DeckCoinSlot2\n" + weak
                + "until UILose\nwait 1\ndump\nclick UILose/OnGunpowder\nwait 1\n";
            using (GameRun run = new GameRun())
            {
                // Each weak shot falls short of the enemy into the sea; with the last pirate still
                // aboard, more gunpowder is offered for the level's price in jewels.
                Account account = Crew(1001, 1002, 1003, 1004);
                string output = run.Play(lost + "click InGameDeckPanel/OnMoveClick\nwait 1\nclick DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nuntil ClearPanel\nwait 1");
                Assert.Contains("TipText \"Out of gunpowder. Recharge it to fight on.\"", output);
                Assert.Equal(100 - 3, account.Currency.Cash);
                // Four shots win no star: the clear is sent as 1.
                Assert.Equal(1, Assert.Single(account.RegionStars).Value);
                Assert.DoesNotContain("! ClearPanel did not appear", output);
            }
            using (GameRun run = new GameRun())
            {
                Account account = Crew(1001, 1002, 1003, 1004);
                account.Currency.Cash = 2;
                string output = run.Play(lost + "dump\nclick UIPopup/CommonOk/Ok\nclick UILose/OnClose\nuntil WorldMapPanel");
                // Short of the price, the refusal is shown over the lose panel and nothing is taken;
                // closing the panel gives the stage up for the world map.
                string refused = output.Substring(output.LastIndexOf("> dump"));
                Assert.Contains("CommonOk", refused);
                Assert.Contains("    UILose", refused);
                Assert.Equal(2, account.Currency.Cash);
                Assert.Contains("[SceneManager] loaded WorldmapScene", output.Substring(output.LastIndexOf("> click UILose/OnClose")));
            }
            using (GameRun run = new GameRun())
            {
                // At level 1 the fourth pirate lost at sea too leaves nobody: the stage is lost with
                // a stronger pirate to hire.
                Crew(1001, 1002, 1003, 1004).UserLevel = 1;
                string output = run.Play(lost + "click InGameDeckPanel/OnMoveClick\nwait 1\nclick DeckCoinSlot0\n" + weak + "until UILose\nwait 1\ndump");
                Assert.Contains("TipText \"Hire a stronger pirate.\"", output.Substring(output.LastIndexOf("> dump")));
            }
        }

        [Fact]
        public void ALogbookChapterIsToldOnceThenFoughtAndItsClearOpensTheNext()
        {
            using (GameRun run = new GameRun())
            {
                Crew(1001);
                string output = run.Play(WorldMapTests.ToWorldMap
                    + "click WorldMapPanel/OnFreeMode\nuntil InGameFreeModePanel\nwait 2\n"
                    + "add Root _DebugAddUserLogbook\nset Root _DebugAddUserLogbook.id 1\nset Root _DebugAddUserLogbook.AddData true\nwait 1\n"
                    + "click InGameFreeModePanel/OnLogbookButtonClick\nuntil LogbookPanel\nwait 3\ndump\nclick LogbookPanel/OnClickNextPage\nwait 2\n"
                    + "click LogbookPanel/OnClickNextPage\nwait 2\ndump\nclick Normal/OnClickStart\nwait 1\nclick LogbookPanel/OnClickPreviousPage\nwait 2\nclick Normal/OnClickStart\n"
                    + "until NarrationPanel\nwait 1\ntap\nwait 0.5\ndump\ntap\nwait 3\ndump\nclick DeckCoinSlot0\nwait 2\nclick ControllPanel\nuntil LogbookPanel\nwait 5\ndump\n"
                    + "click Normal/OnClickStart\nuntil NarrationPanel\nwait 1\ntap\nwait 0.5\ntap\nwait 3\nclick DeckCoinSlot0\nwait 2\nclick ControllPanel\nuntil LogbookPanel\nwait 5\n"
                    + "click Normal/OnClickStart\nuntil NarrationPanel\nwait 1\ntap\nwait 0.5\ntap\nclick InGameDeckPanel/OnAutoPlay\nwait 20\nuntil LogbookPanel\nwait 5\ndump\n"
                    + "click LogbookPanel/OnClickHardButton\nclick LogbookPanel/OnClickPreviousPage\nwait 2\nclick LogbookPanel/OnClickPreviousPage\nwait 2\ndump");
                string[] dumps = output.Split("> dump");
                // The book opens on its cover and turns its pages both ways.
                Assert.Contains("Name \"The First Voyage\"", dumps[1]);
                Assert.Contains("Explain \"The story of Jack's first adventure\"", dumps[1]);
                Assert.Contains("Name \"The Storm\"", dumps[2]);
                // The locked chapter shows no start button, only the lock.
                Assert.Contains("Unable\n          Locked", dumps[2]);
                Assert.Contains("! nothing to click at Normal/OnClickStart", dumps[2]);
                // The chapter's script tells its story once, then the fight begins.
                Assert.Contains("DialogText \"Jack set out on his first voyage with a small ship and one friend.", dumps[3]);
                Assert.DoesNotContain("NarrationPanel", dumps[4]);
                Assert.Contains("    InGameDeckPanel", dumps[4]);
                // Back in the book, the chapter won is kept and the page turns to the next.
                Assert.Contains("Name \"The Storm\"", dumps[5].Substring(dumps[5].IndexOf("    LogbookPanel")));
                // The last chapter, won by auto play while its captain still speaks, ends in the book
                // on its own page, named and marked cleared, without the battle's panels; hard mode
                // opens at the first chapter.
                Assert.DoesNotContain("InGameDeckPanel", dumps[6]);
                Assert.Contains("Name \"The Treasure\"\n          Text\n        NormalClear", dumps[6]);
                Assert.Contains("Name \"Setting Sail\"", dumps[7]);
                Assert.Contains("Hard\n          OnClickStart", dumps[7]);
            }
        }

        [Fact]
        public void TheBossStagesTrapAndKegActOnTheBoarderThatReachesThem()
        {
            using (GameRun run = new GameRun())
            {
                Account account = Crew(1001);
                Schema.Data.Region region = new Schema.Data.Region() { Pos = 1 };
                region.Infos.Add(new Schema.Data.Region.Info() { Id = 13 });
                account.Regions[1000] = region;
                string output = run.Play(ToStage + "dump\nclick DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nuntil ClearPanel\ndump");
                string[] dumps = output.Split("> dump");
                // The boss's ship carries spikes and a gunpowder keg; the keg is used up by the
                // pirate who reaches it, the spikes stay.
                Assert.Contains("      MapObject_316\n", dumps[1]);
                Assert.Contains("      MapObject_304\n", dumps[1]);
                Assert.Contains("      MapObject_316\n", dumps[2]);
                Assert.DoesNotContain("MapObject_304", dumps[2]);
                Assert.Equal(13, Assert.Single(account.RegionStars).Key);
            }
        }
    }

    /// <summary>
    /// The rules a battle rests on, on the battle scene in this process: hits, paths, the sea's
    /// waves, and when a battle is won or lost.
    /// </summary>
    public class BattleRuleTests
    {
        static ShipObject Line(NaviStage stage, params Vector3[] points)
        {
            ShipObject piece = new GameObject("Line", typeof(ShipObject)).GetComponent<ShipObject>();
            piece.transform.SetParent(stage.transform, false);
            piece.NaviLine.Navipoints = new List<Vector3>(points);
            piece.NaviLine.Linetypes = new NaviLine.LineType[points.Length - 1];
            piece.NaviLine.Me = piece;
            stage.AddShipObject(piece);
            return piece;
        }

        static NaviStage Stage(params Vector3[][] lines)
        {
            NaviStage stage = new GameObject("Stage", typeof(NaviStage)).GetComponent<NaviStage>();
            foreach (Vector3[] line in lines)
                Line(stage, line);
            stage.NaviStageSetting();
            NaviManager.Instance.AddNaviStage(stage);
            return stage;
        }

        [Fact]
        public void EnemiesWhoMeetFightUntilOneFallsAndAShooterShootsOnlyInRange()
        {
            Battlefield.EnemyShip();
            Character sword = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 0, 0.5f);
            Character lance = Patched.Pirate(1003, Enums.Pirate.Team.Enemy, 0.5f, 0.5f);
            sword.SetCurAi(Enums.CardMeta.AI.Search);
            lance.SetCurAi(Enums.CardMeta.AI.Search);
            // They fight where they meet until one falls; the one left standing has been hit too.
            Assert.True(Host.RunUntil(() => !sword.IsLive || !lance.IsLive, 600));
            Character standing = sword.IsLive ? sword : lance;
            Assert.True(standing.CurHp < standing.MaxHp);

            Battlefield.EnemyShip();
            Character pistol = Patched.Pirate(1002, Enums.Pirate.Team.Ally, -5, 0.5f);
            Character far = Patched.Pirate(1004, Enums.Pirate.Team.Enemy, 5, 0.5f);
            pistol.SetCurAi(Enums.CardMeta.AI.Stay);
            far.SetCurAi(Enums.CardMeta.AI.Stay);
            Host.Frames(60);
            Assert.Equal(far.MaxHp, far.CurHp);
            far.SetWorldPos(new Vector2(-1, 0));
            pistol.Target = far;
            Host.Frames(60);
            Assert.True(far.CurHp < far.MaxHp);
        }

        [Fact]
        public void TheCannonHoldsOnePirateAgainOnceMultiShotIsTurnedOff()
        {
            CharacterCannon cannon = Battlefield.EnemyShip().myShip.CharacterCannon;
            cannon.SwitchCannonSlot();
            for (int i = 0; i < 3; i++)
                cannon.LoadCharacter(Patched.Pirate(1001, Enums.Pirate.Team.Ally, -5 + i, 0.5f));
            Assert.Equal(3, cannon.GetSelectedCharacterSize());
            cannon.SwitchCannonSlot();
            cannon.LoadCharacter(Patched.Pirate(1001, Enums.Pirate.Team.Ally, -1, 0.5f));
            Assert.Equal(1, cannon.GetSelectedCharacterSize());
        }

        [Fact]
        public void AWalkCrossesTheSectorsBetweenAndALedgeAboveIsJumpedTo()
        {
            Battlefield.Load();
            Stage(new[] { new Vector3(-6, 0), new Vector3(-1, 0), new Vector3(0, 2), new Vector3(1, 0), new Vector3(6, 0) },
                new[] { new Vector3(8, 3), new Vector3(14, 3) });
            Character c = Patched.Pirate(1001, Enums.Pirate.Team.Ally, -5, 0.5f);
            Host.Frames(3);
            c.SetDesirePos(new Vector3(5, 0, 0));
            float top = 0;
            Assert.True(Host.RunUntil(() => { top = Mathf.Max(top, c.GetWorldPos().y); return c.IsArrive && c.GetWorldPos().x > 4.9f; }, 150));
            // Over the hill without leaving the ground.
            Assert.Equal(2, top, 1);

            c.SetDesirePos(new Vector3(10, 3, 0));
            Assert.True(Host.RunUntil(() => c.GetIsJump(), 60));
            Assert.True(Host.RunUntil(() => !c.GetIsJump() && c.GetWorldPos().y > 2.9f, 60));
            Assert.True(Host.RunUntil(() => c.GetWorldPos().x > 9.9f, 60));
        }

        [Fact]
        public void TheSeasWaveRowsShrinkTowardTheHorizon()
        {
            Battlefield.Load();
            GameObject sea = Object.Instantiate(ResourceManagerNew.Instance.Load("background_prefab.unity3d", "bg_sea_1") as GameObject);
            Host.Frames(1);
            WaveObjects waves = sea.GetComponentInChildren<WaveObjects>();
            List<Transform> rows = new List<Transform>();
            foreach (Transform wave in waves.transform)
            {
                if (wave.GetComponent<WaveObjects.waveChild>() != null)
                    rows.Add(wave);
            }
            // A 60 by 6 field with waves every 8 across: 5 rows of 8, the gap between rows growing
            // by a fifth of 2 until it is 2, and each row higher up a fifth smaller.
            Assert.Equal(40, rows.Count);
            // The rows narrow less than they flatten: the top row is 0.7 / 1.5 as wide.
            rows.Sort((a, b) => b.localPosition.z.CompareTo(a.localPosition.z));
            Assert.Equal(0.7f / 1.5f, rows[0].localScale.x, 3);
            Assert.Equal(1f, rows[rows.Count - 1].localScale.x, 3);
            Assert.True(rows[0].localScale.y < 0.25f);
        }

        /// <summary>Both ships as a region stage builds them: a pirate on the player's deck, one
        /// on the enemy's; the battle running.</summary>
        static Scene.InGameScene Battle(out Character mine, out Character theirs)
        {
            Scene.InGameScene scene = Battlefield.Load();
            scene.CurIniter = new Scene.InGameScene.UnknownIniter();
            SerialData.Ship layout = Battlefield.Layout();
            layout.Characters.Add(new SerialData.Ship.ShipChracter() { tableID = 1001, lv = 1, posx = -2 });
            layout.Characters.Add(new SerialData.Ship.ShipChracter() { tableID = 1002, lv = 1, posx = 2 });
            scene.myShip.CreateShip(layout, true);
            scene.myShip.SetPos(new Vector2(-20, 0));
            layout.Characters.RemoveAt(1);
            layout.Characters[0].tableID = 1004;
            scene.enemyShip.CreateShip(layout, true);
            Host.Frames(2);
            mine = scene.myShip.GetCharactersInShip()[0];
            theirs = scene.enemyShip.GetCharactersInShip()[0];
            scene.ChangeGameState(Scene.InGameScene.GameState.Battle);
            return scene;
        }

        internal static bool Shown<T>() where T : MonoBehaviour
        {
            T panel;
            return UIManager.Instance.TryGetPanel(out panel) && panel != null;
        }

        [Fact]
        public void ABattleIsWonOnceTheEnemyCrewIsGoneAndLostWhenNoShotIsLeft()
        {
            Character mine, theirs;
            Battle(out mine, out theirs);
            Assert.True(Shown<UI.ControllPanel>());
            theirs.Dead();
            // The result waits two seconds after the last enemy is gone.
            Host.Frames(40);
            Assert.True(Shown<UI.ControllPanel>());
            Assert.True(Host.RunUntil(() => !Shown<UI.ControllPanel>(), 90));
            Assert.True(!Shown<UI.UILose>());

            Battle(out mine, out theirs);
            // A pirate still in the air holds the result off; once he is lost at sea, with no
            // gunpowder left and nobody aboard the enemy's ship the battle is lost, and more
            // gunpowder is offered.
            mine.OnFire(new Vector2(0, 30));
            UserDataManager.Instance.GunpowderCost = 0;
            Host.Frames(60);
            Assert.True(!Shown<UI.UILose>());
            Assert.True(Host.RunUntil(() => Shown<UI.UILose>(), 150));
            Assert.True(Host.Find("UILose/OnGunpowder").activeSelf);
            Assert.True(!Shown<UI.InGameDeckPanel>());
        }
    }
}

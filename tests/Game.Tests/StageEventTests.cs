using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A stage's script, run by the stage event manager on the battle scene in this process: each
    /// step starts when the one before it is done.
    /// </summary>
    public class StageEventTests
    {
        [Fact]
        public void TheFirstBattlesScriptWaitsForEachStepsCondition()
        {
            Scene.InGameScene scene = Battlefield.Load();
            scene.CurIniter = new Scene.InGameScene.UnknownIniter();
            SerialData.Ship layout = Battlefield.Layout();
            layout.Characters.Add(new SerialData.Ship.ShipChracter() { tableID = 1001, lv = 1, posx = -2 });
            layout.Characters.Add(new SerialData.Ship.ShipChracter() { tableID = 1002, lv = 1, posx = 2 });
            scene.myShip.CreateShip(layout, true);
            scene.myShip.SetPos(new Vector2(-14, 0));
            scene.enemyShip.CreateShip(Battlefield.Layout(), true);
            Host.Frames(2);
            Character jack = scene.myShip.GetCharactersInShip().Find(c => c.metadata.Id == 1001);

            StageEventManager.Instance.LoadEvent("tutorial_battle");
            Host.Frames(1);
            // The fade comes first; the narrator speaks once it is over.
            Assert.True(BattleRuleTests.Shown<UI.FadePanel>());
            Assert.False(BattleRuleTests.Shown<UI.NarrationPanel>());
            Assert.True(Host.RunUntil(() => BattleRuleTests.Shown<UI.NarrationPanel>(), 60));

            // The narrator and then Jack wait to be read; the battle begins only after them.
            Assert.True(Host.RunUntil(() => { Host.Tap(); return BattleRuleTests.Shown<UI.CharacterTalkPanel>(); }, 120));
            Assert.Equal(Scene.InGameScene.GameState.Block, scene.GetState());
            Assert.True(Host.RunUntil(() => { Host.Tap(); return scene.GetState() == Scene.InGameScene.GameState.Battle; }, 120));

            // The finger points at the cannon's surface while the script waits for a shot.
            Assert.True(Host.RunUntil(() => Host.Find("TopFinger") != null, 30));
            Host.Frames(60);
            Assert.True(Host.Find("TopFinger") != null);
            Assert.True(StageEventManager.Instance.IsRunning);

            CharacterCannon cannon = scene.myShip.CharacterCannon;
            cannon.LoadCharacter(jack);
            Host.Frames(5);
            cannon.MsgFireCharacter(2000, 4500);
            Assert.True(Host.RunUntil(() => jack.GetIsFiring(), 10));

            // The finger goes; Jack speaks only once he has landed.
            Assert.True(Host.RunUntil(() => !BattleRuleTests.Shown<UI.UITutorialFingerPanel>(), 10));
            Assert.False(BattleRuleTests.Shown<UI.UISpeechBubble>());
            Assert.True(Host.RunUntil(() => !jack.GetIsFiring(), 150));
            Host.Frames(2);
            Assert.True(Host.Find("UISpeechBubble") != null);
        }

        [Fact]
        public void AChaptersScriptShowsTheEnemyAndItsCaptainAndWaitsForHisWords()
        {
            Scene.InGameScene scene = Battlefield.Load();
            scene.CurIniter = new Scene.InGameScene.UnknownIniter();
            scene.myShip.CreateShip(Battlefield.Layout(), true);
            scene.myShip.SetPos(new Vector2(-18, 0));
            scene.enemyShip.CreateShip(Battlefield.Layout(), true);
            scene.enemyShip.SetPos(new Vector2(12, 0));
            Host.Frames(2);

            StageEventManager.Instance.LoadEvent("logbook_1_2");
            Assert.True(Host.RunUntil(() => BattleRuleTests.Shown<UI.NarrationPanel>(), 30));
            Assert.True(Host.RunUntil(() => { Host.Tap(); return !BattleRuleTests.Shown<UI.NarrationPanel>(); }, 120));

            // The camera goes over to the enemy's ship, where the captain comes aboard and speaks;
            // the fight waits until his words are read.
            Assert.True(Host.RunUntil(() => Host.Find("UISpeechBubble") != null, 30));
            Assert.Equal(12, CameraManager.Instance.DestPos.x);
            Character captain = CharacterManager.Instance.CharacterList.Find(c => c != null && c.metadata.Id == 1003);
            Assert.Equal(Enums.Pirate.Team.Enemy, captain.GetCurTeam());
            Assert.True(Host.RunUntil(() => scene.enemyShip.GetCharactersInShip().Contains(captain), 60));
            Assert.Equal(Scene.InGameScene.GameState.Block, scene.GetState());
            Assert.True(Host.RunUntil(() => { Host.Tap(); return scene.GetState() == Scene.InGameScene.GameState.Battle; }, 60));
            Assert.Null(Host.Find("UISpeechBubble"));
        }

        [Fact]
        public void ACharacterChangeReplacesEveryPirateItNames()
        {
            Patched.Pirates();
            Patched.Pirate(1001, Enums.Pirate.Team.Ally, 0);
            Patched.Pirate(1001, Enums.Pirate.Team.Ally, 2);
            Patched.Pirate(1002, Enums.Pirate.Team.Enemy, 5);

            StageEvent.StageEvent change = new StageEvent.CharChangeGRP();
            change.Init(new[] { "CharChangeGRP", "1001", "1003" });
            change.Start();
            change = new StageEvent.CharChangeAll();
            change.Init(new[] { "CharChangeAll", "Enemy", "1004" });
            change.Start();
            Host.Frames(1);

            List<Character> list = CharacterManager.Instance.CharacterList;
            Assert.Equal(2, list.FindAll(c => c.metadata.Id == 1003 && c.GetCurTeam() == Enums.Pirate.Team.Ally).Count);
            Assert.Equal(1, list.FindAll(c => c.metadata.Id == 1004 && c.GetCurTeam() == Enums.Pirate.Team.Enemy).Count);
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void ATeamsBuffReachesEveryPirateOnIt()
        {
            Patched.Pirates();
            Character[] allies = { Patched.Pirate(1001, Enums.Pirate.Team.Ally, 0), Patched.Pirate(1001, Enums.Pirate.Team.Ally, 2) };
            Character enemy = Patched.Pirate(1002, Enums.Pirate.Team.Enemy, 5);

            StageEvent.StageEvent buff = new StageEvent.CharHPAll();
            buff.Init(new[] { "CharHPAll", "Ally", "250", "true" });
            buff.Start();

            Assert.All(allies, c => Assert.Equal(1, c.AIDisable));
            Assert.Equal(0, enemy.AIDisable);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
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
            Character sword = Battlefield.Pirate(1001, Enums.Pirate.Team.Ally, 0);
            Character lance = Battlefield.Pirate(1003, Enums.Pirate.Team.Enemy, 0.5f);
            sword.SetCurAi(Enums.CardMeta.AI.Search);
            lance.SetCurAi(Enums.CardMeta.AI.Search);
            // They fight where they meet until one falls; the one left standing has been hit too.
            Assert.True(Host.RunUntil(() => !sword.IsLive || !lance.IsLive, 600));
            Character standing = sword.IsLive ? sword : lance;
            Assert.True(standing.CurHp < standing.MaxHp);

            Battlefield.EnemyShip();
            Character pistol = Battlefield.Pirate(1002, Enums.Pirate.Team.Ally, -5);
            Character far = Battlefield.Pirate(1004, Enums.Pirate.Team.Enemy, 5);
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
        public void AWalkCrossesTheSectorsBetweenAndALedgeAboveIsJumpedTo()
        {
            Battlefield.Load();
            Stage(new[] { new Vector3(-6, 0), new Vector3(-1, 0), new Vector3(0, 2), new Vector3(1, 0), new Vector3(6, 0) },
                new[] { new Vector3(8, 3), new Vector3(14, 3) });
            Character c = Battlefield.Pirate(1001, Enums.Pirate.Team.Ally, -5);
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

        static bool Shown<T>() where T : MonoBehaviour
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

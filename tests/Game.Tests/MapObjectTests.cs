using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle scene as its view holds it (both ships and the managers), in this process on the
    /// engine stand-in, with the tables loaded; ships are built from layouts as stages build them.
    /// </summary>
    static class Battlefield
    {
        public static Scene.InGameScene Load()
        {
            Patched.Load();
            foreach (string bundle in new[] { "ship_prefab", "data_map", "data_event", "background_prefab", "scene" })
                AssetBundleManager.LoadAssetBundle(bundle + ".unity3d", false);
            Assert.True(Host.RunUntil(() => AssetBundleManager.IsDownLoadComplete(), 50));
            Host.LoadScene("InGameScene", null);
            ResourceManagerNew.Instance.LoadAsync(Scene.InGameScene.EffectAssetBundles, null, 3);
            Assert.True(Host.RunUntil(() => ResourceManagerNew.Instance.IsDone(), 50));
            return Scene.InGameScene.Instance;
        }

        public static SerialData.Ship Layout(params SerialData.Ship.ShipMapObj[] objects)
        {
            return new SerialData.Ship
            {
                Id = 1, Theme = 1, Characters = new List<SerialData.Ship.ShipChracter>(), MapObjs = new List<SerialData.Ship.ShipMapObj>(objects),
                DecoObjs = new List<SerialData.Ship.ShipDeco>(), Floors = new List<SerialData.Ship.ShipFloor>(),
                Masts = new List<SerialData.Ship.ShipMast>(), SkyYards = new List<SerialData.Ship.ShipYard>()
            };
        }

        public static SerialData.Ship.ShipMapObj Object(int id, float x, int num = 0)
        {
            return new SerialData.Ship.ShipMapObj { tableID = id, posx = x, posy = 0, num = num, lv = 1 };
        }

        /// <summary>The enemy's ship at the origin, its deck at height 0 from x -6 to 6.</summary>
        public static Scene.InGameScene EnemyShip(params SerialData.Ship.ShipMapObj[] objects)
        {
            Scene.InGameScene scene = Load();
            SerialData.Ship layout = Layout(objects);
            System.Collections.ArrayList metas = null;
            layout.GetMetaList(ref metas);
            ResourceManagerNew.Instance.LoadAsync(metas, null, 3);
            Assert.True(Host.RunUntil(() => ResourceManagerNew.Instance.IsDone(), 50));
            scene.enemyShip.CreateShip(layout, true);
            Host.Frames(2);
            return scene;
        }

        public static MapObject Placed(int id)
        {
            return MapObjectManager.Instance.mapObjList.Find(m => m != null && m.Metadata != null && m.Metadata.Id == id);
        }
    }

    /// <summary>
    /// Map objects a stage places on the enemy's ship, acting on the player's pirates that reach
    /// them (a trap on the enemy's ship is set for the enemy's opponents).
    /// </summary>
    public class MapObjectTests
    {
        [Fact]
        public void ABombKickedByABoarderBlowsUpOnlyTheBoarders()
        {
            Battlefield.EnemyShip(Battlefield.Object(302, 2));
            // The boarder walks across the deck and kicks the bomb ahead on the way, toward a guard
            // who stands aside from the fight.
            Character boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, -1, 0.5f);
            Character guard = Patched.Pirate(1004, Enums.Pirate.Team.Enemy, 4.5f, 0.5f);
            guard.AIDisable++;
            guard.EngageDisable++;
            Host.Frames(2);
            boarder.SetDesirePos(new Vector3(5.5f, 0, 0));

            Assert.True(Host.RunUntil(() => Battlefield.Placed(302) == null || !Battlefield.Placed(302).IsLive, 150));
            Assert.True(boarder.CurHp <= boarder.MaxHp - 40);
            Assert.Equal(guard.MaxHp, guard.CurHp);

            // The bomb a pirate's skill throws has no blast effect of its own; it still goes once
            // it has blown.
            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.MapObject>(40000), true);
            MapObject_Bomb thrown = MapObjectManager.AddMapObject(40000) as MapObject_Bomb;
            thrown.SetWorldPos(new Vector2(-4, 0.5f));
            thrown.SetSpeed(1);
            thrown.OnBomb();
            Assert.True(Host.RunUntil(() => !thrown.IsLive, 90));
        }

        [Fact]
        public void PickupsPoolsAndSpikesActOnTheBoarderThatReachesThem()
        {
            // The keg gives the gunpowder of the table's second row and is used up.
            Battlefield.EnemyShip(Battlefield.Object(304, 1));
            UserDataManager.Instance.GunpowderCost = 100;
            Character boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 1, 0.5f);
            Assert.True(Host.RunUntil(() => Battlefield.Placed(304) == null, 60));
            Assert.Equal(100 + TableDataManager.GetMetadata<Metadata.Gunpowder>(2).Charge, (int)UserDataManager.Instance.GunpowderCost);

            // The pool poisons whoever steps in; the poison keeps biting after the step.
            Battlefield.EnemyShip(Battlefield.Object(312, 1));
            boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 1, 0.5f);
            Host.Frames(10);
            Assert.NotNull(boarder.GetStatusEffect(typeof(StatusEffect.Poison)));
            boarder.SetWorldPos(new Vector2(4, 0));
            Host.Frames(40);
            Assert.True(boarder.CurHp < boarder.MaxHp);

            // The spikes strike for their damage and stay.
            Battlefield.EnemyShip(Battlefield.Object(316, 1));
            boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 1, 0.5f);
            Assert.True(Host.RunUntil(() => boarder.CurHp < boarder.MaxHp, 60));
            Assert.Equal(boarder.MaxHp - 10, boarder.CurHp);
            Assert.True(Battlefield.Placed(316).IsLive);
        }

        [Fact]
        public void AWarpGateSendsABoarderToTheExitOfItsColourAndAJumpPadThrowsHimUp()
        {
            Battlefield.EnemyShip(Battlefield.Object(307, -1, 1), Battlefield.Object(308, 5, 1));
            Character boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, -4, 0.5f);
            Host.Frames(2);
            boarder.SetDesirePos(new Vector3(1, 0, 0));
            Assert.True(Host.RunUntil(() => boarder.GetWorldPos().x > 4, 60));
            Assert.True(boarder.GetWorldPos().x < 5.5f);

            Battlefield.EnemyShip(Battlefield.Object(310, 1));
            boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 1, 0.5f);
            Assert.True(Host.RunUntil(() => boarder.GetWorldPos().y > 5, 60));
            Assert.Equal(1, boarder.GetWorldPos().x, 1);
        }

        [Fact]
        public void TheCheerFlagLiftsOnlyTheCrewOfItsOwnShip()
        {
            Battlefield.EnemyShip(Battlefield.Object(311, 1));
            Character crew = Patched.Pirate(1004, Enums.Pirate.Team.Enemy, 2, 0.5f);
            Character boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 0, 0.5f);
            crew.AIDisable++;
            boarder.AIDisable++;
            Host.Frames(20);
            Assert.NotNull(crew.GetStatusEffect(typeof(StatusEffect.AddedStatusBuff)));
            Assert.Null(boarder.GetStatusEffect(typeof(StatusEffect.AddedStatusBuff)));
        }

        [Fact]
        public void ABarricadeHitsAndThrowsBackUntilItsHitsAreSpent()
        {
            Battlefield.EnemyShip(Battlefield.Object(305, 1));
            Character boarder = Patched.Pirate(1001, Enums.Pirate.Team.Ally, -2, 0.5f);
            Host.Frames(2);
            boarder.SetDesirePos(new Vector3(4, 0, 0));
            Assert.True(Host.RunUntil(() => boarder.CurHp < boarder.MaxHp, 60));
            Host.Frames(5);
            Assert.True(boarder.GetWorldPos().x < 1);
            Assert.True(Host.RunUntil(() => Battlefield.Placed(305) == null, 200));
            Assert.Equal(boarder.MaxHp - 3 * 10, boarder.CurHp);
            Assert.True(Host.RunUntil(() => boarder.GetWorldPos().x > 3.9f, 100));
        }
    }
}

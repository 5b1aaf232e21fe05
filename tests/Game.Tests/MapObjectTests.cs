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

        public static Character Pirate(int card, Enums.Pirate.Team team, float x)
        {
            Character c = CharacterManager.Instance.AddCharacter(card, 1);
            c.SetCurTeam(team);
            c.SetWorldPos(new Vector2(x, 0.5f));
            return c;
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
            Character boarder = Battlefield.Pirate(1001, Enums.Pirate.Team.Ally, -1);
            Character guard = Battlefield.Pirate(1004, Enums.Pirate.Team.Enemy, 4.5f);
            guard.AIDisable++;
            guard.EngageDisable++;
            Host.Frames(2);
            boarder.SetDesirePos(new Vector3(5.5f, 0, 0));

            Assert.True(Host.RunUntil(() => Battlefield.Placed(302) == null || !Battlefield.Placed(302).IsLive, 150));
            Assert.True(boarder.CurHp <= boarder.MaxHp - 40);
            Assert.Equal(guard.MaxHp, guard.CurHp);
        }
    }
}

/*
 * Runs the home port scene: the player's ship, some of their idle pirates and level-gated NPCs
 * that talk. OnSceneStart sets up panels and camera, rebuilds the ship, spawns user pirates and
 * then NPCs, and builds the navigation quad tree last, once everything is placed. Pirates and NPCs
 * draw from the shared tempCharPos list; pirates remove the points they take, so NPCs pick among
 * what is left. Update polls public flags that other code sets, clears each one as it acts, and
 * also drives tutorial redirects and reward and notice popups. PreSceneExit tears down the ship,
 * map objects and characters before the next scene.
 */
using static ResourceManagerNew;
using Spine.Unity;
using UI;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Metadata;

namespace Scene
{
    public class PortScene : Base
    {
        #region [Singleton Pattern]
        /// <summary>
        /// Assigned by the constructor, so it refers to the most recently constructed port scene.
        /// </summary>
        public static PortScene Instance;

        public PortScene()
        {
            PortScene.Instance = this;
        }
        #endregion

        #region [Resource Loader]

        [AssetBundleLoader]
        static public void PortSceneResourceLoad(object obj)
        {
        }

        public class AssetBundle
        {
            [ResourceManagerNew.AssetBundle("spine.unity3d", "W_FishingRod")]
            public SkeletonDataAsset FishingRodSkeletonData;
        }

        /// <summary>
        /// OnSceneStart reads the colosseumPopup and arenaPopup flags; the other fields are not
        /// read in this class.
        /// </summary>
        public class Option : Base.Option
        {
            public bool colosseumPopup = false;
            public bool arenaPopup = false;
            public bool popup = false;
            public bool ResourceLoaded = true;
        }
        #endregion

        /// <summary>
        /// Shared spawn points. CreateUserCharacters removes each point it uses, and CreateNpc
        /// picks randomly among the rest without removing any.
        /// </summary>
        [SerializeField]
        private List<GameObject> tempCharPos = new List<GameObject>();

        /// <summary>
        /// Indexed directly by an NPC row's Appear_dummy when that value is below 100.
        /// </summary>
        [SerializeField]
        private List<GameObject> NpcCharPos = new List<GameObject>();

        [SerializeField]
        List<Character> listNpc = new List<Character>();

        [SerializeField]
        public ShipMap myShip = null;

        [SerializeField]
        public ShipMap portMap = null;

        [SerializeField]
        private GameObject SadStatue = null;

        [SerializeField]
        Rect CamLimit = new Rect(-50f, -15f, 120f, 40f); //세로맵에 최적화됨.

        /// <summary>
        /// Upper bound on how many of the player's pirates are spawned in the port.
        /// </summary>
        const int MaxViewPirates = 5;

        public static bool CheckPackage = true;

        /// <summary>
        /// Set by Init from the incoming option; null when the option was missing or of another
        /// type, which OnSceneStart allows for.
        /// </summary>
        public static PortScene.Option SceneOption;

        /// <summary>
        /// Set at the end of OnSceneStart; Update's reward, relogin and notice logic waits for it.
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// Static, so the time accumulates across port visits and the notice popup fires at most
        /// once per process.
        /// </summary>
        private static float popUpDelay = 0f;

        public static PortScene.AssetBundle AssetBundles = new PortScene.AssetBundle();
        /// <summary>
        /// Static scratch list, cleared both before filling and after use in CreateUserCharacters.
        /// </summary>
        private static ArrayList ShuffledPirates = new ArrayList();

        public override void OnSceneStart()
        {
            // Seeds Unity's random generator from the whole seconds since startup, so NPC rolls
            // and spawn choices vary between visits.
            Random.seed = (int)Time.time;
            base.OnSceneStart();
            var resourcePanel = UIManager.Instance.Show<ResourcePanel>();
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.WantedPoint);
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gold);
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gem);
            resourcePanel.Init(ResourcePanel.StateType.Closed);

            UIManager.Instance.Show<InPortPanel>();

            UIManager.Instance.Show<ControllPanel>();

            GuidePanel guidePanel = UIManager.Instance.Show<GuidePanel>();
            guidePanel.Init();

            CameraManager.Instance.SetCameraLimit(CamLimit);


            // The ship is rebuilt before the camera is placed and before characters spawn.
            ReCreateShip();


            CameraManager.Instance.SetDesirePos2(new Vector2(-35f, 0f), 3f);
            CameraManager.Instance.SetPos(new Vector2(-35f, 3f));
            CameraManager.Instance.SetOrthoSize(10f);
            CameraManager.Instance.SetOrthoDestSize(10.5f);

			portMap.NaviStageSetting();

            CreateUserCharacters();
            CreateNpc();

            // Statue shown only from user level 39 upward.
            if (UserDataManager.Instance.UserLevel >= 39)
            {
                SadStatue.SetActive(true);
            }

            if (SceneOption != null)
            {
                if (SceneOption.colosseumPopup)
                {
                    var panel = UIManager.Instance.Show<ColosseumInfoPanel>();
                    panel.Init();
                }
                if (SceneOption.arenaPopup)
                {
                    var panel = UIManager.Instance.Show<ArenaInfoPanel>();
                    panel.Init();
                }
            }

            // Hides the gauges of all existing characters and map objects, skipping null entries
            // left in the managers' lists.
            foreach (var iter in CharacterManager.Instance.CharacterList)
            {
                if (iter == null)
                {
                    continue;
                }

                iter.DisableGuage();
            }

            foreach (var iter in MapObjectManager.Instance.mapObjList)
            {
                if (iter == null)
                {
                    continue;
                }

                iter.DisableGuage();
            }

            isStart = true;
            // Built last so the quad tree includes the ship, pirates and NPCs placed above.
            NaviManager.Instance.BuildQuadTree();
        }


        /// <summary>
        /// Terminates the ship before the manager-wide teardown of map objects and characters.
        /// </summary>
        public override void PreSceneExit(System.Type nextScene, Base.Option nextSceneOption)
        {
            myShip.Terminate();
            MapObjectManager.Instance.TerminateAllMapObject();
            CharacterManager.Instance.TerminateAllCharacter();
        }

        /// <summary>
        /// For each NPC row whose inclusive level range holds the user's level, a percent roll
        /// decides whether it appears, where it stands, and which talk lines it gets.
        /// </summary>
        public void CreateNpc()
        {
            System.Collections.ArrayList datas = TableDataManager.GetMetadatas<Metadata.AppearNPC>();
            System.Collections.ArrayList talkdatas = TableDataManager.GetMetadatas<Metadata.TalkNPC>();
            foreach (Metadata.AppearNPC data in datas)
            {
                if (UserDataManager.Instance.UserLevel < data.Appear_MinLV ||
                    UserDataManager.Instance.UserLevel > data.Appear_MaxLV)
                {
                    continue;
                }

                int per = UnityEngine.Random.Range(0, 100);
                // The roll is 0 to 99 and the row is skipped when Rate is below it: Rate 30 spawns
                // on 31 of 100 rolls, Rate 0 only on a roll of 0, and Rate 100 or more always.
                if (data.Rate < per) 
                {
                    continue;
                }
                
                Vector3 Pos;

                // Values of 100 or more pick a random shared point, which several NPCs may share;
                // smaller values name a fixed slot in NpcCharPos.
                if (data.Appear_dummy >= 100)
                {
                    if (this.tempCharPos.Count == 0)
                    {
                        continue;
                    }
                    int index = UnityEngine.Random.Range(0, this.tempCharPos.Count);

                    Pos = this.tempCharPos[index].gameObject.transform.position;
                   
                }
                else
                {                 
                    Pos = NpcCharPos[data.Appear_dummy].transform.position;
                }


                Character Player = this.CreateCharacter(Pos,
                                                data.NPC_ID,
                                                data.AI_Type);

                // Talk lines are added after the component exists; its timer loop first looks for
                // them after at least a second, by which point this loop has finished adding them.
                NPCTalk Talk = Player.gameObject.AddComponent<NPCTalk>();
                Talk.Init(Player);

                // Keeps only lines for this NPC whose inclusive level range holds the user's
                // level; with none, the NPC's talk loop ends on its first tick.
                foreach (Metadata.TalkNPC talk in talkdatas)
                {
                    if (talk.NPC_ID != data.NPC_ID)
                    {
                        continue;
                    }

                    if (UserDataManager.Instance.UserLevel < talk.MinLV ||
                        UserDataManager.Instance.UserLevel > talk.MaxLV)
                    {
                        continue;
                    }

                    Talk.AddTalk(talk);

                }





            }
        }

        /// <summary>
        /// Adds a character by metadata index, places it, and resets its home to that spot so its
        /// free AI stays nearby. It joins the ally team with its gauge hidden.
        /// </summary>
        public Character CreateCharacter(Vector3 pos, int index, Enums.CardMeta.AI ai)
        {
            Character Player = CharacterManager.Instance.AddCharacter(index, 1, 0, false);

            Player.SetWorldPos(pos);
            Player.ResetHomePos();
            Player.SetCurTeam(Enums.Pirate.Team.Ally);
            Player.DisableGuage();
            Player.SetdefaultFreeAi(ai);

            return Player;
        }

        /// <summary>
        /// Rebuilds the player's ship from scratch: it terminates the old one, recreates it from
        /// deploy data, and disables colliders so the port ship cannot be hit.
        /// </summary>
        public void ReCreateShip()
        {
            myShip.Terminate();
            myShip.SetPos(Vector3.zero);

            myShip.CreateShip(UserDataManager.Instance.ShipDeploySerialData, true);

            myShip.DisableAllColliders();


            if (UserDataManager.Instance.CurrentShipMatchDatas != null)
            {
                Data.Ship ship_matchdata = UserDataManager.Instance.CurrentShipMatchDatas.Data;
                myShip.CharacterCannon.Init(ship_matchdata);

                // Places the ship so it ends near x = -25 by shifting it left by half its length:
                // a length of 10 gives x = -30.
                Vector3 Pos = new Vector3(-25 - (myShip.GetShipLength() * 0.5f), -1f, 20f);
                myShip.SetPos(Pos);
            }

            // Marks every map object with isMaptool, which this scene sets on all of them after
            // rebuilding.
            foreach (MapObject mapObject in MapObjectManager.Instance.mapObjList)
            {
                mapObject.isMaptool = true;
            }


            // An invalid ship layout opens ShipNeedChangePanel, but the scene still continues.
            if (!myShip.CheckValidateShip())
            {
                ShipNeedChangePanel panel = UIManager.Instance.Show<ShipNeedChangePanel>();
            }
        }

        /// <summary>
        /// Gathers the player's characters that are not boarding, shuffles them, and spawns up to
        /// MaxViewPirates of them. Each goes at a distinct random spawn point that is then removed
        /// from tempCharPos.
        /// </summary>
        public void CreateUserCharacters()
        {
            ShuffledPirates.Clear();
            foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> pair in UserDataManager.Instance.CharacterDatas)
            {
                if (UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(pair.Key))
                {
                    continue;
                }
                ShuffledPirates.Add(pair.Value.Data);
            }

            ShuffledPirates.Shuffle();

            for (int i = 0; i < MaxViewPirates && i < ShuffledPirates.Count; ++i)
            {
                // Stops once spawn points run out, so with 3 points and 5 eligible pirates only 3
                // appear.
                if (tempCharPos.Count <= 0)
                {
                    return;
                }

                Character Player = CharacterManager.Instance.AddCharacter(ShuffledPirates[i] as Data.Card);

                int size = tempCharPos.Count;
                int index = Random.Range(0, size);
                GameObject pos = tempCharPos[index];

                Vector3 rand = pos.transform.position;
                tempCharPos.Remove(pos);

                // If the first add returns null, the same card is added a second time before it is
                // positioned.
                if (Player == null)
                {
                    Player = CharacterManager.Instance.AddCharacter(ShuffledPirates[i] as Data.Card);
                }

                Player.SetWorldPos(rand);
                Player.ResetHomePos();
                Player.SetCurTeam(Enums.Pirate.Team.Ally);

                Player.SetdefaultFreeAi(Enums.CardMeta.AI.Hover);
            }
            ShuffledPirates.Clear();
        }

        /// <summary>
        /// Polled in Update; when set, it is cleared and the arena game mode is loaded through
        /// InGameScene's static option rather than the LoadScene argument.
        /// </summary>
        public bool OnGroundBattle = false;
        void Update()
        {
            if (OnGroundBattle)
            {
                OnGroundBattle = false;

                InGameScene.SceneOption = new InGameScene.Option();
                InGameScene.SceneOption.arena = new InGameScene.Option.ArenaOption();
                InGameScene.SceneOption.Mode = global::Enums.Ingame.GameMode.Arena;
                InGameScene.SceneOption.IniterType = typeof(InGameScene.ArenaIniter);
                SceneManager.Instance.LoadScene<InGameScene>((Option)null);
            }
            // Flips the client cannon mode between Normal and Point each time the flag is raised.
            if (CannonModeChange)
            {
                CannonModeChange = false;
                if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Normal)
                {
                    ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Point;
                }
                else
                {
                    ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Normal;
                }
            }
            if (OnChatting)
            {
                OnChatting = false;
                ChattingPanel chattingPanel = UIManager.Instance.Show<ChattingPanel>();
            }
            // At tutorial step 2 with no stage event running, the scene sends the player to the
            // map tool in client mode, with this port as the return scene. The return also skips
            // the rest of this frame.
            if (UserDataManager.Instance.TutorialStep == 2 && !StageEventManager.Instance.IsRunning)
            {
                MapToolScene.Option op = new MapToolScene.Option();
                MapToolScene.RunType = MapToolScene.ApllicationRunType.ClientMode;
                MapToolScene.PrevScene = typeof(PortScene);
                SceneManager.Instance.LoadScene<MapToolScene>(op);
                return;
            }

            if (OnDailyRewardPopup)
            {
                var panel = UIManager.Instance.Show<TodayReward>();
                panel.InitDaily(GlobalSave.Instance.DailyId, GlobalSave.Instance.DailyDay);
                OnDailyRewardPopup = false;
            }

            // Post-tutorial popups start only after OnSceneStart has finished.
            if (isStart && UserDataManager.Instance.TutorialStep > 4)
            {
                if (GlobalSave.Instance.isCashRewardOn)
                {
                    CashReward panel = UIManager.Instance.Show<CashReward>();
                    panel.Init(GlobalSave.Instance.CashDay);
                    GlobalSave.Instance.isCashRewardOn = false;
                }
                // The daily reward waits while a CashReward panel is open, so the two popups
                // appear one after the other instead of together.
                if (!UIManager.Instance.TryGetPanel<CashReward>(out _))
                {
                    if (GlobalSave.Instance.isDailyRewardOn)
                    {
                        TodayReward panel = UIManager.Instance.Show<TodayReward>();
                        panel.InitDaily(GlobalSave.Instance.DailyId, GlobalSave.Instance.DailyDay);
                        GlobalSave.Instance.isDailyRewardOn = false;
                    }
                }

                // The stored relogin token is cleared before signing in, so a saved request
                // triggers exactly one Facebook sign-in.
                string facebookReloginToken = PlayerPrefs.GetString("ReloginFacebook");
                if (!string.IsNullOrEmpty(facebookReloginToken) && UserDataManager.Instance.TutorialStep > 4)
                {
                    PlayerPrefs.SetString("ReloginFacebook", string.Empty);
                    AuthenticationManager.Instance.SignInFacebookPlatform();
                }
                popUpDelay += Time.deltaTime;
                // After 1.5 seconds the notice is shown once; adding 999999 pushes the value past
                // the upper bound, for example 1.52 becomes 1000000.52, so the test never passes
                // again.
                if (popUpDelay >= 1.5f && popUpDelay < 999999f)
                {
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("notice_pirate");
                    popUpDelay += 999999;
                }

            }


        }

        /// <summary>
        /// Public request flags set elsewhere and cleared by Update once handled.
        /// </summary>
        public bool OnDailyRewardPopup = false;
        public bool OnChatting = false;
        public bool CannonModeChange = false;
        public int appleSignIn = 0;


        #region Original Methods

        /// <summary>
        /// Stores the incoming option as this scene's static option; an option of another type
        /// becomes null.
        /// </summary>
        public override void Init(Base.Option option, Base.Resource resource)
        {
            SceneOption = option as Option;
        }

        #endregion
    }
}

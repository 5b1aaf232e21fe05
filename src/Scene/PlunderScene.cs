/*
 * Runs the plunder map, where ships appear at sector slots for the player to pick. OnSceneStart
 * builds the panels and camera and sends a PersnalInfo request; until OnPersnalInfo receives that
 * message the state stays Init and OnSearch does nothing. OnPersnalInfo stores the treasure count:
 * nonzero moves to GoingHome, zero moves to Treasure and places ships straight away. In any other
 * non-Init state OnSearch asks to confirm the gold cost, and confirming sends a Search message.
 * Every ship placed goes into listShip, so the next search can fade and drop them first.
 */
using static ResourceManagerNew;
using UnityEngine;
using UI;
using System.Collections.Generic;
using Message.Module.Plunder;
using Message.Module;
using Util;
using Metadata;

namespace Scene
{
    public class PlunderScene : Base
    {
        #region [Singleton Pattern]
        /// <summary>
        /// Assigned by the constructor, so it points at the most recently constructed scene.
        /// </summary>
        public static PlunderScene Instance;

        public PlunderScene()
        {
            PlunderScene.Instance = this;
        }
        #endregion

        #region [Resource Loader]

        [AssetBundleLoader]
        static public void PlunderSceneResourceLoad(object obj)
        {
        }
        #endregion
        public class Option : Base.Option
        {
            public bool ResourceLoaded = true;
        }
        /// <summary>
        /// Static, so one option object is shared by every instance and survives scene reloads.
        /// </summary>
        public static Option SceneOption = new Option();

        [SerializeField] private WorldmapWave worldmapWave = null;

        [SerializeField] public GameObject tempShipPrefab = null;

        /// <summary>
        /// Starts at Init, which makes OnSearch a no-op until OnPersnalInfo chooses Treasure or
        /// GoingHome.
        /// </summary>
        [SerializeField] private Enums.Plunder.State curState = Enums.Plunder.State.Init;

        [SerializeField] private Animator CloundAnimator;

        [SerializeField] WorldmapSector curSector;

        [SerializeField] Rect CamLimit = new Rect(-30f, -8f, 500f, 10f); //세로맵에 최적화됨.

        public WorldmapSector GetCurSector() 
        {
            return curSector; 
        }


        public List<WorldmapShip> listShip = new List<WorldmapShip>();

        /// <summary>
        /// Guards the cloud animation so OnSearch and CallbackSearch play it only the first time
        /// either runs.
        /// </summary>
        private bool isCloudClosed;

        /// <summary>
        /// Treasure count from the last PersnalInfo message; zero is the case that triggers local
        /// ship placement.
        /// </summary>
        private int Treasure;

        public override void OnSceneStart()
        {
            base.OnSceneStart();
            var resourcePanel = UIManager.Instance.Show<ResourcePanel>();
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gold);
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.PlunderRubbur);
            resourcePanel.Init(ResourcePanel.StateType.Locked);

            var plunderPanel = UIManager.Instance.Show<PlunderPanel>();

            UIManager.Instance.Show<ControllPanel>();

            CameraManager.Instance.SetOrthoSize(11f);
            CameraManager.Instance.SetCameraLimit(CamLimit);
            CameraManager.Instance.SetDesirePos2(new Vector2(0f, 0f), 3f);
            CameraManager.Instance.SetPos(new Vector2(0f, 0f));

            

            // Request sent on entry; the scene stays in Init until a PersnalInfo message reaches
            // OnPersnalInfo.
            PersnalInfo msg = new PersnalInfo();     
            Galrolio.Network.Write(msg, true);

        }

        /// <summary>
        /// Fades out and destroys the UI of every tracked ship, then empties the list so later
        /// searches start clean.
        /// </summary>
        public void RemoveShips()
        {
            foreach (var iter in listShip)
            {
                iter.FadeOut();
                iter.DestroyUI();
            }
            listShip.Clear();
        }
     
        public void OnSearch()
        {
            if (curState == Enums.Plunder.State.Init) 
            {
                return;
            }

            // Old ships are cleared before either branch, including the popup path where new ships
            // come later.
            RemoveShips();

            if (curState == Enums.Plunder.State.Treasure)
            {
                if (!isCloudClosed)
                {
                    CloundAnimator.Play("PlunderCloud");                    
                }
                isCloudClosed = true;

                System.Collections.ArrayList datas = TableDataManager.GetMetadatas<Metadata.Plunder>();
                // Copies the sector slots so each used slot can be removed, giving every ship a
                // distinct position.
                List<GameObject> listLast = new List<GameObject>();
                foreach (var iter in curSector.listShipPos)
                {
                    listLast.Add(iter);
                }

                foreach (Metadata.Plunder data in datas)
                {
                    if (data.UserLv == UserDataManager.Instance.UserLevel)
                    {
                        // Stops when slots run out: with 3 slots and 5 rows for the user's level,
                        // only 3 ships are placed.
                        if (listLast.Count <= 0)
                        { 
                            break;
                        }

                        // Integer overload with an exclusive maximum, so the index is always a
                        // valid slot.
                        int index = UnityEngine.Random.Range(0, listLast.Count);

                        CreateShip(data, listLast[index].transform.localPosition);
                        listLast.Remove(listLast[index]);
                    }
                }
            }
            else
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                var Style = popup.Init(UIPopup.PopupStyle.CommonOkCancel);

                // The confirm text is a system text entry whose placeholder is filled with the
                // refresh gold cost from config.
                Metadata.Text talk = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 472));
                Style.SetText(0, talk.GetSubstituteText(Config.Plunder.RefreshGold));

                
                // Button 0 of the OK/Cancel popup is bound to CallbackSearch, so the search
                // request is only sent on confirmation.
                Style.AddButtonEvent(0, CallbackSearch, true);
            }

            
        }

        /// <summary>
        /// Closes the clouds once, then sends a Search request to the server.
        /// </summary>
        public void CallbackSearch()
        {
            if (!isCloudClosed)
            {
                CloundAnimator.Play("PlunderCloud");
            }
            isCloudClosed = true;

            Search msg = new Search();
            Galrolio.Network.Write(msg, true);
        }

        /// <summary>
        /// Forwards the message to the open PlunderPanel first, so that panel must already be shown
        /// by OnSceneStart.
        /// </summary>
        public void OnPersnalInfo(PersnalInfo msg)
        {
            var plunderPanel = UIManager.Instance.Get<PlunderPanel>();
            plunderPanel.OnPersnalInfo(msg);

            Treasure = msg.Treasure;

            // Nonzero treasure means the player is carrying loot, so no search runs; zero triggers
            // placement at once.
            if (Treasure != 0)
            {
                curState = Enums.Plunder.State.GoingHome;
            }
            else
            {
                curState = Enums.Plunder.State.Treasure;
                OnSearch();
            }

        }

        /// <summary>
        /// Destroys the wave object explicitly, since it is removed here rather than through this
        /// scene's object.
        /// </summary>
        void OnDestroy()
        {
            if (worldmapWave != null)
            {
                Object.Destroy(worldmapWave.gameObject);
            }
        }

        void Update()
        {
        }



        /// <summary>
        /// Spawns a ship under this scene at a local position, initialises it from plunder metadata
        /// and tracks it for RemoveShips.
        /// </summary>
        public void CreateShip(Metadata.Plunder p, Vector3 pos)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(tempShipPrefab);
            obj.transform.parent = this.transform;
            obj.transform.localPosition = pos;
            var ship = obj.GetComponent<WorldmapShip>();
            ship.InitPlunderTreasure(p);           
            listShip.Add(ship);
        }

        /// <summary>
        /// Same as the metadata overload, but initialises the ship from a Search.Info entry
        /// instead.
        /// </summary>
        public void CreateShip(Search.Info info, Vector3 pos)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(tempShipPrefab);
            obj.transform.parent = this.transform;
            obj.transform.localPosition = pos;
            var ship = obj.GetComponent<WorldmapShip>();
            ship.InitPlunder(info);
            listShip.Add(ship);
        }
    }
}

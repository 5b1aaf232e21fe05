/*
 * Runs the scrolling world map. The camera moves along x over sea maps spaced gapWorldmap apart,
 * but only a window of three (previous, current, next) exists at a time. Update shifts that
 * window, creating a map ahead and destroying one behind, when the camera crosses a threshold.
 * OnSceneStart must run first: it builds the window and sets curPos and nextprevNum, which the
 * shift methods then move in step. Update also tracks the nearest map number to refresh panels,
 * waves, and the extension and fade panels, and it runs timed auto play. Server region messages go
 * to the loaded sector whose region number matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Metadata;
using Data;

namespace Scene
{
    public class WorldmapScene : Base
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed scene object;
        /// other code reaches the scene through it.
        /// </summary>
        public static WorldmapScene Instance;

        [ResourceManagerNew.AssetBundleLoader]
        public static void WorldMapSceneResourceLoad(object obj)
        {
        }

        /// <summary>
        /// Resources loaded with assetbundle should be put in this AssetBundle class.
        /// </summary>
        public class AssetBundle
        {
            /// <summary>
            /// The attribute pairs this field with a bundle file and an asset name; the bird effect
            /// reads the field through EffectAssetBundles.
            /// </summary>
            [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_UI_CoinDestroy", false, 1)]
            public GameObject Effect_UI_CoinDestroy;

            [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Bird_Fly", false, 1)]
            public GameObject Effect_Bird_Fly;

        }
        public static AssetBundle EffectAssetBundles = new AssetBundle();

        /// <summary>
        /// Settings handed to this scene. Colony and ExtensionClear are one-shot flags that this
        /// class clears after acting on them, and failType is read by FailPopup at start.
        /// </summary>
        public class Option : Base.Option
        {
            public bool ResourceLoaded = true;
            public bool ExtensionClear;
            public bool Colony;
            public int Colony_TargetGuildNo;
            public Enums.Ingame.FailType failType;
        }
        public static Option SceneOption = new Option();

        private GameObject prevWorldmap;
        private GameObject curWorldmap;
        private GameObject nextWorldmap;

        [SerializeField]
        private WorldmapWave worldmapWave;

        [SerializeField]
        private Rect CamLimit = new Rect(-30f, -8f, 500f, 10f);

        /// <summary>
        /// Holds Update off until OnSceneStart has built the maps and set the positions.
        /// </summary>
        private bool waitStart = true;

        /// <summary>
        /// Horizontal spacing between adjacent maps. Map number n sits at x = (n - 1) *
        /// gapWorldmap, so with a gap of 30, map 3 is at x = 60.
        /// </summary>
        [SerializeField]
        public float gapWorldmap = 30.0f;

        /// <summary>
        /// After start this is the x of nextWorldmap, i.e. (nextprevNum - 2) * gapWorldmap; Update
        /// compares the camera against it to decide when to shift the window.
        /// </summary>
        [SerializeField]
        private float curPos = 0.0f;

        [SerializeField]
        public GameObject tempShipPrefab;

        [SerializeField]
        public ShipMap myShip;

        /// <summary>
        /// Number of the next map to load going forward. Going backward the target is nextprevNum -
        /// 4, three below it: with nextprevNum 5, the loaded maps are 2, 3 and 4, so the backward
        /// target is 1.
        /// </summary>
        private int nextprevNum = 1;
        /// <summary>
        /// Set while a window shift runs so that Update does not start another.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// Accumulates frame time for auto play; an action fires each time it reaches 3 seconds,
        /// and the value is then reset to 0.
        /// </summary>
        private float startTime = 0f;
        /// <summary>
        /// Map number the camera was nearest to at the last check; it starts at 0, so the first
        /// check after start normally takes the change path.
        /// </summary>
        public int curWorldmapNum = 0;
        private int snapStartX = 0;

        /// <summary>
        /// Highest snap slot from which SnapNext still moves forward.
        /// </summary>
        [SerializeField]
        private int MaxSnapX = 50;

        private bool SnapCheckOn = false;

        public WorldmapScene()
        {
            Instance = this;
        }

        public GameObject GetCurWorldmap()
        {
            return curWorldmap;
        }

        public GameObject GetPrevWorldmap()
        {
            return prevWorldmap;
        }

        public GameObject GetNextWorldmap()
        {
            return nextWorldmap;
        }

        public override void OnSceneStart()
        {
            // Cleared first so Update begins working on the next frame.
            waitStart = false;
            base.OnSceneStart();

            // resource panel show
            UI.ResourcePanel resourcePanel = UIManager.Instance.Show<UI.ResourcePanel>();
            resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.WantedPoint);
            resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.Gold);
            resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.Rudder);
            resourcePanel.Init(UI.ResourcePanel.StateType.Closed);

            UI.WorldMapPanel worldMapPanel = UIManager.Instance.Show<UI.WorldMapPanel>();

            UIManager.Instance.Show<UI.ControllPanel>();

            CameraManager.Instance.SetOrthoSize(11);
            CameraManager.Instance.SetCameraLimit(CamLimit);

            // The start region is the saved selection, capped at the user's level so the scene
            // never opens on a map beyond it.
            nextprevNum = UserDataManager.Instance.GetCurSelectRegion();

			if(UserDataManager.Instance.UserLevel < nextprevNum)
			{
				nextprevNum = UserDataManager.Instance.UserLevel;			
			}            

            // Builds the three-map window around the start region; a number with no metadata
            // yields null, e.g. map 0 when starting at region 1.
            prevWorldmap = DirectCreateMap(nextprevNum - 1);
            curWorldmap = DirectCreateMap(nextprevNum);
            nextWorldmap = DirectCreateMap(nextprevNum + 1);

            // With curPos starting at 0, these two lines put it on the current map: for region 3
            // and a gap of 30, 0 - 30 + 90 = 60, the x of map 3.
            curPos -= gapWorldmap;
            curPos += (gapWorldmap * nextprevNum);
            nextprevNum += 1;

            // The camera is placed directly on the current map.
            CameraManager.Instance.SetDesirePos2(new Vector2(curPos, 0), 3f);
            CameraManager.Instance.SetPos(new Vector2(curPos, 0));

            // Moves curPos to the next map (90 in the example) and nextprevNum to region + 2 (5
            // here), the first map to load forward; this sets up the relation Update relies on.
            curPos += gapWorldmap;
            nextprevNum += 1;

            EffectBirdFly();

			// The ship is rebuilt only for users at level 2 or below.
			if(UserDataManager.Instance.UserLevel <= 2)
			{
            	ReCreateShip();
			}

            // Opens a follow-up panel when the scene was entered with a fail reason.
            FailPopup();
        }

        public override void PreSceneExit(System.Type nextScene, Base.Option nextSceneOption)
        {
           
            // Tears down the ship, the map objects and the characters before the next scene loads.
            myShip.Terminate();
            MapObjectManager.Instance.TerminateAllMapObject();
            CharacterManager.Instance.TerminateAllCharacter();
            
        }

        void FailPopup()
        {
            // The two hire types open the coin shop; awake, rank-up and equip-weapon each open the
            // pirate management panel on its list state; other values open nothing.
            if (SceneOption.failType == Enums.Ingame.FailType.NeedHire
                || SceneOption.failType == Enums.Ingame.FailType.NeedEpicHire)
            {
                UI.PirateCoinShopPanel pirateCoinShopPanel = UIManager.Instance.Show<UI.PirateCoinShopPanel>();
                pirateCoinShopPanel.InitPirateCoinShop(0);
            }

            if (SceneOption.failType == Enums.Ingame.FailType.NeedAwake)
            {
                UI.PiratesManage.PiratesManagePanel panel = UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>();
                panel.Init(typeof(UI.PiratesManage.PirateListState), null);
            }

            if (SceneOption.failType == Enums.Ingame.FailType.NeedRankUp)
            {
                // NeedRankUp
                UI.PiratesManage.PiratesManagePanel panel = UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>();
                panel.Init(typeof(UI.PiratesManage.PirateListState), null);
            }

            if (SceneOption.failType == Enums.Ingame.FailType.NeedEquipWeapon)
            {
                // NeedEquipWeapon
                UI.PiratesManage.PiratesManagePanel panel = UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>();
                panel.Init(typeof(UI.PiratesManage.PirateListState), null);
            }
        }

        public void ReCreateShip()
        {
            // The old ship is terminated and the new one is built at the origin, then moved to its
            // start position (-45, 100, 20).
            myShip.Terminate();
            myShip.SetPos(new Vector3(0, 0, 0));
            myShip.CreateShip(UserDataManager.Instance.ShipDeploySerialData, true);
			Data.Ship shipInfo = UserDataManager.Instance.CurrentShipMatchDatas.Data;
            // The cannon is set up from the current ship data only after the ship exists.
            myShip.CharacterCannon.Init(shipInfo);
            
            Vector3 vStart = new Vector3(-45f, 100f, 20f);
            myShip.SetPos(vStart);
            // Sets isMaptool on every map object the manager holds.
            foreach (MapObject mapObject in MapObjectManager.Instance.mapObjList)
            {
                mapObject.isMaptool = true;
            }
        }

        void EffectBirdFly()
        {
            int iRand = 0;
	
			// Each branch pairs a spawn point relative to curPos with a matching drift direction
			// and rotation, with particle rotation set to suit.
			float fDir = 0.05f;
            
            if (iRand == 0)
            {
                // Spawns 20 to 30 units left of curPos at y = -11 and drifts up-left by 0.05 per
                // axis. At this point in OnSceneStart curPos is the next map's x, so for curPos 90
                // the bird starts between x 60 and 70.
                Vector3 vPos = new Vector3(curPos - 20f + UnityEngine.Random.Range(-10f, 0f), -11f, -15f);
                Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.Effect_Bird_Fly, vPos);
                EffectBirdFly bird = effect.GetComponent<EffectBirdFly>();
                bird.vDir = new Vector3(-fDir, +fDir, 0.0f);
            }
            else if (iRand == 1)
			{
				Vector3 vPos = new Vector3(curPos - 20f, 11f, -15f);
				Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.Effect_Bird_Fly, vPos);
				EffectBirdFly bird = effect.GetComponent<EffectBirdFly>();
				bird.vDir = new Vector3(-fDir, -fDir, 0.0f);
				bird.transform.localRotation = Quaternion.Euler(0,0,90);
				ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particles)
				{
					particle.startRotation = Mathf.PI * -0.5f;
				}
            }
			else if (iRand == 2)
			{
                Vector3 vPos = new Vector3(curPos - gapWorldmap * 2 + 20f, -11f, -15f);
                Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.Effect_Bird_Fly, vPos);
                EffectBirdFly bird = effect.GetComponent<EffectBirdFly>();
                bird.vDir = new Vector3(fDir, +fDir, 0.0f);
				bird.transform.localRotation = Quaternion.Euler(0,0,270);
				ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particles)
				{
					particle.startRotation = Mathf.PI * 0.5f;
				}
            }
			else if (iRand == 3)
			{
				Vector3 vPos = new Vector3(curPos - gapWorldmap * 2 + 20f, 11f, -15f);
				Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.Effect_Bird_Fly, vPos);
				EffectBirdFly bird = effect.GetComponent<EffectBirdFly>();
				bird.vDir = new Vector3(fDir, -fDir, 0.0f);
				bird.transform.localRotation = Quaternion.Euler(0,0,180);
				ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particles)
				{
					particle.startRotation = Mathf.PI;
				}
			}
        }        

        GameObject DirectCreateMap(int num)
        {
            GameObject map = null;
            
            Metadata.WorldMap data = TableDataManager.GetMetadata<Metadata.WorldMap>(num);
            // A number with no metadata produces no map, and the caller keeps the null slot.
            if (data == null)
            {
                return null;
            }

            //  맵 리소스 로드
            if (data.BundleSeaPrefab == null)
            {
                // The loaded prefab is cached on the metadata object, so later maps from the same
                // entry skip the bundle load.
                data.BundleSeaPrefab = ResourceManagerNew.Instance.Load("worldmap_prefab.unity3d", data.SeaPrefab) as GameObject;
            }
            map = UnityEngine.GameObject.Instantiate(data.BundleSeaPrefab) as GameObject;
            map.SetActive(true);
            // (num + 1) * gap - 2 * gap reduces to (num - 1) * gap: with a gap of 30, map 1 lands
            // at 0 and map 4 at 90.
            map.transform.position = new Vector3((num + 1) * gapWorldmap - (gapWorldmap * 2), 0, 0);
            WorldmapSector WorldmapSector = map.GetComponent<WorldmapSector>();
            WorldmapSector.Init(num);
            return map;
        }

        IEnumerator LoadNextMap(Metadata.WorldMap metadata)
        {
            // Nothing yields before this call, so Unity runs OnLoadedNext inside StartCoroutine
            // itself, and loading is cleared again before NextWorldMap returns.
            OnLoadedNext();
            loading = false;
            yield break;
        }

        IEnumerator LoadPrevMap(Metadata.WorldMap metadata)
        {
            OnLoadedPrev();
            loading = false;
            yield break;
        }

        void NextWorldMap()
        {
            // At the end of the table, missing metadata for the next number leaves the window and
            // curPos unchanged.
            Metadata.WorldMap data = TableDataManager.GetMetadata<Metadata.WorldMap>(nextprevNum);
            if (data == null)
            {
                return;
            }


            // curPos advances one gap before loading because OnLoadedNext places the new map at
            // curPos.
            curPos += gapWorldmap;

            loading = true;

            StartCoroutine(LoadNextMap(data));
        }

        //  다음으로 넘어온경우..
        void OnLoadedNext()
        {
            // Drops the map falling behind, then shifts current into previous and next into
            // current. The metadata fetched below is the same entry NextWorldMap already checked
            // for this nextprevNum, so it is not null.
            if (prevWorldmap != null)
            {
                Destroy(prevWorldmap);
            }
            prevWorldmap = curWorldmap;
            curWorldmap = nextWorldmap;

            //  1 추가 로드 해 놓는다.
            Metadata.WorldMap data = TableDataManager.GetMetadata<Metadata.WorldMap>(nextprevNum);

            //  맵 리소스 로드
            if (data.BundleSeaPrefab == null)
            {
                data.BundleSeaPrefab = ResourceManagerNew.Instance.Load("worldmap_prefab.unity3d", data.SeaPrefab) as GameObject;
            }
            nextWorldmap = UnityEngine.GameObject.Instantiate(data.BundleSeaPrefab) as GameObject;
            nextWorldmap.SetActive(true);
            // curPos has already advanced, so the new map lands at (nextprevNum - 2) * gap, e.g.
            // map 5 at 120 with a gap of 30.
            nextWorldmap.transform.position = new Vector3(curPos, 0f, 0f);
            WorldmapSector WorldmapSector = nextWorldmap.GetComponent<WorldmapSector>();
            WorldmapSector.Init(nextprevNum);

            loading = false;

            // Incremented last because Init above used the old value as the map number.
            nextprevNum += 1;
        }

        void PrevWorldMap()
        {
            // A missing entry, such as anything below map 1, leaves the window as it is.
            Metadata.WorldMap data = TableDataManager.GetMetadata<Metadata.WorldMap>(nextprevNum - 4);
            if (data == null)
            {
                return;
            }

            // curPos drops one gap, so after the shift it again marks the next map's x.
            curPos -= gapWorldmap;

            loading = true;
            StartCoroutine(LoadPrevMap(data));
        }

        //  이전으로 넘어온경우..
        void OnLoadedPrev()
        {
            // Mirror of OnLoadedNext: drops the map ahead, then shifts current into next and
            // previous into current. The metadata fetched below is the entry PrevWorldMap already
            // checked.
            if (nextWorldmap != null)
            {
                Destroy(nextWorldmap);
            }
            nextWorldmap = curWorldmap;
            curWorldmap = prevWorldmap;

            // 1 추가 로드 해 놓는다. 
            Metadata.WorldMap data = TableDataManager.GetMetadata<Metadata.WorldMap>(nextprevNum - 4);

            // 맵 리소스 로드
            if (data.BundleSeaPrefab == null)
            {
                data.BundleSeaPrefab = ResourceManagerNew.Instance.Load("worldmap_prefab.unity3d", data.SeaPrefab) as GameObject;
            }
            prevWorldmap = UnityEngine.GameObject.Instantiate(data.BundleSeaPrefab) as GameObject;
            prevWorldmap.SetActive(true);
            // curPos - 2 * gap is the previous slot: with curPos 60 and a gap of 30, map 1 lands
            // at 0.
            prevWorldmap.transform.position = new Vector3(curPos - (gapWorldmap * 2), 0f, 0f);
            WorldmapSector WorldmapSector = prevWorldmap.GetComponent<WorldmapSector>();
            WorldmapSector.Init(nextprevNum - 4);

            loading = false;

            // Decremented after Init used nextprevNum - 4 as the map number.
            nextprevNum -= 1;
        }

        void OnDestroy()
        {
            if (worldmapWave != null)
            {
                // The wave object is destroyed along with the scene.
                Destroy(worldmapWave.gameObject);
            }
        }

        void Update()
        {
            if (waitStart == true)
            {
                return;
            }

            // While a shift is running, the rest of the frame is skipped as well, including auto
            // play and panel updates.
            if (loading == true)
            {
                return;
            }

                Vector3 camPos = CameraManager.Instance.GetPos();

                // Forward shift once the camera passes the next map's x by a tenth of a gap: with
                // curPos 90 and a gap of 30, it fires above x = 93.
                if (curPos + (gapWorldmap * 0.1f) < camPos.x)
                {
                    NextWorldMap();
                }

                // Backward shift once the camera falls a tenth of a gap below the current map at
                // curPos - gap: with curPos 90 and a gap of 30, it fires below x = 57.
                if (curPos - gapWorldmap - (gapWorldmap * 0.1f) > camPos.x)
                {
                    PrevWorldMap();
                }

            UpdateWorldmapNum();

            //  오토 플레이 처리...
            UpdateAutoPlay();

            //  식민지 팝업..
            if (SceneOption.Colony == true)
            {
                // The colony panel opens once per set flag, which is cleared right after.
                UI.ColonyPanel colonyPanel = UIManager.Instance.Show<UI.ColonyPanel>();
                colonyPanel.Init();
                SceneOption.Colony = false;
            }
        }

        public void UpdateAutoPlay()
        {
            // Auto play runs only while the global switch is on.
            if (GlobalSave.Instance.SuperAutoPlay == false)
            {
                return;
            }

            UI.AutoPlayPanel autoPlayPanel = null;
            // Keeps the auto play panel open, reopening it if it was closed.
            if (UIManager.Instance.TryGetPanel<UI.AutoPlayPanel>(out autoPlayPanel) == false)
            {
                UIManager.Instance.Show<UI.AutoPlayPanel>();
            }

            //  시드 점령 Info 보고 있는 중이면 닫는다..
            UI.BattleInfoPanel infoPanel = null;
            if (UIManager.Instance.TryGetPanel<UI.BattleInfoPanel>(out infoPanel) == true)
            {
                // Both branches share startTime, so one action happens per 3 seconds of frame
                // time, whichever panel state holds.
                startTime += Time.deltaTime;
                if (startTime < 3.0f)
                {
                    return;
                }
                startTime = 0f;
                // With the battle info panel open, the action is to start that region instead of
                // launching a ship.
                infoPanel.RegionStart();
            }
            else
            {
                startTime += Time.deltaTime;
                if (startTime < 3.0f)
                {
                    return;
                }
                startTime = 0f;

                //  오토 출항...
                WorldmapSector WorldmapSector = NearSector();

                // If no loaded sector is near the camera, this tick is skipped; the timer has
                // already been reset.
                if (WorldmapSector == null) return;

                //  클리어 검사
                int iClearCnt = 0;
                List<WorldmapShip> listShip = new List<WorldmapShip>();

                List<WorldmapShip> sectorShips = WorldmapSector.GetListShip();
                // Counts cleared ships and collects the uncleared ones that have enemy data and
                // are not coin figures as launch candidates.
                foreach (var shipObj in sectorShips)
                {
                    if (shipObj.GetIsClear() == true)
                    {

                        iClearCnt += 1;
                    }
                    else
                    {

                        Metadata.RegionEnemy regionEnemy = shipObj.GetRegionEnemy();
                        if (regionEnemy == null)
                        {
                            continue;
                        }

                        if (regionEnemy.Figure == Enums.Region.FigureType.Coin)
                        {
                            continue;
                        }

                        listShip.Add(shipObj);
                    }
                }


                //  클리어한 숫자가 많으면 지역 갱신
                if (iClearCnt >= 3)
                {
                    // Three or more cleared ships make the sector refresh its ships instead of
                    // launching one.
                    WorldmapSector.RefreshShip();
                    return;
                }

                //  서치한 선박들중에 랜덤으로 출항시킴....
                if (listShip.Count <= 0) return;
                // Exp mode keeps only civilian targets and Special mode only non-civilian ones; if
                // the filter leaves none, the full candidate list is used.
                if (GlobalSave.Instance.AutoState != GlobalSave.AutoStateType.Normal)
                {
                    List<WorldmapShip> sortList = new List<WorldmapShip>();

                    for (int i = 0; i < listShip.Count; i++)
                    {
                        if (listShip[i] == null) continue;

                        Metadata.RegionEnemy regionEnemy = listShip[i].GetRegionEnemy();
                        if (regionEnemy == null) continue;

                        if (GlobalSave.Instance.AutoState == GlobalSave.AutoStateType.Exp
                            && regionEnemy.Figure == Enums.Region.FigureType.Civilian)
                            sortList.Add(listShip[i]);

                        if (GlobalSave.Instance.AutoState == GlobalSave.AutoStateType.Special
                            && regionEnemy.Figure != Enums.Region.FigureType.Civilian)
                            sortList.Add(listShip[i]);
                    }

                    if (sortList.Count > 0)
                        listShip = sortList;
                }
                // The integer overload of Random.Range excludes its upper bound, so the index is
                // always valid: with 4 candidates it is 0 to 3.
                int iRandShip = UnityEngine.Random.Range(0, listShip.Count);
                listShip[iRandShip].StartMap();                
            }            
        }
        public void RefreshWorldmapPanel()
        {
            // Pushes the nearest sector's region, dead enemy count and guild into the world map
            // panel.
            WorldmapSector WorldmapSector = NearSector();

            UI.WorldMapPanel worldMapPanel = UIManager.Instance.Get<UI.WorldMapPanel>();
            worldMapPanel.ChangeRegion(curWorldmapNum, WorldmapSector.RegionNum);
            worldMapPanel.SetDeadEnemyCount(WorldmapSector.GetDeadCnt());
            worldMapPanel.SetGuildName(WorldmapSector.GetGuildName(), WorldmapSector.GetGuildNo());
        }

        void UpdateWorldmapNum()
        {
            int prevWorldmapNum = curWorldmapNum;

            // Snap slot plus one gives the map number, since map n sits at slot n - 1: camera x 65
            // with a gap of 30 gives slot 2 and map 3.
            int nearWorldMapNum = GetSanpPos(CameraManager.Instance.GetPos()) + 1;

            // Everything below runs only on frames where the nearest map number changes.
            if (curWorldmapNum == nearWorldMapNum)
                return;

            UserDataManager.Instance.SetCurSelecetLevel(nearWorldMapNum);

            WorldmapSector worldmapSector = NearSector();
            Metadata.WorldMap metaData = TableDataManager.GetMetadata<Metadata.WorldMap>(nearWorldMapNum);
            // Region info is requested only for regions below Config.WorldMap.LastRegion.
            if (metaData != null && Config.WorldMap.LastRegion > metaData.Region)
            {
                worldmapSector.RequsetRegionInfo();
            }

            curWorldmapNum = nearWorldMapNum;

            UI.WorldMapPanel worldMapPanel;
            if (UIManager.Instance.TryGetPanel<UI.WorldMapPanel>(out worldMapPanel))
            {
                // The panel is updated only if it is already open; it is not opened here.
                worldMapPanel.ChangeRegion(curWorldmapNum, worldmapSector.RegionNum);
                worldMapPanel.SetDeadEnemyCount(worldmapSector.GetDeadCnt());
                worldMapPanel.SetGuildName(worldmapSector.GetGuildName(), worldmapSector.GetGuildNo());
            }

            // The wave is switched to the new map number.
            worldmapWave.ChangeWave(curWorldmapNum);            

            // Arriving on the map numbered like the user's level shows the extension panel (again
            // only below the last region), plus a fade-out when arriving from a lower number.
            if (curWorldmapNum == UserDataManager.Instance.UserLevel)
            {
                if (metaData != null && Config.WorldMap.LastRegion > metaData.Region)
                {
                    UI.ExtensionPanel extensionPanel = UIManager.Instance.Show<UI.ExtensionPanel>();
                    extensionPanel.Init(UserDataManager.Instance.ExtensionRegion, UserDataManager.Instance.ExtensionCount);
                }

                if (prevWorldmapNum < curWorldmapNum)
                {
                    UI.WorldMapFadePanel fadePanel = UIManager.Instance.Show<UI.WorldMapFadePanel>();
                    fadePanel.SetTime(1.0f);
                    fadePanel.FadeOut();
                }
            }
            else
            {
                // Any other map hides the extension panel.
                UIManager.Instance.Hide<UI.ExtensionPanel>();
                // ExtensionClear is consumed here: the clear panel shows once and the flag resets.
                // At user level exactly 3, an OK/Cancel popup with text 799 is also created, and
                // its button 0 runs OnScoreInStore.
                if (SceneOption.ExtensionClear == true)
                {
                    UIManager.Instance.Show<UI.UIExtensionClear>();
                    SceneOption.ExtensionClear = false;
                    //  Player 일정 이상이면 별점 팝업..
                    if (UserDataManager.Instance.UserLevel == 3)
                    {
                        UI.UIPopup popup = UIManager.Instance.Create<UI.UIPopup>();
                        UI.Popup.DefualtPopupStyle defualtPopupStyle = popup.Init(UI.UIPopup.PopupStyle.CommonOkCancel);
                        defualtPopupStyle.SetText(0, Enums.TextCategory.System, 799);
                        defualtPopupStyle.AddButtonEvent(0, OnScoreInStore, true);
                    }
                }
            }

            //  다음 월드맵 잠금화면 Fade in 효과 켜준다.
            if (curWorldmapNum == (UserDataManager.Instance.UserLevel - 1) && prevWorldmapNum > curWorldmapNum)
            {
                // Moving back from a higher map onto the one just below the user's level plays a
                // fade-in.
                UI.WorldMapFadePanel fadePanel = UIManager.Instance.Show<UI.WorldMapFadePanel>();
                fadePanel.SetTime(1.0f);
                fadePanel.FadeIn();
            }
        }

        public void OnScoreInStore()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.piratesgame");
        }

        public int GetSanpPos(Vector3 pos)
        {
            Vector3 TouchPos = pos;

            // Adding half a gap before the integer cast rounds to the nearest slot for x >= 0:
            // with a gap of 30, x 44 gives 1 and x 46 gives 2. Because the cast truncates toward
            // zero, any x above -45 and below 15 gives 0.
            float modPosX = TouchPos.x + (gapWorldmap * 0.5f);

            return (int)(modPosX / gapWorldmap);
        }

        public void SnapNext()
        {
            Vector3 curCameraPos = CameraManager.Instance.GetPos();

            int iPos = GetSanpPos(CameraManager.Instance.GetPos());

            // No forward snap once the current slot exceeds MaxSnapX.
            if (iPos > MaxSnapX)
            {
                return;
            }

            // Targets the next slot's x (slot 2 with a gap of 30 moves to 90) and restores zoom
            // 11, as at scene start.
            curCameraPos.x = (iPos + 1) * gapWorldmap;
            CameraManager.Instance.SetDesirePos3(curCameraPos, 3f);
            CameraManager.Instance.SetOrthoDestSize(11f);


        }

        public void SnapPrev()
        {
            Vector3 curCameraPos = CameraManager.Instance.GetPos();

            int iPos = GetSanpPos(CameraManager.Instance.GetPos());
            // Slot 0 is the lowest, so backward snapping stops there.
            if (iPos <= 0)
            {
                return;
            }

            curCameraPos.x = (iPos - 1) * gapWorldmap;
            CameraManager.Instance.SetDesirePos3(curCameraPos, 3f);
            CameraManager.Instance.SetOrthoDestSize(11f);
        }

        public void GoExpansion()
        {
            // Map number UserLevel sits at slot UserLevel - 1.
            int iPos = UserDataManager.Instance.UserLevel - 1;
            Vector3 curCameraPos = CameraManager.Instance.GetPos();
            curCameraPos.x = iPos * gapWorldmap;
            CameraManager.Instance.SetDesirePos3(curCameraPos, 3f);
            CameraManager.Instance.SetOrthoDestSize(11f);
        }

        public void GoWorldMap(int iMapNum)
        {
            int iPos = iMapNum;
            Vector3 curCameraPos = CameraManager.Instance.GetPos();
            // Targets slot iMapNum, which under DirectCreateMap's layout holds map number iMapNum
            // + 1.
            curCameraPos.x = iPos * gapWorldmap;
            CameraManager.Instance.SetDesirePos3(curCameraPos, 3f);
            CameraManager.Instance.SetOrthoDestSize(11f);
        }

        public void Search()
        {
            //  여기서 검색한다.

            WorldmapSector worldmapSector = NearSector();
            // Refreshes the ships of the sector nearest the camera.
            worldmapSector.RefreshShip();
        }

        public void ShipInfoPanel()
        {
            WorldmapSector worldmapSector = NearSector();

            UI.StarTotalPanel panel = UIManager.Instance.Show<UI.StarTotalPanel>();
            panel.Init();
        }

        private WorldmapSector NearSector()
        {
            Vector3 curCameraPos = CameraManager.Instance.GetPos();

            //  가깝다고 생각되는 Sector 찾는다.
			List<GameObject> listSector = new List<GameObject>();
            // Candidates are the three loaded maps; empty slots are skipped below.
            listSector.Add(curWorldmap);
            listSector.Add(prevWorldmap);
            listSector.Add(nextWorldmap);


            // Starts at 9999, so any map closer than that can win. The strict comparison keeps the
            // earlier entry on a tie, which favours the current map.
            float near = 9999.0f;
            GameObject targetGameObject = null;

            foreach (var gameobj in listSector)
            {

                if (gameobj == null)
                {
                    continue;
                }
                Vector3 vDist = gameobj.transform.position - curCameraPos;
                // Distance uses full 3D positions, not x alone.
                float dist = vDist.magnitude;

                if (near > dist)
                {
                    near = dist;
                    targetGameObject = gameobj;
                }
            }

            // Null only when all three slots are empty or every map is 9999 or more away.
            if (targetGameObject == null)
            {
                return null;
            }


            WorldmapSector worldmapSector = targetGameObject.GetComponent<WorldmapSector>() as WorldmapSector;

            return worldmapSector;
        }

        public void OnRegionInfo(Message.Module.WorldMap.RegionInfo msg)
        {
            List<GameObject> listSector = new List<GameObject>();
            listSector.Add(curWorldmap);
            listSector.Add(prevWorldmap);
            listSector.Add(nextWorldmap);

            foreach (var gameobj in listSector)
            {

                if (gameobj == null)
                {

                    continue;
                }

                WorldmapSector worldmapSector = gameobj.GetComponent<WorldmapSector>() as WorldmapSector;

                // A message is applied to every loaded sector whose region number matches.
                if (worldmapSector.RegionNum == msg.Region)
                {
                    // With no info, the pending request is completed, and a nonzero extension
                    // region also updates the user's extension region and count.
                    if (msg.Info == null)
                    {
                        worldmapSector.CompleteRequest();

                        if (msg.ExtensionRegion != 0)
                        {
                            UserDataManager.Instance.ExtensionRegion = msg.ExtensionRegion;
                            UserDataManager.Instance.ExtensionCount = msg.ExtensionCount;
                        }
                    }
                    else
                    {
                        // The info is applied with 0f as the last argument, where OnRegionRefresh
                        // passes 30f.
                        worldmapSector.OnRegionInfo(msg.Info, msg.WorldPvP, 0f);
                    }
                }
            }
        }


        public void OnRegionRefresh(Message.Module.WorldMap.RegionRefresh msg)
        {
            // Refresh messages without info are ignored entirely.
            if (msg.Info == null)
            {
                return;
            }

            List<GameObject> listSector = new List<GameObject>();
            listSector.Add(curWorldmap);
            listSector.Add(prevWorldmap);
            listSector.Add(nextWorldmap);

            foreach (var gameobj in listSector)
            {
                if (gameobj == null)
                    continue;

                WorldmapSector worldmapSector = gameobj.GetComponent<WorldmapSector>() as WorldmapSector;

                if (worldmapSector.RegionNum == msg.Region)
                {
                    if (msg.Info == null)
                    {
                        worldmapSector.CompleteRequest();
                    }
                    else
                    {
                        worldmapSector.OnRegionInfo(msg.Info, msg.WorldPvP, 30f);
                    }
                }
            }
        }
    }
}

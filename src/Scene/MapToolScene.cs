/*
 * Runs a ship-layout editor scene. Loading happens first: ship data comes from the map asset
 * bundle, from the user's deployed ship, or in editor mode from a binary file under Data/Map. The
 * scene waits for the needed asset bundles, then rebuilds the ShipMap and shows the editing
 * panels. Each frame, Update runs one-shot inspector toggles, and UpdatePickObj turns a short
 * click on a character, map object, deco, mast or yard into lifting it into the shared prepareObj
 * holder. PrepareObject opens a placement and Confirm or Cancel closes it, with state restored
 * through ChangeState's single prevState slot. AutoBoarding fills free pirate slots at positions
 * probed along each ship part's navigation line.
 */
namespace Scene
{
    using static Enums.Ingame;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Util;

    /// <summary>
    /// Other code reaches the live scene through the static Instance. Most editing state lives in
    /// serialized fields, so it can be inspected and toggled in the inspector while the scene runs.
    /// </summary>
    public class MapToolScene : Base
    {
        /// <summary>
        /// CamMove is the resting state. PickObj lets a click pick up any object kind.
        /// MovePrepareObj holds while prepareObj carries an object being placed, and in CreateMode
        /// it blocks further picking.
        /// </summary>
        public enum MapToolState
        {
            CamMove = 0,
            PickObj,
            MovePrepareObj,
        }

        /// <summary>
        /// CreateEditMode is entered from CreateMode when a click lifts a character or a mast or
        /// yard. Confirm and Cancel both return it to CreateMode.
        /// </summary>
        public enum SceneStateType
        {
            Menu = 0,
            CreateMode,
            EditMode,
            CreateEditMode,
        }

        /// <summary>
        /// Selects where MapToolSceneResourceLoad takes ship data from. EditorMode also enables
        /// editor-only steps: creating achievement objects, the tutorial step call in PresetChange,
        /// and skipping the mast/yard count limit in Confirm.
        /// </summary>
        public enum ApllicationRunType
        {
            EditorMode = 0,
            ClientMode,
        }

        /// <summary>
        /// Assigned in the constructor, so the most recently constructed scene is the one every
        /// Instance call reaches.
        /// </summary>
        public static MapToolScene Instance;

        /// <summary>
        /// Changed only through ChangeState, which first copies the old value into prevState.
        /// </summary>
        [SerializeField]
        private MapToolState curState;

        /// <summary>
        /// Holds one step of history, which is restored by Confirm and Cancel. For example, PickObj
        /// followed by PrepareObject leaves prevState at PickObj, and Confirm then returns to
        /// PickObj. Two ChangeState calls in a row lose the older state.
        /// </summary>
        MapToolState prevState;

        [SerializeField]
        private ShipMap myShip;

        /// <summary>
        /// The one placement holder shared by every object kind. Its GameObject is active from
        /// PrepareObject (or a mast/yard pick) until Confirm or Cancel, and PreSceneExit switches
        /// it off.
        /// </summary>
        [SerializeField]
        private MapToolPrepareObj prepareObj;

        /// <summary>
        /// Passed to SetCameraLimit in Start. As a Unity Rect this spans x from -50 to 70 (-50 +
        /// 120) and y from -15 to 25 (-15 + 40).
        /// </summary>
        [SerializeField]
        private Rect CamLimit = new Rect(-50, -15, 120, 40);

        public MaptoolColliderBox charColliderBox;
        /// <summary>
        /// OnSceneStart resets this to false. ShipmapNeedChangeNotice then shows or hides the
        /// ship-change panel from its value.
        /// </summary>
        public bool ShipmapNeedChange = false;

        public int BoardingCharacterLimitOfScript;
        
        /// <summary>
        /// Read by UpdatePickObj, Confirm and Cancel to decide which objects may be picked and
        /// which panel follows a placement.
        /// </summary>
        public SceneStateType SceneState = SceneStateType.Menu;// 0.Default, 1.Create, 2.LoadAndEdit

        /// <summary>
        /// charTableIndex, charLv and charUID feed the CreateCharacter toggle. charTableIndex is
        /// also used as the table id for the CreateMapObject and CreateYard toggles.
        /// </summary>
        public int charTableIndex = 1000;
        public int charLv = 1;
        public int charUID = 0;
        public enum CreateType
        {
            Character,
            MapObject,
            MastYard,
            Deco,
        }
        /// <summary>
        /// Only matters in CreateMode, where it limits a click to picking up objects of this kind.
        /// </summary>
        public CreateType curCreateType;
        
        /// <summary>
        /// Used by both the Save toggle, as the file name for SaveShipMap, and the Load toggle, as
        /// the asset name ChangeMapTool looks up in data_map.unity3d.
        /// </summary>
        [SerializeField]
        string SaveMapName = "Ship01.tmap";

        [SerializeField]
        int BaseShipTableID = 500103;
        
        /// <summary>
        /// Save and the other bool toggles below are one-shot: Update performs the action on the
        /// frame it sees true and sets the flag back to false.
        /// </summary>
        [SerializeField]
        private bool Save = false;

        [SerializeField]
        private bool Load = false;

        [SerializeField]
        private bool BaseShipChange = false;

        [SerializeField]
        private bool ChangeThema = false;
        
        /// <summary>
        /// OnSceneStart overwrites this with the loaded ship's theme, so the inspector always
        /// starts from the current value.
        /// </summary>
        [SerializeField]
        public int ThemaID = 1000;

        [SerializeField]
        private bool CreateCharacter = false;

        [SerializeField]
        private bool CreateMapObject = false;

        [SerializeField]
        private bool CreateYard = false;

        /// <summary>
        /// Pushed to the ship at the end of every Update. OnSceneStart copies the loaded ship's map
        /// type here first, so that push does not replace it with a stale value.
        /// </summary>
        [SerializeField]
        private MapType mapType;

        [SerializeField]
        private bool levelChange = false;
        
        /// <summary>
        /// Written into the data of every active character when levelChange is set.
        /// </summary>
        [SerializeField]
        private int levelNum = 1;

        public bool IsSceneChange;

        /// <summary>
        /// When set, replaces each map object listed in the MapObjectchange table with the object
        /// of its Idchange.
        /// </summary>
        [SerializeField]
        private bool MapObjectChange_Dev;

        [SerializeField]
        public bool ObjectOverlap;

        [SerializeField]
        public bool YardSky = false;

        [SerializeField]
        public bool bowCreatePossible;

        public static Option SceneOption;
        
        public static ApllicationRunType RunType { get; internal set; }
        /// <summary>
        /// Read by MapToolSceneResourceLoad in editor mode as a file name under Data/Map/.
        /// </summary>
        [SerializeField]
        static string MapName = "Ship01.tmap";

        /// <summary>
        /// Each field's attribute names a bundle and an asset inside it. One shared instance,
        /// EffectAssetBundles, is handed to LoadAsync by ChangeMapTool and by
        /// MapToolSceneResourceLoad.
        /// </summary>
        public class AssetBundle
        {
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_MastBuild", false, 1)]
            public GameObject FX_MastBuild;

            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_YardBuild", false, 1)]
            public GameObject FX_YardBuild;

            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_CreateCharacter", false, 1)]
            public GameObject FX_CreateCharacter;
        }

        static bool staticOnceLoad_Editor = false;

        
        /// <summary>
        /// failType is read by FailPopup to open the matching main-panel action. MapName names the
        /// asset ChangeMapTool loads and stays empty unless a caller sets it.
        /// </summary>
        public class Option : Base.Option
        {
            // Failed Popup
            public Enums.Ingame.FailType failType;
            public string MapName = string.Empty;
        }

        static public AssetBundle EffectAssetBundles = new AssetBundle();
        /// <summary>
        /// Replaced by the resource passed to Init on every load.
        /// </summary>
        static public Base.Resource SceneResource = new Base.Resource();

        public MapToolScene()
        {
            // Assigned at construction, so Instance is already set when Start and Update run.
            Instance = this;
        }

        /// <summary>
        /// Loads a ship layout by option.MapName and rebuilds the scene from it; callers poll
        /// outChecker to know when it finishes. If the map asset is missing, it hides the wait
        /// panel and stops with IsDone still false. Init is never called in that case, so the
        /// previous ship stays.
        /// </summary>
        public IEnumerator ChangeMapTool(Option option, CoroutineChecker outChecker = null)
        {
            float tt = Time.realtimeSinceStartup;

            // A caller may omit the checker; a fresh one is then created so the IsDone writes
            // below always have a target.
            if (null == outChecker)
                outChecker = new CoroutineChecker();

            outChecker.IsDone = false;

            // 공통 리소스 생성
            Base.Resource resource = new Base.Resource();
            resource.Init((Base.Option)option);

            // Test
            if (ApllicationRunType.EditorMode == RunType)
            {
                new Override.Achievements.CoinMode();
                new Override.Achievements.GoldMining();
                new Override.Achievements.CashMining();
                new Override.Achievements.Collection();
                new Override.Achievements.Compose();
                new Override.Achievements.DrunkenPirate();
                new Override.Achievements.ClearRegion();
                new Override.Achievements.AcquireCard();
                new Override.Achievements.CardLv();
                new Override.Achievements.Employ();
                new Override.Achievements.EmployPremium();
                new Override.Achievements.EquipedMapObjectCnt();
                new Override.Achievements.EquipItem();
                new Override.Achievements.Evolution();
                new Override.Achievements.MapObjectUp();
                new Override.Achievements.Training();
                new Override.Achievements.TrainingSlotUp();
                new Override.Achievements.UserLv();
                new Override.Achievements.TotalStars();
            }

            // 시작하면서 실행되어야만 하는 에셋번들 목록이 있다.
            ResourceManagerNew.Instance.LoadAsync((object)EffectAssetBundles, null, 99);

            // The asset is first read as a TextAsset only to test that it exists before it is
            // deserialized.
            var ymResource = ResourceManagerNew.Instance.Load("data_map.unity3d", option.MapName);
            TextAsset mapfile = ymResource as TextAsset;
            if (null == mapfile)
            {
                UIManager.Instance.Hide<UI.MiniWaitPanel>();
                yield break;
            }

            // Stores the result in the static ShipSerialData, which OnSceneStart uses to rebuild
            // the ship.
            ShipSerialData = (SerialData.Ship)(ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", option.MapName));

            ArrayList metaList = new ArrayList();
            // GetMetaList fills the list with what the ship needs loaded, and those loads are
            // queued before the wait below.
            ShipSerialData.GetMetaList(ref metaList);
            ResourceManagerNew.Instance.LoadAsync(metaList, null, 99);

            // Checks every half second instead of every frame, so the resume time rounds up to the
            // next 0.5 s step. A load that finishes at 1.2 s resumes at 1.5 s; if the loads are
            // already done, there is no wait.
            while (false == ResourceManagerNew.Instance.IsDone())
            {
                yield return new WaitForSeconds(0.5f);
            }

            // Init must run before OnSceneStart, because FailPopup inside OnSceneStart reads the
            // SceneOption that Init sets.
            this.Init((Base.Option)option, resource);
            this.OnSceneStart();

            outChecker.IsDone = true;

            Util.Debug.Log(tt - Time.realtimeSinceStartup);
        }

        public static Type PrevScene { get; internal set; }
        public static SerialData.Ship ShipSerialData { get; private set; }

        /// <summary>
        /// Starts the coroutine overload with a default Option, whose empty MapName that overload
        /// never reads.
        /// </summary>
        public void PresetChange()
        {
            Option tempOption = new Option();
            StartCoroutine(this.PresetChange(tempOption));
        }

        /// <summary>
        /// Before the next scene, hides the placement holder and tears down the ship, every map
        /// object and every character.
        /// </summary>
        public override void PreSceneExit(Type nextScene, Base.Option nextSceneOption)
        {
            prepareObj.gameObject.SetActive(false);
            this.myShip.Terminate();
            MapObjectManager.Instance.TerminateAllMapObject();
            CharacterManager.Instance.TerminateAllCharacter();
        }
        
        /// <summary>
        /// Works like ChangeMapTool but takes the ship from UserDataManager's deployed-ship data
        /// instead of the map bundle, so it has no early exit for a missing asset.
        /// </summary>
        public IEnumerator PresetChange(Option option, CoroutineChecker outChecker = null)
        {
            float tt = Time.realtimeSinceStartup;

            if (null == outChecker)
                outChecker = new CoroutineChecker();

            outChecker.IsDone = false;

            // 공통 리소스 생성
            Base.Resource resource = new Base.Resource();
            resource.Init((Base.Option)option);

            // 튜토리얼중에 실행하다면 무조건 다음 퀘스트가 실행되도록 한다.
            if (ApllicationRunType.EditorMode == RunType)
                UserDataManager.Instance.TutorialStepCheck(9999);

            // UserDataManager에 가지고 있는 정보를 기준으로 한다.
            ShipSerialData = (SerialData.Ship)UserDataManager.Instance.ShipDeploySerialData;

            ArrayList metaList = new ArrayList();
            ShipSerialData.GetMetaList(ref metaList);
            ResourceManagerNew.Instance.LoadAsync(metaList, null, 99);

            while (false == ResourceManagerNew.Instance.IsDone())
            {
                yield return new WaitForSeconds(0.5f);
            }

            this.Init((Base.Option)option, resource);
            this.OnSceneStart();

            outChecker.IsDone = true;

            Util.Debug.Log(tt - Time.realtimeSinceStartup);
        }

        public MapToolPrepareObj GetPrepareObj() { return prepareObj; }
        public ShipMap GetMyShip() { return myShip; }
        public MapToolState GetCurState() { return curState; }

        /// <summary>
        /// If no scene load is in progress and no SceneOption is set, the scene loads itself with a
        /// default Option. ChangeMapTool runs only up to its first yield here, so the panels and
        /// camera set-up below happen before the ship is built.
        /// </summary>
        private void Start()
        {
            #region 프리팹 생성
            if (SceneManager.Instance.IsLoading == false && SceneOption == null)
            {
                Option option = new Option();
                StartCoroutine(this.ChangeMapTool(option));
            }
            #endregion

            UIManager.Instance.Show<UI.ControllPanel>();
            UIManager.Instance.Show<UI.MaptoolMainPanel>();
            UIManager.Instance.Show<UI.MapToolCharacterListPanel>();

            // 지정 근처로 이동
            CameraManager.Instance.SetDesirePos2(Vector2.zero, 3f);

            // 카메라 위치를 강제 이동 시킨다.
            Vector2 _camPos = new Vector2(0, 1.5f);
            // Places the camera at (0, 1.5) immediately, after the desired position has been aimed
            // at the origin.
            CameraManager.Instance.SetPos(_camPos);

            // 카메라 이동 범위를_camPos 제한한다.
            CameraManager.Instance.SetCameraLimit(CamLimit);
        }

        private void Awake()
        {

        }

        /// <summary>
        /// Returns true only when outPos lies at least 1.8 units from the ship's cannon and from
        /// every character and map object attached to shipObj. The cannon is measured by its
        /// transform's localPosition, the others by GetWorldPos. Example: cannon at (0,0) and
        /// candidate at (1,1) gives about 1.41, so the candidate is rejected.
        /// </summary>
        private bool NearCharacterCheck(Vector2 outPos, ShipObject shipObj)
        {
            float sqrmPos = 1.8f;

            var cannonPos = GetMyShip().CannonPosition.transform.localPosition;
            Vector2 _cnnpos = (Vector2)cannonPos;
            float get_dis = (_cnnpos - outPos).magnitude;

            if (get_dis < sqrmPos)
            {
                return false;
            }

            // 캐릭터 위치 검사
            foreach (Character obj in shipObj.childCharcter)
            {
                Vector2 objPos = obj.GetWorldPos();
                float get_distance = (objPos - outPos).magnitude;

                if (get_distance < sqrmPos)
                {
                    return false;
                }
            }

            // 라벨 위치 검사
            foreach (MapObject mapobj in shipObj.childMapObj)
            {
                Vector2 mapObjPos = mapobj.GetWorldPos();
                float get_distance = (mapObjPos - outPos).magnitude;

                if (get_distance < sqrmPos)
                {
                    return false;
                }
            }

            return true;  // true는 배치해도 된다. 
        }


        /// <summary>
        /// 캐릭터 위치 추천
        /// yx축 검사는 하지 말고 측면 가까이만 리턴 해준다. 
        /// 예외 : 중간에 선미돛과 같은 오브젝트가 있다면 검사 루틴 변경이 필요하다. 
        /// </summary>
        public void SmartCharacterInShipObject(ref List<Vector2> posList, ShipObject shipObj)
        {
            float searchSpace = 2.8f;

            float shipSize = shipObj.GetLength() * 0.4f;

            // x축에서 일정 간격으로 Board를 뒤져서 충돌 좌표 찾기 
            for (float x = -(shipSize); x < (shipSize); x += searchSpace)
            {
                Vector3 start_Line = new Vector3(x, -100, 0) + shipObj.transform.position + shipObj.GetNaviCenterPos();
                Vector3 end_Line = new Vector3(x, 100, 0) + shipObj.transform.position + shipObj.GetNaviCenterPos();

                Vector2 sj_touchPos = new Vector2();
                // 마스트 영역안에 들어간 선들이 있다면 점을 리턴한다.
                if (shipObj.NaviLine.GetInteraction(start_Line, end_Line, ref sj_touchPos) == true)
                {
                    if (false == NearCharacterCheck(sj_touchPos, shipObj))
                    {
                        continue;
                    }
                    Vector2 sj_Vec = new Vector2();
                    // Each point is stored as an offset from this scene's transform position, not
                    // from the ship part.
                    sj_Vec.x = sj_touchPos.x - transform.position.x;
                    sj_Vec.y = sj_touchPos.y - transform.position.y;

                    posList.Add(sj_Vec);
                }
            }
            return;
        }

        /// <summary>
        /// Fills free pirate slots, where free slots = PiratesLimit minus boarded characters (limit
        /// 8 with 5 boarded gives 3). Candidates are characters not boarded by UID whose Id matches
        /// no boarded character and no earlier candidate, so only the first card per Id is kept.
        /// Cards are sorted by PowerCompare and reversed. Candidate positions come from the base
        /// ship, its floors, and every yard of every mast. The method stops early when either cards
        /// or positions run out.
        /// </summary>
        public void AutoBoarding()
        {
            var shipMetadata = TableDataManager.GetMetadata<Metadata.Ship>(myShip.GetBaseShipTable());
            if (null == shipMetadata)
                return;

            var availableSlot = shipMetadata.PiratesLimit - UserDataManager.Instance.BoardingCharacterDatas.Count;
            if (availableSlot <= 0)
                return;

            // 탑승하고자 하는 데이타를 정렬한 리스트
            List<Data.Card> sortList = new List<Data.Card>();

            foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> pair in UserDataManager.Instance.CharacterDatas)
            {
                // Skips characters already boarded under their own UID.
                if (true == UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(pair.Value.SchemaData.UID)
                    )
                    continue;

                bool isAddedSort = true;
                // Also skips a character whose table Id equals that of any boarded character, so
                // two copies of one pirate are never boarded together.
                foreach (var boardingData in UserDataManager.Instance.BoardingCharacterDatas)
                {
                    if (pair.Value.SchemaData.Id == boardingData.Value.SchemaData.Id)
                    {
                        isAddedSort = false;
                        break;
                    }
                }

                // 선실의 리스트안에 이미 검사 대상 캐릭터 데이타를 조사한다.
                // 리스트에 추가 되어있다면 정렬 리스트에 포함 불가능
                if (true == isAddedSort)
                {
                    foreach (var sortCard in sortList)
                    {
                        if (sortCard.schemadata.Id == pair.Value.SchemaData.Id)
                        {
                            isAddedSort = false;
                            break;
                        }
                    }
                }

                if (true == isAddedSort)
                {
                    sortList.Add(pair.Value.Data);
                }
            }

            // 정렬 리스트의 리스트화
            sortList.Sort(Data.Card.PowerCompare);
            // After reversing, index 0 holds the card that PowerCompare orders last, and cards are
            // taken from the front.
            sortList.Reverse();

            List<Vector2> posList = new List<Vector2>();

            SmartCharacterInShipObject(ref posList, myShip.GetBaseShip());

            foreach (ShipObject firstFloor in myShip.GetBaseShip().FloorShipObj)
            {
                SmartCharacterInShipObject(ref posList, firstFloor);
            }

            foreach (ShipObject mastObj in myShip.listMast)
            {
                foreach (ShipObject yardGroup in mastObj.childYard)
                {
                    SmartCharacterInShipObject(ref posList, yardGroup);
                }
            }

            // 무작위 슬롯에 캐릭터 목록 삽입
            for (int i = 0; i < availableSlot; ++i)
            {
                if (sortList.Count <= 0)
                    return;

                if (posList.Count <= 0)
                {
                    return;
                }

                // The card and the randomly chosen position are both removed before the character
                // is built. A slot whose character cannot be created or attached is therefore used
                // up, along with that card and position.
                Data.Card card = sortList[0];
                sortList.Remove(card);
                int posID = Util.Random.IRange(0, posList.Count);

                Vector3 pos = posList[posID];
                posList.Remove(posList[posID]);

                Character sj_Char = null;


                int uid = card.schemadata.UID;


                // A card with UID 0 creates no character and falls to the continue below.
                if (uid != 0)
                {
                    Data.Card newestCard = null;
                    SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> slotData = null;
                    // A character sitting in a training slot has its data refreshed, and its
                    // TempCharacterData is used instead of the stored card.
                    UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(uid, out slotData);
                    if (null == slotData)
                    {
                        newestCard = UserDataManager.Instance.GetCharacterData(uid).Data;
                    }
                    else
                    {
                        slotData.Data.RefreshCharacterData();
                        newestCard = slotData.Data.TempCharacterData;
                    }
                    if (null != newestCard)
                    {
                        sj_Char = CharacterManager.Instance.AddCharacter(newestCard);
                    }
                }

                if (null == sj_Char)
                    continue;

                sj_Char.SetPos(pos);
                // 배에 부착 가능 여부 확인. 
                MapToolScene sj_currentScene = MapToolScene.Instance;
                ShipMap nave = sj_currentScene.GetMyShip();

                // When the ship refuses the character, the created object is destroyed and nothing
                // is recorded for this slot.
                if (false == nave.AddObject<Character>(sj_Char))
                {
                    sj_Char.Destroy();
                    continue;

                }

                // Boarding is recorded only after the ship accepts, keyed by UID. The same
                // dictionary drives the slot count and the Id filtering above.
                UserDataManager.Instance.BoardingCharacterDatas.Add(uid, card.schemadata);
            }
        }

        private void Update()
        {
            // Picking runs before the toggles, so a click and a toggle on the same frame are both
            // handled.
            UpdatePickObj();

            // The create toggles open a new placement in prepareObj and centre it in front of the
            // camera.
            if (CreateCharacter)
            {
                Instance.PrepareObject(charTableIndex, MapToolPrepareObj.MapToolObj.Character, charLv, charUID);
                Instance.PrepareObjectCenterPos();
                CreateCharacter = false;
            }

            if (CreateMapObject)
            {
                MapToolPrepareObj.MapToolObj type = MapToolPrepareObj.MapToolObj.MapObject;
                Instance.PrepareObject(charTableIndex, type, 1, 0);
                Instance.PrepareObjectCenterPos();
                CreateMapObject = false;
            }

            if (CreateYard)
            {
                Instance.PrepareObject(charTableIndex, MapToolPrepareObj.MapToolObj.Yard, 1, 0);
                Instance.PrepareObjectCenterPos();
                CreateYard = false;
            }


            if ( Save == true )
            {
                myShip.SaveShipMap(SaveMapName);
                Save = false;
            }

            if ( Load == true )
            {
                UIManager.Instance.Show<UI.MiniWaitPanel>();
                // The flag is cleared before the coroutine starts so the next frame cannot start a
                // second load. The wait panel is hidden by OnSceneStart, or by ChangeMapTool if
                // the asset is missing.
                Load = false;
                Option option = new Option();
                option.MapName = SaveMapName;

                StartCoroutine(ChangeMapTool( option ));
            }
            
            if ( BaseShipChange == true )
            {
                myShip.ChangeBaseShip(BaseShipTableID);
                BaseShipChange = false;
            }
            if (ChangeThema == true)
            {
                ChangeThema = false;
                myShip.ChangeTheme(ThemaID);
            }
            
            // Writes levelNum into the data of each non-null, active character and refreshes its
            // UI.
            if ( levelChange == true )
            {
                foreach ( Character charIter in CharacterManager.Instance.CharacterList )
                {
                    if ( charIter == null )
                    {
                        continue;
                    }

                    if ( charIter.gameObject.activeSelf == false )
                    {
                        continue;
                    }
                
                    charIter.Data.Level = levelNum;
                    charIter.RefreshUI();
                }
                levelChange = false;
            }

            if ( MapObjectChange_Dev == true )
            {
                // 모든 라벨을 돌면서 체인지 테이블에 포함 되어있거나? 
                ArrayList metaList = TableDataManager.GetMetadatas<Metadata.MapObjectchange>();

                // 지울 리스트
                List<MapObject> removelist = new List<MapObject>();

                // Iterating a snapshot keeps the replacements created below out of this pass.
                List<MapObject> operatorList = new List<MapObject>();
                foreach (MapObject obj in MapObjectManager.Instance.mapObjList)
                {
                    operatorList.Add(obj);
                }

                foreach (MapObject mapObj in operatorList)
                {
                    if ( mapObj == null )
                    {
                        continue;
                    }

                    if ( mapObj.gameObject.activeSelf == false )
                    {
                        continue;
                    }

                    // A matching object gets a new object of Idchange with its world position,
                    // number and local rotation. The replacement is destroyed if the ship refuses
                    // it. The old object is queued for removal even then, but not when
                    // AddMapObject returns null.
                    foreach (Metadata.MapObjectchange subMeta in metaList)
                    {
                        if (subMeta.Id == mapObj.Metadata.Id)
                        {
                            // 변경해준다. 
                            MapObject newMapObj = MapObjectManager.AddMapObject(subMeta.Idchange);
                            if ( newMapObj == null )
                            {
                                continue;
                            }
                            
                            newMapObj.SetWorldPos(mapObj.GetWorldPos());
                            newMapObj.SetMapObjNumber(mapObj.GetMapObjNumber());

                            newMapObj.transform.localRotation = mapObj.transform.localRotation;


                            if (false == myShip.AddObject<MapObject>(newMapObj))
                            {
                                newMapObj.Destroy();
                            }
                            
                            removelist.Add(mapObj);
                        }
                    }
                }

                // 지울 리스트들 삭제
                foreach (MapObject removeObj in removelist)
                {
                    myShip.RemoveMapObject(removeObj);
                    removeObj.Destroy();
                }
                

                MapObjectChange_Dev = false;
            }
            

            // Runs every frame, so the inspector's mapType field controls the ship's map type
            // continuously.
            myShip.SetMapType(mapType);
            
        }
        
        /// <summary>
        /// Calls CalcLv on every map object whose table Id equals mapId; nothing happens when none
        /// match.
        /// </summary>
        public void MapObjectChangeLv( int mapId, int lv )
        {
            foreach ( MapObject mapObj in MapObjectManager.Instance.mapObjList )
            {
                if (mapObj.Metadata.Id == mapId)
                {
                    mapObj.CalcLv(lv);
                }
            }
        }

        void ShipmapNeedChangeNotice()
        {
            if (ShipmapNeedChange)
            {
                UIManager.Instance.Show<UI.ShipNeedChangePanel>();
            }
            else
            {
                UIManager.Instance.Hide<UI.ShipNeedChangePanel>();
            }
        }

        /// <summary>
        /// Compares every pair of characters on the ship by table Id and shows the duplication
        /// panel on any match. Example: Ids [3, 5, 3] match at the first and third entries, so it
        /// returns true.
        /// </summary>
        bool RefreshDuplicationNotice()
        {
            bool isDuplication = false;
            var temp = Instance.GetMyShip().GetCharacterInShip();

            for ( int i = 0; i < temp.Count; ++i)
            {
                for (int j = i + 1; j < temp.Count; j++ )
                {
                    if ( temp[i].schemaData.Id == temp[j].schemaData.Id )
                    {
                        isDuplication = true;
                    }                                        
                }
            }

            if ( isDuplication )
            {
                UIManager.Instance.Show<UI.NoticeDuplicationPanel>();
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Picking is gated in order. A disabled ControllPanel stops it, and so does an open
        /// HighlightPanel. Picking is allowed only in PickObj or CreateMode, and in CreateMode not
        /// while a placement is in progress. A release counts only when it is within TouchGapSize
        /// pixels of the press. Example: a press at (100,100) and release at (110,115) is about 18
        /// pixels and picks; a release at (100,130) is 30 pixels and is ignored as a drag.
        /// </summary>
        private void UpdatePickObj()
        {
            var getPanel = UIManager.Instance.Get<UI.ControllPanel>();
            if (null != getPanel && false == getPanel.IsEnabled)
                return;

            UI.HighlightPanel hlightPanel;
            if (UIManager.Instance.TryGetPanel(out hlightPanel))
                return;
            
            if (curState != MapToolState.PickObj && SceneState != SceneStateType.CreateMode)
            {
                return;
            }
            else if (SceneState == SceneStateType.CreateMode && curState == MapToolState.MovePrepareObj)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // The press position is recorded only on frames that pass the gates above.
                touchStart = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0) == false)
            {
                return;
            }

            {
                if ((touchStart - Input.mousePosition).magnitude > TouchGapSize)
                    return;

                Ray ray = CameraManager.GetMainCamera().ScreenPointToRay(Input.mousePosition);

                RaycastHit hit = new RaycastHit();
                // Uses 3D physics and only the first collider hit. Each lookup below uses
                // GetComponentInParent, so a collider on a child object still finds its owner.
                if (false == Physics.Raycast(ray, out hit) || hit.collider.gameObject == null)
                    return;
                
                // Kinds are tried in the order character, map object, deco, mast or yard, and the
                // first one found returns. PickObj allows all four kinds; CreateMode allows only
                // curCreateType.
                if (curState == MapToolState.PickObj || (SceneState == SceneStateType.CreateMode && curCreateType == CreateType.Character))
                {
                    Character character = hit.collider.GetComponentInParent<Character>();
                    if (null != character)
                    {
                        Util.Debug.Log("Character is selected | ID :" + character.metadata.Id);

                        // The character is taken off the ship and rebuilt as a placement at the
                        // same position with its id, level and UID, then destroyed. The UID stays
                        // 0 when the character has no schema data.
                        myShip.RemoveCharacter(character);

                        int sj_uid = 0;

                        if (null != character.schemaData)
                        {
                            sj_uid = character.schemaData.UID;
                        }

                        PrepareObject(character.metadata.Id, MapToolPrepareObj.MapToolObj.Character, character.Level, sj_uid);
                        GetPrepareObj().SetPos(character.GetWorldPos());
                        character.Destroy();

                        UIManager.Instance.Hide<UI.MapToolEditPanel>();

                        // Only create mode closes the character list and enters CreateEditMode,
                        // which Confirm and Cancel later undo.
                        if (SceneState == SceneStateType.CreateMode)
                        {
                            UIManager.Instance.Get<UI.MapToolCharacterListPanel>().Close();
                            SceneState = SceneStateType.CreateEditMode;
                        }
                        return;
                    }
                }

                if (curState == MapToolState.PickObj || (SceneState == SceneStateType.CreateMode && curCreateType == CreateType.MapObject))
                {
                    MapObject mapObj = hit.collider.GetComponentInParent<MapObject>();
                    if (null != mapObj)
                    {
                        myShip.RemoveMapObject(mapObj);
                        PrepareObject(mapObj.Metadata.Id, MapToolPrepareObj.MapToolObj.MapObject);
                        GetPrepareObj().SetPos(mapObj.GetWorldPos());

                        // The rotation is copied so a flipped map object keeps its facing while it
                        // is moved.
                        GetPrepareObj().transform.localRotation = mapObj.transform.localRotation;                        
                        
                        mapObj.Destroy();

                        UIManager.Instance.Hide<UI.MapToolEditPanel>();
                        return;
                    }
                }

                
                if (curState == MapToolState.PickObj || (SceneState == SceneStateType.CreateMode && curCreateType == CreateType.Deco))
                {
                    DecoObject decoObj = hit.collider.GetComponentInParent<DecoObject>();

                    if (null != decoObj)
                    {
                        myShip.RemoveDeco(decoObj);
                        PrepareObject(decoObj.Metadata.Id, MapToolPrepareObj.MapToolObj.Deco);
                        GetPrepareObj().SetPos(decoObj.GetWorldPos());
                        decoObj.Destroy();
                        UIManager.Instance.Hide<UI.MapToolEditPanel>();
                        return;
                    }
                    
                }
                
                if (curState == MapToolState.PickObj || (SceneState == SceneStateType.CreateMode && curCreateType == CreateType.MastYard))
                {
                    ShipObject shipObj = hit.collider.GetComponentInParent<ShipObject>();
                    if (null != shipObj)
                    {
                        // A mast is tried first, then a yard; if neither removal succeeds, the
                        // click does nothing. Unlike the other kinds, the existing GameObject
                        // itself is bundled into prepareObj rather than destroyed and recreated.
                        // The move UI is set up here directly and sized from prepareObj's own
                        // scale.
                        MapToolPrepareObj.MapToolObj selectedType = MapToolPrepareObj.MapToolObj.BunddleYard;
                        if (myShip.RemoveMastInList(shipObj))
                        {
                            selectedType = MapToolPrepareObj.MapToolObj.BunddleMast;
                        }
                        else if (myShip.RemoveYard(shipObj) == false)
                        {
                            return;
                        }

                        ChangeState(MapToolState.MovePrepareObj);

                        GetPrepareObj().SetPos(shipObj.GetWorldPos());

                        prepareObj.BunddleObject(shipObj.gameObject, selectedType);
                        prepareObj.gameObject.SetActive(true);

                        UI.UIObjectMove moveUI = UIManager.Instance.Show<UI.UIObjectMove>();

                        moveUI.Show();
                        moveUI.SetMySize(prepareObj.transform.localScale);

                        Util.SyncPosition moveUISyncPosition = moveUI.gameObject.GetComponent<Util.SyncPosition>();

                        moveUISyncPosition.Init(prepareObj.gameObject, false);

                        UIManager.Instance.Hide<UI.MapToolEditPanel>();

                        if (SceneState == SceneStateType.CreateMode)
                        {

                            UIManager.Instance.Get<UI.MapToolYardMastListPanel>().Close();
                            SceneState = SceneStateType.CreateEditMode;
                        }

                    }
                }
            }


        }

        public void Information()
        {
            prepareObj.Information();
        }

        /// <summary>
        /// Nothing happens when prepareObj.Confirm fails. EditMode shows the edit panel and
        /// finishes the placement. In other modes, masts, yards and decos, and map objects when
        /// CurrentShipMatchDatas is null, return before the closing steps at the end. Characters,
        /// and map objects with match data, fall through to those steps.
        /// </summary>
        public void Confirm()
        {
            if (prepareObj.Confirm() == false)
            {
                return;
            }
            // MapToolScene에 추가 완료
            if (SceneState == SceneStateType.EditMode)
            {
                // 편집 창으로 변경
                UIManager.Instance.Show<UI.MapToolEditPanel>();
            }
            else
            {
                if (this.SceneState == SceneStateType.CreateEditMode)
                {
                    SceneState = SceneStateType.CreateMode;
                }

                // 추가할 수 없는 개체이면 cancel
                if (prepareObj.GetType() == MapToolPrepareObj.MapToolObj.Mast || prepareObj.GetType() == MapToolPrepareObj.MapToolObj.Yard)
                {
                    // Outside editor mode, confirming a mast or yard calls Cancel once the ship
                    // already holds at least MastConfig.Count of that id. Example: a Count of 2
                    // with two on the ship cancels.
                    if (RunType != ApllicationRunType.EditorMode)
                    {
                        Metadata.MastConfig mastConfigMetadata = TableDataManager.GetMetadata<Metadata.MastConfig>(prepareObj.GetID());
                        int mastYardCount = Instance.GetMyShip().GetMastYardCount(prepareObj.GetID());

                        if (mastYardCount >= mastConfigMetadata.Count)
                        {
                            Cancel();
                        }
                    }
                    return;
                }

                if (prepareObj.GetType() == MapToolPrepareObj.MapToolObj.MapObject)
                {
                    UI.MapToolMapObjectCountInfo sj_mapObjectCountInfo = null;
                    if (UIManager.Instance.TryGetPanel(out sj_mapObjectCountInfo))
                    {
                        sj_mapObjectCountInfo.RefreshUI();
                    }

                    if (null == UserDataManager.Instance.CurrentShipMatchDatas)
                    {
                        return;
                    }

                    UIManager.Instance.Show<UI.MapToolMapObjectPanel>();
                }
                else if (prepareObj.GetType() == MapToolPrepareObj.MapToolObj.Deco)
                {
                    int decoCount = UserDataManager.Instance.GetDecoCount(prepareObj.GetID());
                    int boardingCount = UserDataManager.Instance.GetBoardingDecoCount(prepareObj.GetID());

                    // When every owned copy of the deco is already placed (own 3, boarded 3 gives
                    // 0), the move UI shows its price from the ShipDeco table.
                    if (decoCount - boardingCount <= 0)
                    {
                        var metadata = TableDataManager.GetMetadata<Metadata.ShipDeco>(prepareObj.GetID());

                       UI.UIObjectMove UI = UIManager.Instance.Get<UI.UIObjectMove>();
                       UI.OnPirceText(metadata.Currency, metadata.Price);
                    }
                    
                    return;
                }
                
            }
            
            // Closing steps: hide the holder, restore the state saved before the placement, hide
            // the move and info UI, and clear the captain highlight with -1.
            prepareObj.gameObject.SetActive(false);
            ChangeState(prevState);

            UIManager.Instance.Hide<UI.UIObjectMove>();
            UIManager.Instance.Hide<UI.UIObjectInfo>();

            // 배에 추가 했을 경우 선장 캐릭터 강조 삭제
            Instance.GetMyShip().RefreshCaptain(-1);
        }

        /// <summary>
        /// Unlike Confirm, Cancel always runs every closing step. The captain highlight is
        /// refreshed with the UID read from prepareObj after its Cancel call.
        /// </summary>
        public void Cancel()
        {

            if (SceneState == SceneStateType.EditMode)
            {
                // 편집 창으로 변경
                UIManager.Instance.Show<UI.MapToolEditPanel>();
            }
            if (this.SceneState == SceneStateType.CreateEditMode)
            {
                SceneState = SceneStateType.CreateMode;
            }

            //MapToolScene에 추가 실패
            prepareObj.Cancel();
            prepareObj.gameObject.SetActive(false);
            ChangeState(prevState);

            // 배에 추가 했을 경우 선장 캐릭터 강조
            Instance.GetMyShip().RefreshCaptain(prepareObj.GetUID());

            UIManager.Instance.Hide<UI.UIObjectInfo>();
            UIManager.Instance.Hide<UI.UIObjectMove>();
        }

        public override void Init(Base.Option optio, Base.Resource resource)
        {
            // The `as` cast yields null when a plain Base.Option is passed, and FailPopup then
            // does nothing.
            SceneOption = (Base.Option)optio as Option;
            SceneResource = resource;
        }

        /// <summary>
        /// Sets up the resource bar with three locked entries and rebuilds the ship from
        /// ShipSerialData when present. It copies the ship's theme and map type back into the
        /// fields and hides the wait panel. The ship-change notice is refreshed only when no
        /// duplicate notice was shown, and FailPopup runs last.
        /// </summary>
        public override void OnSceneStart()
        {
            // 강제로 한번 체크 해준다. 
            ShipmapNeedChange = false;

            // 항상 켜지는 리소스 업데이트 바
            UI.ResourcePanel explorationPanel_resource = UIManager.Instance.Show<UI.ResourcePanel>();
            explorationPanel_resource.AddResourcePanel(UI.ResourcePanel.ResourceType.Profile);
            explorationPanel_resource.AddResourcePanel(UI.ResourcePanel.ResourceType.Gold);
            explorationPanel_resource.AddResourcePanel(UI.ResourcePanel.ResourceType.Gem);
            explorationPanel_resource.Init(UI.ResourcePanel.StateType.Locked);

            if (null != ShipSerialData)
            {
                myShip.Terminate();
                myShip.CreateShip(ShipSerialData, true);

                ThemaID = myShip.GetThemaID();
                mapType = myShip.GetMapType();
            }

            UIManager.Instance.Hide<UI.MiniWaitPanel>();

            bool isRefreshDuplication = false;
            isRefreshDuplication = RefreshDuplicationNotice();

            if (!isRefreshDuplication)
            {
                ShipmapNeedChangeNotice();
            }

            FailPopup();
        }

        /// <summary>
        /// The two fail types are checked independently, and each opens its own main-panel action.
        /// </summary>
        void FailPopup()
        {
            if (null == SceneOption)
                return;

            if (Enums.Ingame.FailType.NeedUpgradeCannon == SceneOption.failType)
            {
                // Show Upgrade Button Only
                UIManager.Instance.Get<UI.MaptoolMainPanel>().OnUpgradeButtonClick();
            }

            if (Enums.Ingame.FailType.NeedBoardPireates == SceneOption.failType)
            {
                UIManager.Instance.Get<UI.MaptoolMainPanel>().OnCharacterButtonClick();
            }
        }

        /// <summary>
        /// Enters MovePrepareObj, so prevState remembers the state to return to. The holder is
        /// activated before it loads the object. The move UI is sized to the holder's collider box
        /// and gains a character button for characters, or a reverse button for map objects and
        /// decos. Its SyncPosition component is bound to the holder.
        /// </summary>
        public void PrepareObject(int id, MapToolPrepareObj.MapToolObj t, int lv = 1, int uid = 0)
        {
            ChangeState(MapToolState.MovePrepareObj);
            prepareObj.gameObject.SetActive(true);

            prepareObj.PrepareObject(id, t, lv, uid);

            UI.UIObjectMove moveUI = UIManager.Instance.Show<UI.UIObjectMove>();
            moveUI.Show();
            moveUI.SetMySize(prepareObj.collider_Box.transform.localScale);

            if (t == MapToolPrepareObj.MapToolObj.Character)
            {
                moveUI.ButtonCharacter();
            }

            if (t == MapToolPrepareObj.MapToolObj.MapObject || t == MapToolPrepareObj.MapToolObj.Deco)
            {
                moveUI.ButtonReverse();
            }

            Util.SyncPosition moveUISyncPosition = moveUI.gameObject.GetComponent<Util.SyncPosition>();
            moveUISyncPosition.Init(prepareObj.gameObject, false);
        }

        /// <summary>
        /// Places the holder one unit above the camera's position while keeping the holder's own
        /// depth. Example: camera at (0, 1.5, -10) with the holder at z 0 gives (0, 2.5, 0).
        /// </summary>
        public void PrepareObjectCenterPos()
        {
            Vector3 pos = CameraManager.Instance.GetPos();
            pos.y += 1.0f; // 눈높이에 맞춤
            pos.z = prepareObj.transform.position.z;
            prepareObj.SetPos(pos);
        }

        /// <summary>
        /// Leaves the holder where it is when the ray hits nothing. Otherwise it moves the holder
        /// to the hit point at its own depth.
        /// </summary>
        public void PrepareObjectMousePos()
        {
            Ray ray = CameraManager.GetMainCamera().ScreenPointToRay(Input.mousePosition);

            RaycastHit hit = new RaycastHit();
            // 조건 체크 ( local space 형식으로 되어 있는지 ) 
            if (false == Physics.Raycast(ray, out hit) || hit.collider.gameObject == null)
                return;
            
            Vector3 pos = hit.point;
            pos.z = prepareObj.transform.position.z;


            prepareObj.SetPos(pos);
        }

        /// <summary>
        /// Goes through ChangeState so prevState is updated as for any other transition.
        /// </summary>
        public void OnPickObj()
        {
            ChangeState(MapToolState.PickObj);
        }

        public void OffPickObj()
        {
            ChangeState(MapToolState.CamMove);
        }
        
        private Vector3 touchStart = Vector3.zero;
        /// <summary>
        /// Measured in screen pixels, because it is compared with differences of
        /// Input.mousePosition.
        /// </summary>
        [SerializeField]
        private float TouchGapSize = 20.0f;

        /// <summary>
        /// Static loader marked by the attribute. Client mode takes the ship from the deployed user
        /// data. Editor mode reads Data/Map/MapName, skipped when MapName is empty. It then queues
        /// boarded characters' data, spell metadata and the effect bundles.
        /// </summary>
        [ResourceManagerNew.AssetBundleLoader]
        public static void MapToolSceneResourceLoad(object obj)
        {

            switch (RunType)
            {
                case ApllicationRunType.ClientMode:
                    ShipSerialData = (SerialData.Ship)UserDataManager.Instance.ShipDeploySerialData;
                    break;
                case ApllicationRunType.EditorMode:
                    if (false == string.IsNullOrEmpty(MapName))
                    {
                        ShipSerialData = Util.BinaryFile.TempRsourceLoad<SerialData.Ship>("Data/Map/" + MapName, true);
                    }
                    break;
            }

            // 승선중인 캐릭터는?
            foreach (var boardingCharacter in UserDataManager.Instance.BoardingCharacterDatas)
            {
                ResourceManagerNew.Instance.LoadAsync(boardingCharacter.Value.Data, null, 2);
            }

            ResourceManagerNew.Instance.LoadAsync(TableDataManager.GetMetadatas<Metadata.Spell>(), null, 99);

            ResourceManagerNew.Instance.LoadAsync((object)EffectAssetBundles, null, 99);
        }

        #region Scene static variables and functions
        /// <summary>
        /// Keeps a single level of history: the current state moves to prevState before the new one
        /// is stored.
        /// </summary>
        private void ChangeState(MapToolState newState)
        {
            prevState = curState;
            curState = newState;
        }
        #endregion
    }
}

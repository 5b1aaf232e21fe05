/*
 * Drives the world map HUD. It shows or hides widgets by user level, shows star progress toward
 * the region boss, runs the speed-up countdown and guild-war state, and routes button presses to
 * other panels, scenes and the WorldmapScene singleton. ChangeRegion is the main entry point. It
 * stores the map number, then calls StarCheck, which fills curStar and needStar and ends in
 * StarReward, and then GuildWarRefresh, which reads the same stored map number. OnBossBtn later
 * relies on the BossBtnPossible, curStar and needStar values left by the last StarCheck, while
 * Update polls shared singletons every frame.
 */
namespace UI
{
    using System.Collections.Generic;
    using Scene;
    using Schema.Data;
    using global::UI.PiratesManage;
    using global::UI.Popup;
    using UnityEngine;
    using UnityEngine.UI;
    using Common = Enums.Common;
    using Character = Schema.Data.Character;
    using Input = UnityEngine.Input;
    using Region = Enums.Region;
    using TextCategory = Enums.TextCategory;
    using Vector3 = UnityEngine.Vector3;

    [UIManager.UIAtt("WorldMapPanel")]
    public class WorldMapPanel : UI
    {
        [SerializeField]
        private GameObject Center, Right;

        [SerializeField]
        private GameObject CenterExplain;

        [SerializeField]
        private GameObject Search_Text_On;

        [SerializeField]
        private GameObject Search_Text_Off;

        [SerializeField]
        private UIImageText SearchCount;

        [SerializeField]
        private UIImageText SearchMax;

        [SerializeField]
        private GameObject Achievement_new;

        [SerializeField]
        protected Util.TableText DialogText;

        /// <summary>
        /// Map number last passed to ChangeRegion; in this class only ChangeRegion assigns it. It
        /// keys the WorldMap and Colony table lookups in ChangeRegion, GuildWarRefresh and
        /// OnInformation.
        /// </summary>
        private int CurWorldMapNum;
        private long curRefreshTime;

        [SerializeField]
        private GameObject AutoPlayOn;

        [SerializeField]
        private GameObject AutoPlayOff;

        [SerializeField]
        private UIImageText piratesNumText;

        [SerializeField]
        private UIImageText piratesStorageSizeText;

        [SerializeField]
        private Material grayScale;

        [SerializeField]
        protected Util.TableText CenterText;

        [SerializeField]
        private GameObject Post_new;

        [SerializeField]
        private GameObject Star_new;

        [SerializeField]
        private GameObject TutorialTip;

        [SerializeField]
        private UIImageText ItemsNumText;

        [SerializeField]
        private UIImageText ItemsStorageSizeText;

        [SerializeField]
        private GameObject hireBtn;

        [SerializeField]
        private GameObject autoTip;

        [SerializeField]
        private GameObject dockYardTip;

        [SerializeField]
        private GameObject BossGameObject;

        [SerializeField]
        private Image BossIllust;

        [SerializeField]
        private UIImageText BossStarNumText;

        [SerializeField]
        private UIImageText BossStarNeedText;

        [SerializeField]
        private GameObject BossBg_Disable;

        [SerializeField]
        private GameObject BossBg_Ensable;

        [SerializeField]
        private GameObject BossStarState;

        [SerializeField]
        private GameObject BossGoState;

        [SerializeField]
        private GameObject SpeedUpBtn;

        [SerializeField]
        private GameObject SpeedUp_Off;

        [SerializeField]
        private GameObject SpeedUp_On;

        [SerializeField]
        private UIImageText SpeedUp_Min;

        [SerializeField]
        private UIImageText SpeedUp_Sec;

        [SerializeField]
        private Text StarCount;

        [SerializeField]
        private GameObject CoinPos;
        /// <summary>
        /// Reward preview built under CoinPos by StarReward. It is kept so the next StarReward call
        /// can destroy it before creating another, which leaves at most one preview at a time.
        /// </summary>
        private GameObject coinObject;

        [SerializeField]
        private UIImageText Star_Cur;

        [SerializeField]
        private UIImageText Star_Max;

        [SerializeField]
        private GameObject Colony_Battling;

        [SerializeField]
        private GameObject Colony_End;

        [SerializeField]
        private Text ColonyGuildName;

        [SerializeField]
        private GameObject Colony_Reward;

        [SerializeField]
        private GameObject Colony_Button;

        /// <summary>
        /// Guild number shown by SetGuildName; 0 means no owner guild and makes OnOwnerGuildPopup
        /// return without doing anything.
        /// </summary>
        int guildNo;
        /// <summary>
        /// Filled by StarCheck: the stars earned in the region beyond each enemy's first clear, and
        /// the stars the boss requires. OnBossBtn substitutes both into its popup text.
        /// </summary>
        public int curStar, needStar;
        /// <summary>
        /// Set by StarCheck only when curStar reaches needStar; OnBossBtn reads it to choose
        /// between moving on and showing the shortfall popup.
        /// </summary>
        bool BossBtnPossible;

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// With super auto play on, escape switches it off through OnAutoPlay, which toggles the
        /// flag, instead of leaving the map. Otherwise escape loads the port scene.
        /// </summary>
        public override void OnClickEscape()
        {
            if(GlobalSave.Instance.SuperAutoPlay)
            {
                OnAutoPlay();
            }
            else
            {
                OnReturnPort();
            }
        }

        private void Awake()
        {
            // ClientOption.AutoTip records that the tip was dismissed (CloseAutoTip sets it to
            // true), so the tip shows only while the flag is false.
            autoTip.SetActive(!ClientOption.Instance.AutoTip);
        }

        public void GuildWarReady()
        {
            ColonyPanel _panel = UIManager.Instance.Show<ColonyPanel>();
            _panel.Init();
        }

        public void ShowColonyPanel()
        {
            ColonyPanel _panel = UIManager.Instance.Show<ColonyPanel>();
            _panel.Init();
        }

        public void CloseAutoTip()
        {
            autoTip.SetActive(false);
            // Saved at once so that Awake hides the tip on every later opening of this panel.
            ClientOption.Instance.AutoTip = true;
            ClientOption.Instance.Save();
        }

        /// <summary>
        /// Buttons are hidden below their open level. Hire and speed-up use a strict less-than, so
        /// they are still shown at exactly the open level. The colony widgets stay hidden up to and
        /// including Config.OpenLevel.Colony, which matches the strict greater-than test in
        /// ChangeRegion.
        /// </summary>
        void Start()
        {
            Refresh();

            if(UserDataManager.Instance.UserLevel < Config.OpenLevel.Hire)
            {
                hireBtn.gameObject.SetActive(false);
            }

            if(UserDataManager.Instance.UserLevel < Config.OpenLevel.SpeedUp)
            {
                SpeedUpBtn.SetActive(false);
            }

            if(Config.OpenLevel.Colony >= UserDataManager.Instance.UserLevel)
            {
                Colony_Button.SetActive(false);
                Colony_Battling.SetActive(false);
                Colony_End.SetActive(false);
            }
        }

        /// <summary>
        /// Lights the star badge once the total-star score has reached its max and an achievement
        /// entry still exists. The locals shadow the curStar field, so the field is left unchanged
        /// here.
        /// </summary>
        public void Refresh()
        {
            int curStar = Override.Achievements.TotalStars.Instance.GetSmartScore();
            int curMax = Override.Achievements.TotalStars.Instance.GetSmartMaxScore();

            if(curStar >= curMax && Override.Achievements.TotalStars.Instance.Metadata != null)
            {
                Star_new.SetActive(true);
            }
            else
            {
                Star_new.SetActive(false);
            }
        }

        public int GetCurWorldmapNum()
        {
            return CurWorldMapNum;
        }

        /// <summary>
        /// Stores the map number, then rebuilds the HUD for that map. A missing WorldMap row, or a
        /// region at or past Config.WorldMap.LastRegion, shows only the explain text and returns
        /// early. In that case the star, boss, auto-play and guild-war widgets keep whatever state
        /// they already had.
        /// </summary>
        public void ChangeRegion(int num, int regionId)
        {
            CurWorldMapNum = num;
            Metadata.WorldMap info = TableDataManager.GetMetadata<Metadata.WorldMap>(CurWorldMapNum);

            if(info == null ||
               Config.WorldMap.LastRegion <= info.Region)
            {
                Colony_Button.SetActive(false);
                Center.SetActive(false);
                CenterExplain.SetActive(true);
                CenterText.Init(TextCategory.System, 547);

                return;
            }

            Util.Debug.Log("Open " + info.Region + " worldmap");

            DialogText.Init(info.RegionName);

            TutorialTip.SetActive(false);

            // Map numbers are compared directly with the user level. At level 5, map 6 shows
            // explain text 111, while map 5 hides it. Map 5 still hides Center further down,
            // because that check uses less-than-or-equal.
            if(UserDataManager.Instance.UserLevel < CurWorldMapNum)
            {
                CenterExplain.SetActive(true);
                CenterText.Init(TextCategory.System, 111);
            }
            else
            {
                CenterExplain.SetActive(false);
            }

            // The colony button is only touched once the user has passed the colony open level. It
            // then shows on maps numbered below the user level: at level 12 it shows on map 11 but
            // not on map 12.
            if(Config.OpenLevel.Colony < UserDataManager.Instance.UserLevel)
            {
                if(UserDataManager.Instance.UserLevel <= CurWorldMapNum)
                {
                    Colony_Button.SetActive(false);
                }
                else
                {
                    Colony_Button.SetActive(true);
                }
            }

            // Auto play cannot be used on map 1 or on any map that is not below the user level. On
            // other maps the On/Off pair reflects the saved SuperAutoPlay flag, with On shown
            // while auto play is off, the same pairing OnAutoPlay uses.
            if(UserDataManager.Instance.UserLevel <= CurWorldMapNum || CurWorldMapNum == 1)
            {
                AutoPlayOn.SetActive(false);
                AutoPlayOff.SetActive(false);
            }
            else if(GlobalSave.Instance.SuperAutoPlay)
            {
                AutoPlayOn.SetActive(false);
                AutoPlayOff.SetActive(true);
            }
            else
            {
                AutoPlayOn.SetActive(true);
                AutoPlayOff.SetActive(false);
            }

            // Runs before the boss block, so BossBtnPossible and the boss star texts are updated
            // even when the boss widget ends up hidden.
            StarCheck(regionId);

            // The boss widget is hidden first and then shown only on the map one below the user
            // level (level 8 gives map 7). It also needs an Extensions entry for the user's
            // ExtensionRegion.
            BossGameObject.SetActive(false);
            if(UserDataManager.Instance.UserLevel <= CurWorldMapNum)
            {
                Center.SetActive(false);
            }
            else
            {
                Center.SetActive(true);
                if(UserDataManager.Instance.UserLevel - 1 == CurWorldMapNum)
                {
                    List<Metadata.Extension> Ex;

                    if(Metadata.Extension.Extensions.TryGetValue(UserDataManager.Instance.ExtensionRegion, out Ex))
                    {
                        BossGameObject.SetActive(true);

                        // The portrait comes from the last entry in the extension list. Its asset
                        // bundle is loaded before FaceSpriteAsset is read.
                        int cnt = Ex.Count - 1;

                        Ex[cnt].LoadAssetBundle();
                        BossIllust.sprite = Ex[cnt].FaceSpriteAsset;
                    }
                }
            }

            // Guild-war state is recomputed after every region change because it depends on
            // CurWorldMapNum.
            GuildWarRefresh();
        }

        /// <summary>
        /// The battling marker is shown only while the current UTC time lies strictly between
        /// PlunderStart and PlunderEnd. The colony group of the current map must also be listed in
        /// GuildWarZones. When the map has no Colony row, the marker keeps its previous state.
        /// </summary>
        public void GuildWarRefresh()
        {
            System.TimeSpan StartDiff = System.DateTime.UtcNow - UserDataManager.Instance.PlunderStart;
            System.TimeSpan ReadyDiff = UserDataManager.Instance.PlunderEnd - System.DateTime.UtcNow;

            if(StartDiff.TotalSeconds <= 0 ||
               ReadyDiff.TotalSeconds <= 0)
            {
                Colony_Battling.SetActive(false);

                return;
            }

            // 노란색 정보창을 띄울 필요가 없다면, Colony 테이블에서 바로 읽어와서 체크한다.
            // 1) 콜로니 테이블 체크 : 지금보정된 맵번호로, ColonyGroup 값을 읽어온다. 
            Metadata.Colony curColony = TableDataManager.GetMetadata<Metadata.Colony>(CurWorldMapNum);

            if(curColony != null)
            {
                // 2) 읽어온 ColonyGroup 을 가지고 UserDataManager 내 GuidWarZones 리스트에 포함되는지 체크한다.
                if(UserDataManager.Instance.GuildWarZones != null && UserDataManager.Instance.GuildWarZones.Contains(curColony.ColonyGroup))
                {
                    Colony_Battling.SetActive(true);
                }
                else
                {
                    Colony_Battling.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows total-star progress as text and as image digits, then rebuilds the reward preview.
        /// The old preview is destroyed first, and a new one is created only when the achievement
        /// entry exists and has a nonzero reward.
        /// </summary>
        public void StarReward()
        {
            int curStar = Override.Achievements.TotalStars.Instance.GetSmartScore();
            int curMax = Override.Achievements.TotalStars.Instance.GetSmartMaxScore();

            StarCount.text = curStar.ToString() + " / " + curMax.ToString();

            Star_Cur.SetNum(curStar);
            Star_Max.SetNum(curMax);
            Star_Cur.refresh = true;
            Star_Max.refresh = true;

            // 리워드 정보를 미리 읽어 놓자.
            if(coinObject != null)
            {
                Destroy(coinObject);
            }

            Metadata.Achievement curReward = Override.Achievements.TotalStars.Instance.Metadata;

            if(curReward != null && curReward.Reward != 0)
            {
                // The achievement's Reward value is used as a Card id. The card's resources are
                // loaded before the preview object is created.
                Metadata.Card meta = TableDataManager.GetMetadata<Metadata.Card>(curReward.Reward);

                ResourceManagerNew.Instance.Load(meta, true);

                // Pirate cards get a UICoin2D built from a card generated at level 1. Every other
                // card type gets a UICoinItem built from item data with the same id.
                if(meta.CharType == Enums.CardMeta.CardType.Pirate)
                {
                    UICoin2D _coin = UIManager.Instance.Create<UICoin2D>(CoinPos.transform);
                    Data.Card data = Data.Card.GenerateDataWithSchemaData(meta.Id, 1);
                    _coin.Init(data, true);
                    _coin.LoadAsset();
                    coinObject = _coin.gameObject;
                }
                else
                {
                    UICoinItem _coin = UIManager.Instance.Create<UICoinItem>(CoinPos.transform);
                    Data.Item data = Data.Item.GenerateDataWithSchemaData(meta.Id);
                    _coin.Init(data, true);
                    _coin.LoadAsset();
                    coinObject = _coin.gameObject;
                }
            }
        }

        /// <summary>
        /// Counts stars across every RegionEnemy row of the given region. A clear record includes
        /// the clear itself, so each enemy adds its record minus one, and an unplayed enemy (record
        /// 0) adds nothing. For example, records 3, 1 and 0 give 2 + 0 + 0 = 2 stars.
        /// </summary>
        public void StarCheck(int regionId)
        {
            BossBtnPossible = false;

            curStar = 0;
            needStar = Config.Auto.OnStar;

            System.Collections.ArrayList table = TableDataManager.GetMetadatas<Metadata.RegionEnemy>();

            foreach(Metadata.RegionEnemy enemy in table)
            {
                if(enemy.Region != regionId)
                    continue;

                int starCnt = Override.Achievements.ClearRegion.Instance.GetRecord(enemy.Id);

                if(starCnt >= 1)
                {
                    curStar += starCnt - 1;
                }
            }

            // Regions 1000, 1001 and 1002 each have their own boss star requirement in
            // Config.BossStar. Every other region uses RegionAll.
            needStar = Config.BossStar.RegionAll;

            if(regionId == 1000)
            {
                needStar = Config.BossStar.Region1;
            }
            else if(regionId == 1001)
            {
                needStar = Config.BossStar.Region2;
            }
            else if(regionId == 1002)
            {
                needStar = Config.BossStar.Region3;
            }

            BossStarNumText.SetNum(curStar);
            BossStarNeedText.SetNum(needStar);

            // For example, with needStar 5, a count of 4 shows the disabled background and star
            // state and turns the count red. A count of 5 or more enables the boss "go" state.
            if(curStar >= needStar)
            {
                BossBtnPossible = true;
                BossBg_Disable.SetActive(false);
                BossStarState.SetActive(false);
                BossBg_Ensable.SetActive(true);
                BossGoState.SetActive(true);
            }
            else
            {
                BossStarNumText.SetColor(Color.red);
                BossBg_Disable.SetActive(true);
                BossStarState.SetActive(true);
                BossBg_Ensable.SetActive(false);
                BossGoState.SetActive(false);
            }

            // Called last, so the star totals and the reward preview are rebuilt on every region
            // change.
            StarReward();
        }

        /// <summary>
        /// Polls shared state every frame instead of reacting to events. It covers the achievement
        /// badge, the speed-up countdown, the storage counters, the mail badge and the dock-yard
        /// tip.
        /// </summary>
        void Update()
        {
            if(GlobalSave.Instance.newAchievement)
            {
                Achievement_new.SetActive(true);
            }
            else
            {
                Achievement_new.SetActive(false);
            }

            // While Region2X is on, the Minutes and Seconds parts of the remaining time are shown.
            // When the time runs out, the flag is cleared here, and the Off state appears from the
            // next frame.
            if(GlobalSave.Instance.Region2X)
            {
                SpeedUp_On.SetActive(true);
                SpeedUp_Off.SetActive(false);

                System.TimeSpan diff = GlobalSave.Instance.Region2XExpire - System.DateTime.UtcNow;

                SpeedUp_Min.SetNum(diff.Minutes);
                SpeedUp_Sec.SetNum(diff.Seconds);

                if(diff.TotalSeconds <= 0)
                {
                    GlobalSave.Instance.Region2X = false;
                }
            }
            else
            {
                SpeedUp_On.SetActive(false);
                SpeedUp_Off.SetActive(true);
            }

            piratesNumText.SetNum(UserDataManager.Instance.CharacterDatas.Count);
            piratesStorageSizeText.SetNum(UserDataManager.Instance.PirateStoageSize);
            ItemsNumText.SetNum(UserDataManager.Instance.ItemDatas.Count);
            ItemsStorageSizeText.SetNum(UserDataManager.Instance.PirateStoageSize);

            // Post_new is toggled only when its state differs, which avoids a SetActive call on
            // every frame.
            if(Post_new != null && UserDataManager.Instance.NormalMailDatas != null)
            {
                bool active = (UserDataManager.Instance.NormalMailDatas.Count > 0);

                if(active != Post_new.activeSelf)
                {
                    Post_new.SetActive(active);
                }
            }

            // The dock-yard tip check runs only when the current preset's ship has fewer boarded
            // characters than its PiratesLimit.
            if(UserDataManager.Instance.GetCurPreset() != null)
            {
                Metadata.Ship meta = TableDataManager.GetMetadata<Metadata.Ship>(UserDataManager.Instance.GetCurPreset().Id);

                if(meta != null)
                {
                    // 이것도 사실 KeyValue 를 가져오는거라 빠르진 않을 텐데..
                    if(UserDataManager.Instance.BoardingCharacterDatas.Count < meta.PiratesLimit)
                    {
                        // test counts pairs made of a non-boarded character and a boarded one with
                        // the same schema Id. A character that matches two boarded ones counts
                        // twice.
                        int test = 0;

                        foreach(KeyValuePair<int, SchemaDataMatch<Character, Data.Card>> pair in UserDataManager.Instance.CharacterDatas)
                        {
                            if(UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(pair.Value.SchemaData.UID))
                                continue;

                            foreach(KeyValuePair<int, SchemaDataMatch<Character, Data.Card>> pair2 in UserDataManager.Instance.BoardingCharacterDatas)
                            {
                                if(pair.Value.SchemaData.Id == pair2.Value.SchemaData.Id) // 중복된 놈들은 찾아주고
                                {
                                    ++test;
                                }
                            }
                        }

                        // The tip shows when the owned count minus these duplicates still exceeds
                        // the boarded count. For example, 10 owned, 3 duplicates and 4 boarded
                        // gives 7 > 4.
                        if(UserDataManager.Instance.CharacterDatas.Count - test > UserDataManager.Instance.BoardingCharacterDatas.Count)
                        {
                            dockYardTip.SetActive(true);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Opens a confirm popup whose first button plays the boon ad through OnShowBoonAds.
        /// </summary>
        public void OnSpeedUp()
        {
            UIPopup _popup = UIManager.Instance.Create<UIPopup>();
            DefualtPopupStyle _panel = _popup.Init(UIPopup.PopupStyle.CommonOkCancel);

            _panel.AddButtonEvent(0, OnShowBoonAds, true);
            _panel.SetText(0, TextCategory.System, 791);
        }

        public void OnShowBoonAds()
        {
            AdsManager.Instance.ShowBoonAds();
        }

        /// <summary>
        /// Relies on the last StarCheck. When the player is short of stars, system text 787 is
        /// filled with curStar and needStar.
        /// </summary>
        public void OnBossBtn()
        {
            if(BossBtnPossible)
            {
                WorldmapScene.Instance.SnapNext();
            }
            else
            {
                UIPopup _popup = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle _panel = _popup.Init(UIPopup.PopupStyle.CommonOk);

                _panel.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 787)).GetSubstituteText(curStar, needStar));
            }
        }

        /// <summary>
        /// Opens pirate management on the item list state and hides InPortPanel.
        /// </summary>
        public void OnItemButtonClick()
        {
            PiratesManagePanel pirateManagePanel = UIManager.Instance.Show<PiratesManagePanel>();

            pirateManagePanel.Init(typeof(ItemListState));

            UIManager.Instance.Hide<InPortPanel>();
        }

        /// <summary>
        /// Does nothing until CurWorldMapNum matches a WorldMap row. Otherwise it opens the star
        /// panel for that map's region.
        /// </summary>
        public void OnInformation()
        {
            Metadata.WorldMap info = TableDataManager.GetMetadata<Metadata.WorldMap>(CurWorldMapNum);

            if(info == null)
                return;

            StarPanel star = UIManager.Instance.Show<StarPanel>();
            star.Init(info.Region);
        }

        /// <summary>
        /// A null name resets guildNo to 0 and shows dashes. Otherwise the reward marker shows only
        /// when the player's own guild number equals No, and it stays hidden when the player has no
        /// guild data.
        /// </summary>
        public void SetGuildName(string name, int No)
        {
            Colony_Reward.SetActive(false);

            if(name == null)
            {
                guildNo = 0;
                ColonyGuildName.text = "---------------";
                return;
            }

            ColonyGuildName.text = name;
            guildNo = No;

            if(UserDataManager.Instance.GuildData == null)
            {
                return;
            }

            if(guildNo == UserDataManager.Instance.GuildData.No)
            {
                Colony_Reward.SetActive(true);
            }
        }

        /// <summary>
        /// The guild info panel is shown first, then a guild information request for guildNo is
        /// written to the network.
        /// </summary>
        public void OnOwnerGuildPopup()
        {
            if(guildNo == 0)
            {
                return;
            }

            GuildInfoPanel p = UIManager.Instance.Show<GuildInfoPanel>();

            Galrolio.Network.Write(new Message.Module.Guild.GuildInfomation {GuildNo = guildNo}, true);
        }


        /// <summary>
        /// The maximum is fixed at three. OnSearch reads the count back from SearchCount, so this
        /// method must run before a free search becomes available.
        /// </summary>
        public void SetDeadEnemyCount(int cnt)
        {
            SearchCount.SetNum(cnt);
            SearchMax.SetNum(3);

            if(cnt >= 3)
            {
                Search_Text_On.SetActive(true);
                Search_Text_Off.SetActive(false);
            }
            else
            {
                Search_Text_On.SetActive(false);
                Search_Text_Off.SetActive(true);
            }
        }

        public void RefreshTime(long msgTime)
        {
            curRefreshTime = msgTime;
        }

        /// <summary>
        /// Hides the center and right groups together; OnAppearIcon shows both again.
        /// </summary>
        public void OnDisappearIcon()
        {
            Center.SetActive(false);
            Right.SetActive(false);
        }


        public void OnAppearIcon()
        {
            Center.SetActive(true);
            Right.SetActive(true);
        }


        public void OnReturnPort()
        {
            SceneManager.Instance.LoadScene<PortScene>(new PortScene.Option());
        }

        public void OnFreeMode()
        {   
            Scene.InGameScene.PlayerOnlyIniter.SceneLoad();
        }

        /// <summary>
        /// From three dead enemies upward, search only asks for confirmation. Below three, it costs
        /// Config.WorldMap.RefreshCash in cash. In both cases the first popup button calls
        /// DoSearch.
        /// </summary>
        public void OnSearch()
        {
            if(SearchCount.GetNum() >= 3)
            {
                UIPopup _popup = UIManager.Instance.Create<UIPopup>();
                DefualtPopupStyle _panel = _popup.Init(UIPopup.PopupStyle.CommonOkCancel);

                _panel.AddButtonEvent(0, DoSearch, true);
                _panel.SetText(0, TextCategory.System, 107);
            }
            else
            {
                UIPopup _popup = UIManager.Instance.Create<UIPopup>();
                CommonOkCancelResourcePopupStyle _panel = _popup.Init(UIPopup.PopupStyle.CommonOkCancelResource) as CommonOkCancelResourcePopupStyle;

                _panel.SetPrice(Common.Currency.Cash, Config.WorldMap.RefreshCash);
                _panel.AddButtonEvent(0, DoSearch, true);
                _panel.SetText(0, TextCategory.System, 257);
            }
        }

        public void DoSearch()
        {
            WorldmapScene.Instance.Search();
        }

        public void OnNextButton()
        {
            WorldmapScene.Instance.SnapNext();
        }

        public void OnPrevButton()
        {
            WorldmapScene.Instance.SnapPrev();
        }

        public void OnGoExpansion()
        {
            WorldmapScene.Instance.GoExpansion();
        }

        public void OnManageButtonClick()
        {
            PiratesManagePanel pirateManagePanel = UIManager.Instance.Show<PiratesManagePanel>();
            pirateManagePanel.Init(typeof(PirateListState));

            UIManager.Instance.Hide<InPortPanel>();
        }

        /// <summary>
        /// The static RunType and PrevScene are set before loading, so the map tool starts in
        /// client mode with the current scene type recorded.
        /// </summary>
        public void OnGoMapTool()
        {
            MapToolScene.Option o = new MapToolScene.Option();

            MapToolScene.RunType = MapToolScene.ApllicationRunType.ClientMode;
            MapToolScene.PrevScene = SceneManager.Instance.CurrentScene.GetType();

            SceneManager.Instance.LoadScene<MapToolScene>(o);
        }

        public void OnEmployButtonClick()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitPirateCoinShop(0);
        }

        public void OnShipInfo()
        {
            WorldmapScene.Instance.ShipInfoPanel();
        }

        public void OnMail()
        {
            UIManager.Instance.Show<global::UI.Mail.MailPanel>().Init(global::UI.Mail.MailPanel.OpenType.Normal);
        }

        public void OnAchievement()
        {
            AchievementsPanel _panel = UIManager.Instance.Show<AchievementsPanel>();
            _panel.InitDaily();
        }

        public void OnLeaderBoard()
        {
        }

        public void OnGoogleAchievementUI()
        {
        }

        /// <summary>
        /// While auto play is off, the selection panel is shown instead of switching auto play on
        /// directly. While it is on, OnAutoPlay switches it off.
        /// </summary>
        public void OnClickOnAutoPlay()
        {
            

            if(!GlobalSave.Instance.SuperAutoPlay)
            {
                UIManager.Instance.Show<AutoSelectPanel>();
            }
            else
            {
                OnAutoPlay();
            }

            
        }

        /// <summary>
        /// Toggles SuperAutoPlay and mirrors the new value in the On/Off buttons and in
        /// AutoPlayPanel. A second call restores the previous state.
        /// </summary>
        public void OnAutoPlay()
        {
            GlobalSave.Instance.SuperAutoPlay = !GlobalSave.Instance.SuperAutoPlay;

            if(GlobalSave.Instance.SuperAutoPlay)
            {
                AutoPlayOn.SetActive(false);
                AutoPlayOff.SetActive(true);
                UIManager.Instance.Show<AutoPlayPanel>();
            }
            else
            {
                AutoPlayOn.SetActive(true);
                AutoPlayOff.SetActive(false);
                UIManager.Instance.Hide<AutoPlayPanel>();
            }
        }

        public void OnClickWatedPointShop()
        {
            UIManager.Instance.Show<PirateCoinShopPanel>().InitNormalShop(0, 0);
        }
    }
}

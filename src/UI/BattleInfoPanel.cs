/*
 * Shows a pre-battle comparison of the player's preset against one chosen target and starts that
 * battle when the player confirms. Each Init overload handles one kind of target: a world PvP
 * opponent, a region enemy, an extension, a plunder treasure, a plunder NPC or a searched plunder
 * player. Each overload clears every stored target before storing its own, lays out the title, key
 * cost, player and enemy slots and rewards, rates the difficulty, and usually starts the VS
 * animation coroutine. OnClickStart then checks which target field is set and sends the matching
 * start request or loads the in-game scene. OnClickClose stops the animation, releases its effects
 * and restores the world map UI when that scene is loaded.
 */
using Enums;
using Override;
using Schema;
using System.Collections;
using System.Linq;
using static UIManager;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI
{
    /// <summary>
    /// The attribute registers the panel with UIManager under the given name, and callers open and
    /// hide it through UIManager.Instance by type; IsStackable returning true lets it be shown on
    /// top of other panels.
    /// </summary>
    [UIManager.UIAtt("BattleInfoPanel")]
    public class BattleInfoPanel : global::UI.UI
    {
        /// <summary>
        /// These target fields are cleared by ClearTargets before each Init stores its target, so a
        /// panel reused for a different target acts only on the latest one.
        /// </summary>
        Schema.Data.WorldPvP.Info pvpInfo;
        /// <summary>
        /// At most one of these target fields is non-null after any Init, and OnClickStart and
        /// OnClickRewardList branch on whichever one is set.
        /// </summary>
        Message.Module.Plunder.Search.Info PlunderInfo;
        Metadata.RegionEnemy regionEnemy;
        Metadata.Extension extension;
        Metadata.Plunder PlunderTreasure;
        Metadata.PlunderNpc PlunderNpc;

        /// <summary>
        /// Cached in Awake; both VSDisplayStart and the coin branch of the region Init play the
        /// "VS_Battle" state on it.
        /// </summary>
        Animator animator;

        /// <summary>
        /// The effects created by VSDisplayStart are held here so the next run of the coroutine, or
        /// OnClickClose, can hand them back to EffectManager instead of leaving them attached.
        /// </summary>
        Effect.BaseEffect effect1;
        Effect.BaseEffect effect2;
        Effect.BaseEffect effect3;

        /// <summary>
        /// Init reads this array at indices 0 through 9, so the serialized array must hold at least
        /// ten sprites or the title assignment throws.
        /// </summary>
        [SerializeField] Sprite[] titleIconSprites;
        [SerializeField] Image titleIconImage;
        [SerializeField] Text titleText;
        [SerializeField] SyncUIWidthFromText titleTextSync;
        [SerializeField] Transform effectPos;

        [SerializeField] GameObject specailInfoSet;
        [SerializeField] Transform specailPlayerPos;
        [SerializeField] GameObject battleInfoSet;
        [SerializeField] Transform battlePlayerPos;
        /// <summary>
        /// A single player slot is moved between battlePlayerPos and specailPlayerPos by SetParent,
        /// depending on which layout the target uses.
        /// </summary>
        [SerializeField] BattleInfoPanelSlot playerBattleInfoPanelSlot;
        [SerializeField] BattleInfoPanelSlot enemyBattleInfoPanelSlot;

        [SerializeField] GameObject presetObj;
        /// <summary>
        /// RewardInit fills indices 0 to 2 and RewardInitOne uses only index 1, so at least three
        /// slots must be assigned.
        /// </summary>
        [SerializeField] RewaedListSlot[] rewaedListSlots;
        [SerializeField] GameObject rewardObj;
        [SerializeField] GameObject rewardSlot4;
        [SerializeField] UIImageText cointBsetScore;

        Metadata.RewardList rewardListMetadata;

        Metadata.Card rewardOne;
        /// <summary>
        /// Holds three entries after RewardInit and one after RewardInitOne; each entry is a card
        /// or an item built by PreLoad.
        /// </summary>
        object[] RewardDatas;

        [SerializeField] TableText difficultText;
        [SerializeField] Text diffcultColor;

        [SerializeField] GameObject FameInfo;

        [SerializeField] Image allyFameIcon;

        [SerializeField] TableText allyFameText;

        [SerializeField] UIImageText allyFameNum;


        [SerializeField] Image EnemyFameIcon;

        [SerializeField] TableText EnemyFameText;

        [SerializeField] UIImageText EnemyFameNum;
        /*----------------Key--------------------------------*/

        [SerializeField] UIImageText KeyCost;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            // Escape goes through the same close path as the close button, so coroutines and
            // effects are stopped either way.
            OnClickClose();
        }

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void OnLoad()
        {

        }

        void ClearTargets()
        {
            // Resetting every target here keeps OnClickStart from starting a battle against a
            // target left over from an earlier use of the same panel.
            pvpInfo = null;
            PlunderInfo = null;
            regionEnemy = null;
            extension = null;
            PlunderTreasure = null;
            PlunderNpc = null;
        }

        /// <summary>
        /// Builds display data for the three rewards of a reward list and passes each one to its
        /// slot; region enemies use this path.
        /// </summary>
        public void RewardInit(Metadata.RewardList rewardListMetadata)
        {
            this.rewardListMetadata = rewardListMetadata;
            RewardDatas = new object[3];
            // The ref argument lets PreLoad write straight into the array element, so RewardDatas
            // holds the built data that is passed to the slots.
            PreLoad(ref RewardDatas[0], rewardListMetadata.Reward1, rewardListMetadata.Reward1Lv);
            PreLoad(ref RewardDatas[1], rewardListMetadata.Reward2, rewardListMetadata.Reward2Lv);
            PreLoad(ref RewardDatas[2], rewardListMetadata.Reward3, rewardListMetadata.Reward3Lv);
            rewaedListSlots[0].Init(RewardDatas[0]);
            rewaedListSlots[1].Init(RewardDatas[1]);
            rewaedListSlots[2].Init(RewardDatas[2]);
        }

        /// <summary>
        /// Pirate cards become card data at level 1 whatever level is passed; every other card type
        /// becomes item data at the given level, so the level argument only matters for items.
        /// </summary>
        void PreLoad(ref object data, Metadata.Card metadata, int level)
        {
            if (metadata.CharType == CardMeta.CardType.Pirate)
            {
                data = Data.Card.GenerateDataWithSchemaData(metadata.Id, 1);
            }
            else
            {
                data = Data.Item.GenerateDataWithSchemaData(metadata.Id, level);
            }
        }

        public void RewardInitOne(Metadata.Card reward)
        {
            // Shows a single reward: the fourth slot is hidden and the middle slot gets the
            // reward, with its x moved to 0 so it sits alone at the center.
            rewardSlot4.SetActive(false);
            rewardOne = reward;
            RewardDatas = new object[1];
            PreLoad(ref RewardDatas[0], rewardOne, 1);

            rewaedListSlots[1].Init(RewardDatas[0]);
            var position = rewaedListSlots[1].transform.localPosition;
            position.x = 0;
            rewaedListSlots[1].transform.localPosition = position;
        }

        public void SettingDifficult()
        {
            // Power is attack plus defense read from the two slots, so the slots must be
            // initialised before this runs, as every Init does.
            var playerPower = playerBattleInfoPanelSlot.GetAtk() + playerBattleInfoPanelSlot.GetDef();
            var enemyPower = enemyBattleInfoPanelSlot.GetAtk() + enemyBattleInfoPanelSlot.GetDef();

            // The tiers are checked from the highest ratio down and the first match wins. With
            // enemy power 100, a player power of 150 gives the top tier; 119 fails 150 and 120 but
            // passes 80, giving the third tier; 50 fails all four and falls to the last branch. An
            // enemy power of 0 puts any non-negative player power in the top tier.
            if(playerPower >= enemyPower*1.5f)
            {
                difficultText.Init(TextCategory.System, 578);
                var heighestColor = new Color(50/255.0f,255/255.0f,0/255.0f);
                // Each tier tints the enemy attack and defense and the difficulty label with the
                // same color, so all three always match.
                enemyBattleInfoPanelSlot.SetColorAtk(heighestColor);
                enemyBattleInfoPanelSlot.SetColorDef(heighestColor);
                diffcultColor.color = heighestColor;
            }
            else if(playerPower >= enemyPower*1.2f)
            {
                difficultText.Init(TextCategory.System, 579);
                var highColor = new Color(168/255.0f,255/255.0f,0/255.0f);
                enemyBattleInfoPanelSlot.SetColorAtk(highColor);
                enemyBattleInfoPanelSlot.SetColorDef(highColor);
                diffcultColor.color = highColor;
            }
            else if(playerPower >= enemyPower*0.8f)
            {
                difficultText.Init(TextCategory.System, 580);
                var middleColor = new Color(255/255.0f,243/255.0f,0/255.0f);
                enemyBattleInfoPanelSlot.SetColorAtk(middleColor);
                enemyBattleInfoPanelSlot.SetColorDef(middleColor);
                diffcultColor.color = middleColor;
            }
            else if(playerPower >= enemyPower*0.6f)
            {
                difficultText.Init(TextCategory.System, 581);
                var lowColor = new Color(255/255.0f,140/255.0f,0/255.0f);
                enemyBattleInfoPanelSlot.SetColorAtk(lowColor);
                enemyBattleInfoPanelSlot.SetColorDef(lowColor);
                diffcultColor.color = lowColor;
            }
            else
            {
                difficultText.Init(TextCategory.System, 582);
                var lowestColor = new Color(255/255.0f,24/255.0f,0/255.0f);
                enemyBattleInfoPanelSlot.SetColorAtk(lowestColor);
                enemyBattleInfoPanelSlot.SetColorDef(lowestColor);
                diffcultColor.color = lowestColor;
            }
        }

        /// <summary>
        /// PvP layout: fame info is shown for both sides and the difficulty text object is hidden,
        /// although SettingDifficult still fills it and tints the enemy slot.
        /// </summary>
        public void Init(Schema.Data.Preset playerData, Schema.Data.WorldPvP.Info pvpInfo)
        {
            FameInfo.SetActive(true);
            difficultText.gameObject.SetActive(false);
            // CurWantedRank may return null; the icon, name and number for that side are then left
            // as they were.
            var allyFameMeta = Metadata.WantedRank.CurWantedRank(UserDataManager.Instance.WantedPoint);
            if (allyFameMeta != null)
            {
                allyFameIcon.sprite = allyFameMeta.IconAsset;
                allyFameText.Init(allyFameMeta.Name);
                allyFameNum.SetNum(UserDataManager.Instance.WantedPoint);
            }

            // The opponent's Wanted value is cast to int both for the rank lookup and for the
            // number shown.
            var enemyFameMeta = Metadata.WantedRank.CurWantedRank((int)pvpInfo.Wanted);
            if (enemyFameMeta != null)
            {
                EnemyFameIcon.sprite = enemyFameMeta.IconAsset;
                EnemyFameText.Init(enemyFameMeta.Name);
                EnemyFameNum.SetNum((int)pvpInfo.Wanted);
            }

            // This value is read back by OnClickStart as the cost that is checked against the
            // player's rudder.
            KeyCost.SetNum(Config.Key.PVP);

            specailInfoSet.SetActive(false);
            battleInfoSet.SetActive(true);

            ClearTargets();
            this.pvpInfo = pvpInfo;
            // SetParent with worldPositionStays false keeps the slot's local layout when it moves
            // under the battle position.
            playerBattleInfoPanelSlot.transform.SetParent(battlePlayerPos, false);
            playerBattleInfoPanelSlot.InitPlayerData();
            enemyBattleInfoPanelSlot.Init(pvpInfo.Preset, pvpInfo.Name, pvpInfo.Level);

            StartCoroutine(VSDisplayStart());

            titleIconImage.sprite = titleIconSprites[0];
            titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 274)).GetText();
            titleTextSync.Refresh();

            // PvP hides the reward block; OnClickRewardList offers this target's rewards instead,
            // through a looked-up reward list.
            rewardObj.SetActive(false);

            SettingDifficult();
        }

        /// <summary>
        /// Region enemy layout. A null enemy hides the panel at once and leaves the stored targets
        /// untouched.
        /// </summary>
        public void Init(Schema.Data.Preset playerData, Metadata.RegionEnemy regionEnemy)
        {
            if (regionEnemy == null)
            {
                UIManager.Instance.Hide<BattleInfoPanel>();
                return;
            }
            // Special enemies use their own key cost and all others the NPC cost; a coin figure
            // later replaces this with the coin cost.
            if (regionEnemy.Type == Enums.Region.EnemyType.Special)
                KeyCost.SetNum(Config.Key.Special);
            else
                KeyCost.SetNum(Config.Key.NPC);
            Util.Debug.Log("Open " + regionEnemy.Id + " region battle info");
            ClearTargets();
            this.regionEnemy = regionEnemy;
            // Type is tested before Figure, so a Boss or Normal enemy takes the boss or normal
            // title whatever its figure is; the figure branches apply only to other types.
            if (regionEnemy.Type == Enums.Region.EnemyType.Boss)
            {
                titleIconImage.sprite = titleIconSprites[1];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 277)).GetText();
            }
            else if (regionEnemy.Type == Enums.Region.EnemyType.Normal)
            {
                titleIconImage.sprite = titleIconSprites[2];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 273)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.Merchant)
            {
                titleIconImage.sprite = titleIconSprites[4];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 275)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.Golden)
            {
                titleIconImage.sprite = titleIconSprites[6];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 278)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.MagicBeer)
            {
                titleIconImage.sprite = titleIconSprites[3];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 276)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.Island)
            {
                titleIconImage.sprite = titleIconSprites[2];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 273)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.Coin)
            {
                titleIconImage.sprite = titleIconSprites[5];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 281)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.Weapon)
            {
                titleIconImage.sprite = titleIconSprites[8];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 275)).GetText();
            }
            else if (regionEnemy.Figure == Enums.Region.FigureType.Armor)
            {
                titleIconImage.sprite = titleIconSprites[9];
                titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 275)).GetText();
            }
            titleTextSync.Refresh();
            // Coin enemies use the special layout: the player slot moves to specailPlayerPos, the
            // enemy slot is not initialised, and the animator plays directly without the VS effect
            // coroutine.
            if (regionEnemy.Figure == Enums.Region.FigureType.Coin)
            {
                specailInfoSet.SetActive(true);
                battleInfoSet.SetActive(false);
                playerBattleInfoPanelSlot.transform.SetParent(specailPlayerPos, false);
                playerBattleInfoPanelSlot.InitPlayerData();
                animator.Play("VS_Battle");
                // The stored coin-mode record for this enemy's region is shown as the best score.
                int Key = Override.Achievements.CoinMode.Instance.GetRecord(regionEnemy.Region);
                cointBsetScore.SetNum(Key);
                KeyCost.SetNum(Config.Key.Coin);
            }
            else
            {
                specailInfoSet.SetActive(false);
            battleInfoSet.SetActive(true);
            playerBattleInfoPanelSlot.transform.SetParent(battlePlayerPos, false);
            playerBattleInfoPanelSlot.InitPlayerData();
            enemyBattleInfoPanelSlot.Init(regionEnemy);

                StartCoroutine(VSDisplayStart());
            }            
            // Runs for both layouts, so coin enemies also show their three rewards.
            RewardInit(regionEnemy.RewardList);
            SettingDifficult();
        }

        /// <summary>
        /// Extension layout: a null extension hides the panel; otherwise it shows the extension
        /// title, the NPC key cost and a single reward card.
        /// </summary>
        public void Init(Schema.Data.Preset playerData, Metadata.Extension extension)
        {
            if (extension == null)
            {
                UIManager.Instance.Hide<BattleInfoPanel>();
                return;
            }
            Util.Debug.Log("Open " + extension.Id + " extension battle info");
            ClearTargets();
            this.extension = extension;

            titleIconImage.sprite = titleIconSprites[7];
            titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 322)).GetText();
            titleTextSync.Refresh();
            KeyCost.SetNum(Config.Key.NPC);
            specailInfoSet.SetActive(false);
            battleInfoSet.SetActive(true);

            playerBattleInfoPanelSlot.transform.SetParent(battlePlayerPos, false);
            playerBattleInfoPanelSlot.InitPlayerData();
            enemyBattleInfoPanelSlot.Init(extension);

            StartCoroutine(VSDisplayStart());

            RewardInitOne(extension.Reward);
            SettingDifficult();
        }

        /// <summary>
        /// Treasure plunder layout: the reward block is hidden even when the meta is null, and the
        /// preset object is hidden for this target.
        /// </summary>
        public void Init(Schema.Data.Preset playerData, Metadata.Plunder plunderMeta)
        {
            rewardObj.SetActive(false);
            if (plunderMeta == null)
            {
                UIManager.Instance.Hide<BattleInfoPanel>();
                return;
            }
            presetObj.SetActive(false);

            Util.Debug.Log("Open " + plunderMeta.Id + " plunderMeta battle info");
            ClearTargets();
            // A plunder spends the plunder rudder, not keys.
            KeyCost.SetNum(0);
            // Stored directly in the field rather than through a parameter named like the field,
            // which is why no this qualifier is needed here.
            PlunderTreasure = plunderMeta;

            titleIconImage.sprite = titleIconSprites[7];
            titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 322)).GetText();
            titleTextSync.Refresh();
            specailInfoSet.SetActive(false);
            battleInfoSet.SetActive(true);

            playerBattleInfoPanelSlot.transform.SetParent(battlePlayerPos, false);
            playerBattleInfoPanelSlot.InitPlayerData();
            enemyBattleInfoPanelSlot.Init(PlunderTreasure);
            SettingDifficult();

            StartCoroutine(VSDisplayStart());
        }

        /// <summary>
        /// Same layout as the treasure plunder overload, but it stores the NPC target that
        /// OnClickStart sends by its id.
        /// </summary>
        public void Init(Schema.Data.Preset playerData, Metadata.PlunderNpc plunderNpcMeta)
        {
            rewardObj.SetActive(false);
            if (plunderNpcMeta == null)
            {
                UIManager.Instance.Hide<BattleInfoPanel>();
                return;
            }
            presetObj.SetActive(false);

            Util.Debug.Log("Open " + plunderNpcMeta.Id + " plunderMeta battle info");
            ClearTargets();
            // A plunder spends the plunder rudder, not keys.
            KeyCost.SetNum(0);
            PlunderNpc = plunderNpcMeta;

            titleIconImage.sprite = titleIconSprites[7];
            titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 322)).GetText();
            titleTextSync.Refresh();
            specailInfoSet.SetActive(false);
            battleInfoSet.SetActive(true);

            playerBattleInfoPanelSlot.transform.SetParent(battlePlayerPos, false);
            playerBattleInfoPanelSlot.InitPlayerData();
            enemyBattleInfoPanelSlot.Init(plunderNpcMeta);
            SettingDifficult();

            StartCoroutine(VSDisplayStart());
        }

        /// <summary>
        /// Searched-player plunder: it reuses the PvP title and icon and fills the enemy slot from
        /// the searched player's preset, name and level.
        /// </summary>
        public void Init(Schema.Data.Preset playerData, Message.Module.Plunder.Search.Info plunderInfo)
        {
            rewardObj.SetActive(false);

            specailInfoSet.SetActive(false);
            battleInfoSet.SetActive(true);

            ClearTargets();
            // A plunder spends the plunder rudder, not keys.
            KeyCost.SetNum(0);
            PlunderInfo = plunderInfo;
            playerBattleInfoPanelSlot.transform.SetParent(battlePlayerPos, false);
            playerBattleInfoPanelSlot.InitPlayerData();
            enemyBattleInfoPanelSlot.Init(plunderInfo.Preset, plunderInfo.Name, plunderInfo.UserLevel);

            titleIconImage.sprite = titleIconSprites[0];
            titleText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 274)).GetText();
            titleTextSync.Refresh();

            SettingDifficult();

            StartCoroutine(VSDisplayStart());
        }

        void OnVSEffectLoad()
        {
            
        }


        /// <summary>
        /// Runs over about one second: the VS state starts, the burst effect appears after 0.3
        /// seconds, and the two flash effects appear 0.7 seconds after that.
        /// </summary>
        IEnumerator VSDisplayStart()
        {

            animator.Play("VS_Battle");
            yield return new WaitForSeconds(0.3f);

            // Any effect from an earlier run is handed back before its replacement is created, so
            // reopening the panel does not stack copies.
            if (effect3 != null)
            {
                Effect.EffectManager.Instance.UnuseEffect(effect3);
            }
            effect3 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_PVP_Boom", gameObject, effectPos.gameObject , null, null);
            yield return new WaitForSeconds(0.7f);

            if (effect1 != null)
            {
                Effect.EffectManager.Instance.UnuseEffect(effect1);
            }
            if (effect2 != null)
            {
                Effect.EffectManager.Instance.UnuseEffect(effect2);
            }
            effect1 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_PVP_Flash", gameObject, effectPos.gameObject, null, null);
            effect2 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_PVP_Flash_sub", gameObject, effectPos.gameObject, null, null);

            
        }

        public void OnClickStart()
        {
            // The selected preset slot is sent before the cost check, so it is written even when
            // the start is refused.
            Galrolio.Network.Write(new Message.Module.Port.SelectPreset { SelectSlot = UserDataManager.Instance.SelectedPresetSlot });
            int keyCost = KeyCost.GetNum();

            // A plunder target stores a cost of 0 in KeyCost, so this check passes for any
            // non-negative rudder value.
            if(UserDataManager.Instance.Rudder<keyCost)
            {
                // When super auto play is on and the world map panel exists, that panel's
                // OnAutoPlay is called and the auto-play panel hidden before the popup is shown.
                if(GlobalSave.Instance.SuperAutoPlay && UIManager.Instance.TryGetPanel<WorldMapPanel>(out var worldMapPanel))
                {
                    worldMapPanel.OnAutoPlay();
                    UIManager.Instance.Hide<AutoPlayPanel>();
                }
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0 ,TextCategory.System,319);
                
                
                return;
            }
            if (pvpInfo != null)
            {
                float AtkSum = 0.0f;
                float DefSum = 0.0f;

                // Sums the opponent preset's attack and defense; when both are zero the start is
                // dropped without a message or popup.
                ShipMap.GetAtkDefSumNTopCharacterShip(pvpInfo.Preset,ref AtkSum,ref DefSum);

                if(AtkSum==0 && DefSum==0)
                    return;
                
                // The region sent with the request comes from GlobalSave, not from the opponent
                // info.
                Galrolio.Network.Write(new Message.Module.Play.WorldPvPStart { Idx = pvpInfo.Idx, Region = GlobalSave.Instance.pvpRegion });
            }

            if (regionEnemy != null)
            {
                RegionStart();
            }

            if (extension != null)
            {
                // The request carries the next extension count; with ExtensionCount at 2 it sends
                // 3.
                Galrolio.Network.Write(new Message.Module.Play.RegionExtensionStart
                {
                    Count = UserDataManager.Instance.ExtensionCount + 1
                });
            }
            if (PlunderTreasure != null)
            {
                // A treasure plunder sends no network message here: it builds fresh scene options,
                // names the initer type and loads the in-game scene directly.
                Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
                Scene.InGameScene.SceneOption.PlunderTreasure = new Scene.InGameScene.Option.PlunderTreasureOption();
                Scene.InGameScene.SceneOption.PlunderTreasure.CurrentPlunderMeta = PlunderTreasure;
                Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.PlunderTreasure;
                Scene.InGameScene.SceneOption.IniterType = typeof(Scene.InGameScene.PlunderTreasureIniter);
                SceneManager.Instance.LoadScene<Scene.InGameScene>();
                // Resets the fire character count in GlobalSave after the scene load is requested.
                GlobalSave.Instance.ResetFireCharacterCnt();
            }

            if (PlunderNpc != null)
            {
                // An NPC plunder is sent with Idx 0 and the NPC's id, while a searched player is
                // sent by its Idx alone.
                Galrolio.Network.Write(new Message.Module.Plunder.PlunderStart { Idx = 0, NPC = PlunderNpc.Id });
            }

            if (PlunderInfo != null)
            {
                Galrolio.Network.Write(new Message.Module.Plunder.PlunderStart { Idx = PlunderInfo.Idx });
            }
        }

        /// <summary>
        /// Public so it can be called apart from OnClickStart; it reads regionEnemy, so that field
        /// must be set first.
        /// </summary>
        public void RegionStart()
        {
            // Storage counts as full when its size is at most the number of items held; with a
            // size of 100 and 100 items the start is blocked.
            if(UserDataManager.Instance.ItemStoageSize<=UserDataManager.Instance.ItemDatas.Count)
            {
                var popup =UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0 ,TextCategory.System, 330);
                // A full-storage refusal also turns super auto play off and hides its panel, so
                // auto play stops here.
                if(GlobalSave.Instance.SuperAutoPlay)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIManager.Instance.Hide<AutoPlayPanel>();                    
                }
                return;
            }
            // The pirate storage check mirrors the item check and shows the same message.
            if(UserDataManager.Instance.PirateStoageSize<=UserDataManager.Instance.CharacterDatas.Count)
            {
                var popup =UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0 ,TextCategory.System, 330);
                if(GlobalSave.Instance.SuperAutoPlay)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIManager.Instance.Hide<AutoPlayPanel>();                    
                }
                return;
            }

            // Coin enemies start coin mode; every other figure starts a normal region battle with
            // the same enemy id.
            if(regionEnemy.Figure == Enums.Region.FigureType.Coin)
            {
                 Galrolio.Network.Write(new Message.Module.Play.CoinModeStart { Id = regionEnemy.Id });
            }
            else
            {
                Galrolio.Network.Write(new Message.Module.Play.RegionStart { Id = regionEnemy.Id });
            }

            
            
        }

        /// <summary>
        /// Opens the reward list for the current target; plunder targets set none of these fields,
        /// so the button does nothing for them.
        /// </summary>
        public void OnClickRewardList()
        {
            Metadata.RewardList rewardListMetadata = null;
            if (pvpInfo != null)
            {
                // PvP reward lists are looked up by 10000 plus the opponent's level, so a level 25
                // opponent reads list 10025.
                rewardListMetadata = TableDataManager.GetMetadata<Metadata.RewardList>(10000 + pvpInfo.Level);
                UIManager.Instance.Show<RewardListPanel>().Init(rewardListMetadata);
            }
            if (regionEnemy != null)
            {
                rewardListMetadata = regionEnemy.RewardList;
                UIManager.Instance.Show<RewardListPanel>().Init(rewardListMetadata);
            }
            if (extension != null)
            {
                // The reward resource is loaded before ExtensionLoaded builds card data from it.
                ResourceManagerNew.Instance.Load(extension.Reward);
                ExtensionLoaded();
            }
        }

        void ExtensionLoaded()
        {
            // The reward is shown as a pirate card at level 1, matching how PreLoad builds pirate
            // rewards.
            Data.Card data = Data.Card.GenerateDataWithSchemaData(extension.Reward.Id, 1);

            UIManager.Instance.Show<SimpleCardInfoPanel>().InitClientPirate(data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
        }

        public void OnClickClose()
        {
            UIManager.Instance.Hide<BattleInfoPanel>();

            // The world map UI is rebuilt only while the world map scene instance exists;
            // elsewhere closing just hides this panel.
            if (global::Scene.WorldmapScene.Instance != null) {
                var resPanel = UIManager.Instance.Show<ResourcePanel>();
                // The four resource types are added in this order before Init sets the panel to
                // its closed state.
                resPanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
                resPanel.AddResourcePanel(ResourcePanel.ResourceType.WantedPoint);
                resPanel.AddResourcePanel(ResourcePanel.ResourceType.Gold);
                resPanel.AddResourcePanel(ResourcePanel.ResourceType.Rudder);
                resPanel.Init(ResourcePanel.StateType.Closed);
                UIManager.Instance.Show<WorldMapPanel>();
                global::Scene.WorldmapScene.Instance.RefreshWorldmapPanel();
            }

            // Stopping the coroutine first keeps a pending VSDisplayStart from creating effects
            // after the panel has closed.
            StopAllCoroutines();
            if (effect1 != null)
            {
                Effect.EffectManager.Instance.UnuseEffect(effect1);
            }
            if (effect2 != null)
            {
                Effect.EffectManager.Instance.UnuseEffect(effect2);
            }
            if (effect3 != null)
            {
                Effect.EffectManager.Instance.UnuseEffect(effect3);
            }
        }
    }
}

/*
 * Runs the in-game battle scene as a Unity component with one live instance, reachable through
 * Instance. The static SceneOption picks a game mode and an initer type, which is a per-mode
 * strategy object. ChangeInGameType invokes InGameSceneResourceLoad by reflection, and that calls
 * the initer's static ResourceLoad. When loading finishes, OnLoaded calls OnSceneStart, which
 * creates the initer and calls its OnStart. From then on a GameState machine runs: ChangeGameState
 * calls the exit and enter handlers, Update calls the per-state update, and FixedUpdate refills
 * gunpowder and decays fever. ClearCheck, ColosseumStateUpdate and ArenaStateUpdate end a match
 * after a two-second delay, using the missionEnd latch. They then hand off to the initer's OnClear
 * or OnFail, which usually send a result message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Metadata;
using static Enums.Pirate;
using UnityEngine.UI;
using static Enums.CardMeta;
using Effect;
using Util;
using Schema.Data;
using UI;
using UI.Clear;
using static Enums.Ingame;
using Enums;
using Message.Module.Play;
using Facebook.Unity;
using Data;
using System.Linq;
using Enums.Region;
using SerialData;
using Spine.Unity;

namespace Scene
{
    /// <summary>
    /// Keeps the fields of every mode (dance, ground, fishing, arena, colosseum) side by side in
    /// one object. Only each mode's own enter method or initer resets them; OnSceneStart does not.
    /// Values such as Wave, allyUseCnt or fishingTimer therefore carry over when the mode changes
    /// within the same scene instance.
    /// </summary>
    public class InGameScene : Base
    {
        /// <summary>
        /// Assigned in the constructor. The static initer helpers (ChangeTypeLogbook, LogBookStart,
        /// ChangeMode and the logbook coroutines) and PVPSchemaIniter.OnClear reach the live scene
        /// through this field, because they have no instance of their own.
        /// </summary>
        public static InGameScene Instance;

        [SerializeField]
        bool ClearCheatEditor = false;

        /// <summary>
        /// In arena, colosseum and ground modes this ship holds the battlefield map. Its map
        /// objects supply the numbered spawn points, and its base ship's cannon position is where
        /// allies gather.
        /// </summary>
        [SerializeField]
        public ShipMap enemyShip;
        /// <summary>
        /// The player's ship, built from deploy data in InitDefault. The arena, colosseum and
        /// ground modes deactivate it, so code that reads myShip in those modes sees an inactive
        /// object.
        /// </summary>
        [SerializeField]
        public ShipMap myShip;

        /// <summary>
        /// Starts as Battle, set in the constructor. Update, PreSceneExit and
        /// OnCharacterSelectCheckEvent branch on it. Change it through ChangeGameState so that exit
        /// and enter handlers run; RegionReplayPVPIniter is the one place that assigns it directly,
        /// after doing the battle-enter steps by hand.
        /// </summary>
        [SerializeField]
        GameState state;

        /// <summary>
        /// Placement anchors used only by CreateUserCharacters, which reads them in list order as
        /// characters are created.
        /// </summary>
        [SerializeField]
        public List<GameObject> tempCharPos = new List<GameObject>();

        /// <summary>
        /// Becomes true at the end of OnSceneStart, after the initer has started and effects are
        /// being prepared.
        /// </summary>
        public bool LoadComplete = false;

        /// <summary>
        /// Set by ClearBlock. While true, IsMissionClear returns false, so a battle can only end
        /// through failure or ForcedClear. Nothing in this class sets it back to false.
        /// </summary>
        bool isClearBlock = false;

        public bool StopCombat = false;

        public bool tutorialGunpowder = false;

        public int tutorialShowDeck = 0;
        public int tutorialHideDeck = 0;

        /// <summary>
        /// Camera bounds handed to CameraManager by InitDefault and reused by the logbook and
        /// replay initers. The constructor reassigns the same values, so the inspector value is
        /// replaced when the object is built.
        /// </summary>
        [SerializeField]
        Rect CamLimit = new Rect(-30.0f, -4.0f, -15.0f, 40.0f);

        /// <summary>
        /// Arena and InSummon have no enter or exit handlers in ChangeGameState or PreSceneExit.
        /// Arena is driven by ArenaStateUpdate and by ArenaIniter's state callbacks; InSummon has
        /// no per-frame handler in Update.
        /// </summary>
        public enum GameState
        {
            Free,
            Battle,
            Block,
            Dance,
            PoleFishing,
            Colosseum,
            Ground,
            Arena,
            InSummon,
        }
        /// <summary>
        /// Set at the end of PreSceneExit and cleared at the end of OnSceneStart. While it is set,
        /// Update and FixedUpdate return at once, so no state logic touches the terminated ships,
        /// characters and map objects between the two calls.
        /// </summary>
        private bool isExitScene = false;

        /// <summary>
        /// Copied from SceneOption.Mode in OnSceneStart. The end checks, the fail UI, the PvP
        /// gunpowder refill and spell activation all branch on this copy rather than on SceneOption
        /// directly.
        /// </summary>
        public Enums.Ingame.GameMode CurMode;
        /// <summary>
        /// Created by OnSceneStart through Activator. ChangeGameState, ClearCheck and PreSceneExit
        /// all call into it without a null check, so it must be set before any of them runs.
        /// </summary>
        public InGameSceneIniter CurIniter;
        /// <summary>
        /// Running accumulator for UpdateFever, advanced by 0.04 per FixedUpdate. The fever and
        /// non-fever branches share it, so leftover time carries over when the fever flag changes.
        /// </summary>
        float feverMinusTime = 0.0f;
        /// <summary>
        /// -1 means no spell is selected, and DoSpell returns early in that case. OnSpellClick
        /// stores an index into UserDataManager.curSpellList.
        /// </summary>
        int curSpellIndex;

        [SerializeField]
        public GameObject TilePrefab;

        bool failUi = false;
        /// <summary>
        /// Set by MissionClear and cleared when the Battle or Colosseum state is entered.
        /// ClearCheck treats it like a met clear condition, but only after IsMissionFail has
        /// reported NotFail, so a pending failure takes precedence.
        /// </summary>
        bool ForcedClear = false;
        /// <summary>
        /// Star rating from 0 to 3, rewritten every battle frame by StarUpdate.
        /// RegionEnemyIniter.OnClear sends this value plus one.
        /// </summary>
        public ObscuredInt curStarCnt = 0;
        /// <summary>
        /// Refill accumulator for FixedUpdate in region PvP modes; it is reset to zero each time
        /// one unit of gunpowder is added.
        /// </summary>
        float pvpGunpowtime = 0.0f;
        /// <summary>
        /// Kill percentage copied from the deck panel every battle frame by PvpKillPercent.
        /// CalcColonyStarPoint and the world PvP win flag in PVPSchemaIniter.OnClear are computed
        /// from it.
        /// </summary>
        public int pvpPercent = 0;

        /// <summary>
        /// Inspector hook used together with tempAutoFire. When tempAutoFire is set, the next
        /// AutoPlayUpdate fires the cannon once at this position and then clears the flag.
        /// </summary>
        [SerializeField]
        Vector2 targetPos;
        [SerializeField]
        bool tempAutoFire = false;
        /// <summary>
        /// Auto-play switch, toggled by OnAutoPlay and SetAutoPlay. AutoPlayUpdate forces it on
        /// whenever GlobalSave.SuperAutoPlay is set.
        /// </summary>
        [SerializeField]
        bool onAutoPlay = false;

        /// <summary>
        /// Last spawn map-object numbers used. Arena enemies cycle through 1 to 4 (3, 4, 1, 2 when
        /// starting from 2), colosseum enemies alternate between 2 and 4, and allies alternate
        /// between 1 and 3. If no map object has the number, the spawn stays at the origin.
        /// </summary>
        int startAllyPos = 1;
        int startEnemyPos = 2;

        [SerializeField]
        public AudioSource sound_Good;
        [SerializeField]
        public AudioSource sound_Bad;
        /// <summary>
        /// Template sources: DanceQueCheck instantiates and activates copies of the your-turn and
        /// turn-result sounds instead of playing these components directly.
        /// </summary>
        [SerializeField]
        public AudioSource sound_YourTun;
        [SerializeField]
        public AudioSource sound_TurnGood;
        [SerializeField]
        public AudioSource sound_TurnBad;

        /// <summary>
        /// Reset in OnSceneStart. DoSpell sets it on the first spell cast in a live region PvP
        /// battle, so the WorldPvPActive message is sent at most once per scene start.
        /// </summary>
        internal bool IsActivateBattle;

        /// <summary>
        /// Each attribute names the bundle and asset for its field. EffReadyOnStart passes the
        /// shared instance to ResourceManagerNew.LoadAsync and reads the fields inside the
        /// completion callback, where every listed effect except a few is prepared.
        /// </summary>
        public class AssetBundle
        {
            [ResourceManagerNew.AssetBundle("effect.unity3d", "Sound_Object_Spike", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject Sound_Spike;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "Sound_Object_Jump", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject Sound_Jump;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Boomb1", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Boomb1;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Boomb2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Boomb2;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_BoombAdBig", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_BoombAdBig;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_BoombAd", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_BoombAd;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Hit01", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Hit01;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Hit03", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Hit03;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Guard01", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Guard01;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Damage", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Damage;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_CriDamage", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_DamageCri;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_CannonFire", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_CannonFire;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Water_Fall", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Water_Fall;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_YardBuild", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_YardBuild;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Gunpowder", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Gunpowder;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Gunpowder1", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Gunpowder1;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Gunpowder_Tuto", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Gunpowder_Tuto;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Gunpowder_Circle", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Gunpowder_Circle;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Gunpowder_Circle1", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Gunpowder_Circle1;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Distance_Shot_1", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Distance_Shot_1;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Distance_Shot_2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Distance_Shot_2;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Distance_Shot_3", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Distance_Shot_3;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Distance_Trail_1", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Distance_Trail_1;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Distance_Trail_2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Distance_Trail_2;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Shoot_Trail", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Shoot_Trail;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Cannon_charge", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Cannon_charge;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Cannon_Ready", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Cannon_Ready;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_FeverOn", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_FeverOn;
            [ResourceManagerNew.AssetBundle("spine.unity3d", "W_FishingRod", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public SkeletonDataAsset FishingRodSkeletonData;
            [ResourceManagerNew.AssetBundle("spine.unity3d", "W_Sword2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public SkeletonDataAsset SwordSkeletonData;
            [ResourceManagerNew.AssetBundle("spine.unity3d", "W_Hammer2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public SkeletonDataAsset HammerSkeletonData;
            [ResourceManagerNew.AssetBundle("spine.unity3d", "W_Lance2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public SkeletonDataAsset LanceSkeletonData;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Font_Good", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Font_Good;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Font_Excellent", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Font_Excellent;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Font_Perfect", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Font_Perfect;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Consecutively_Kill", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Consecutively_Kill;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Cheer_Silhouette", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Cheer_Silhouette;
            [ResourceManagerNew.AssetBundle("effect.unity3d", "FX_Tutorial_CannonPoint", false, ResourceManagerNew.AssetBundleGroup.InGame)]
            public GameObject FX_Tutorial_CannonPoint;
        }
        /// <summary>
        /// Static, so one set of effect references is shared by all scene instances and by code
        /// that reads them through the class, such as the fishing and dance feedback effects.
        /// </summary>
        public static AssetBundle EffectAssetBundles = new AssetBundle();
        /// <summary>
        /// Fixed step against the default 0.02 s, so per-step moves keep their speed per second.
        /// </summary>
        public static float SpeedMultiplier { get { return Util.Math.GetUseFixedTime_Per(); } }
        /// <summary>
        /// Static so it outlives the scene object. Callers fill it, or pass an Option to
        /// ChangeInGameType, before loading. The initers and the static resource loaders read it
        /// instead of receiving it as a parameter, and each initer reads only its own sub-option.
        /// </summary>
        public static Option SceneOption = new Option();

        /// <summary>
        /// One container for all modes. Mode and IniterType choose the behaviour, and each mode
        /// fills only its own nested option. ResourceLoaded tells the initer's OnStart whether
        /// resources were loaded; ChangeInGameType(Type) sets it false, and most initers then stop
        /// after their UI setup.
        /// </summary>
        public class Option : Base.Option
        {
            public Type IniterType;

            /// <summary>
            /// Read only by RegionEnemyIniter.OnClear. When set, a non-coin region win sends
            /// GoldenRegionClear instead of RegionClear.
            /// </summary>
            public bool IsGoldenRegion;

            public Enums.Ingame.GameMode Mode = Enums.Ingame.GameMode.Unknown;
            public bool ResourceLoaded = true;

            /// <summary>
            /// State carried across consecutive stages. OnClear hands the same object to the next
            /// scene load, so StageCounter and LiveCharacterUIDs persist from stage to stage.
            /// CurEnemy is looked up again from StageIDs[StageCounter] each time.
            /// </summary>
            public class HgihkurdEnemyOption
            {
                public Metadata.HgihkurdLevel CurLevel;
                public Metadata.HgihkurdStage CurEnemy;
                public Metadata.StatusEffect AddEnemyBuff;
                /// <summary>
                /// Character UIDs still alive. ResourceLoad fills it from the boarding characters
                /// on the first stage; OnStart destroys ship characters whose UID is missing from
                /// it; OnClear rebuilds it from the survivors.
                /// </summary>
                public ArrayList LiveCharacterUIDs = new ArrayList();
                public List<int> StageIDs;
                public int StageCounter;
            }
            public HgihkurdEnemyOption HgihkurdEnemy;
            public class PlunderTreasureOption
            {
                public Metadata.Plunder CurrentPlunderMeta;
            }
            public PlunderTreasureOption PlunderTreasure;

            /// <summary>
            /// PlunderFreeInietr.ResourceLoad passes the option object to ResourceManagerNew.Load.
            /// The effect fields are static, so their references are shared rather than held per
            /// option.
            /// </summary>
            public class PlunderFreeOption
            {
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Plunder_Start", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Plunder_Start;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Plunder_Finish", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Plunder_Finish;

                public bool EffectStart;
            }
            public PlunderFreeOption PlunderFree;
            public class PlunderSearchOption
            {
                public Schema.Data.Preset plunderEnemyPreset;
                public SerialData.Ship pvpShipSerialData;
                public int npcId;
            }
            public PlunderSearchOption PlunderSearch;
            /// <summary>
            /// Character_Ally holds hidden, pre-created allies waiting to be summoned. EnemyList
            /// and EnemyWeapons are parallel queues of enemy card ids and weapon ids for the
            /// current wave, taken from the front by PickEnemyDeck_Arena. The FX fields are found
            /// by object name in InitFXSetting and may stay null.
            /// </summary>
            public class ArenaOption
            {
                public SerialData.Ship Map;
                public List<Character> Character_Ally;
                public List<int> EnemyList;
                public List<int> EnemyWeapons;
                public UnityEngine.Animation FX_produce;
                public UnityEngine.ParticleSystem FX_produce2;
                public UnityEngine.ParticleSystem FX_enemy1;
                public UnityEngine.ParticleSystem FX_enemy2;
                public UnityEngine.ParticleSystem FX_enemy3;
                public UnityEngine.ParticleSystem FX_enemy4;
            }
            public ArenaOption arena;
            /// <summary>
            /// Chapter and difficulty default to -1 until the logbook flow fills them in.
            /// </summary>
            public class LogbookClearOption
            {
                public Data.Logbook CleaedLogbookData;
                public int ClreaedLogbookChapter = -1;
                public int ClreaedLogbookDifficult = -1;
            }
            public LogbookClearOption LogbookClear;
            public class LogbookOpenOption
            {
                public Data.Logbook CurLogbookData;
                public int CurLogbookChapter = -1;
                public int CurLogbookDifficult = -1;
            }
            public LogbookOpenOption LogbookOpen;
            public class PVPOption
            {
                public Schema.Data.Preset pvpEnemyPreset;
                public SerialData.Ship pvpShipSerialData;
                public Enums.Ingame.PvpType pvpType;
                public int Guild_No;
                public int Guild_Zone;
                public int Guild_Target;
            }
            public PVPOption PVP;

            public class RegionBattleOption
            {
                public Metadata.RegionEnemy CurrentRegionEnemy;
            }
            public RegionBattleOption RegionBattleNormal;

            public class RegionBattleExtensionOption
            {
                public Metadata.Extension CurrentExtension;
            }
            public RegionBattleExtensionOption RegionBattleExtension;

            public class RegionReplayPVPOption
            {
                public SerialData.Ship AtkShipSerialData;
                public SerialData.Ship DefShipSerialData;
            }
            public RegionReplayPVPOption RegionReplayPVP;

            /// <summary>
            /// colosseumDeck holds the opponent's remaining schema characters and usedDeck those
            /// already fielded. Character_Enemy and Character_Ally hold the hidden, pre-created
            /// characters that PickEnemyDeck and SummonAllyDeck activate. isExhibition keeps the
            /// result local instead of sending it to the server.
            /// </summary>
            public class ColosseumOption
            {
                public SerialData.Ship Map;
                public List<Schema.Data.Character> colosseumDeck;
                public List<Schema.Data.Character> usedDeck;
                public string enemyNick;
                public bool isExhibition;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Normal_2", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Bronze;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Normal_3", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Silver;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Normal_4", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Gold;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Normal_5", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Platinum;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Normal_6", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Diamond;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Star", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Star;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Moon", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Moon;
                [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Colosseum_Promotion_Sun", false, ResourceManagerNew.AssetBundleGroup.InGame)]
                public static GameObject Effect_Colosseum_Promotion_Sun;

                public List<Character> Character_Enemy;
                public List<Character> Character_Ally;
            }
            public ColosseumOption colo;
        }

        /// <summary>
        /// Call order in this class: OnStart once from OnSceneStart. On each ChangeGameState,
        /// OnStateExit(old) runs before the scene's own exit handler and OnStateEnter(new) after
        /// its enter handler. ClearCheck calls OnFail or OnClear once per battle. PreSceneExit
        /// calls OnStateExit and then OnExit. Every implementation also needs a public static
        /// ResourceLoad(Option), which is found by name.
        /// </summary>
        public interface InGameSceneIniter
        {
            void OnStart(InGameScene scene);
            void OnExit();
            void OnStateEnter(GameState state);
            void OnStateExit(GameState state);
            void OnClear();
            void OnFail();
        }

        /// <summary>
        /// The shape of the static ResourceLoad that every initer declares. InGameSceneResourceLoad
        /// binds to it through Delegate.CreateDelegate.
        /// </summary>
        public delegate void ResourceLoad(Option option);

        /// <summary>
        /// Repeats the field defaults and publishes this object as Instance, so the most recently
        /// constructed scene becomes the one that the static helpers reach.
        /// </summary>
        public InGameScene()
        {
            SummonCoolTime_Arena = 0.2f;
            missionEnd = true;
            state = GameState.Battle;

            tempCharPos = new List<GameObject>();
            CamLimit = new Rect(-30.0f, -4.0f, -15.0f, 40.0f);
            CurMode = Enums.Ingame.GameMode.Unknown;
            curSpellIndex = -1;
            Instance = this;
        }

        public GameState GetState()
        {
            return state;
        }

        /// <summary>
        /// Requests a forced win. ClearCheck honours it on the next battle frame in which no
        /// failure is pending.
        /// </summary>
        public void MissionClear()
        {
            ForcedClear = true;
        }

        /// <summary>
        /// Stops IsMissionClear from ever reporting a natural clear for the rest of this scene
        /// instance.
        /// </summary>
        public void ClearBlock()
        {
            isClearBlock = true;
        }

        /// <summary>
        /// Colosseum counts as PvP here, together with live and replayed region PvP;
        /// PVPSchemaIniter's other PvP types do not.
        /// </summary>
        public bool IsPVPMode()
        {
            if (CurMode == Enums.Ingame.GameMode.RegionBattlePVP
                || CurMode == Enums.Ingame.GameMode.RegionReplayPVP
                || CurMode == Enums.Ingame.GameMode.Colosseum)
            {
                return true;
            }
            return false;
        }
        public static Type PrevScene { get; internal set; }

        /// <summary>
        /// Shared setup called from most initers' OnStart. With myShipCreate, the player's ship is
        /// built at (-18, -2.15) and the camera starts there; without it, as in arena and
        /// colosseum, the camera starts at the origin. In both cases the camera zooms from ortho
        /// size 15 toward 7, the end timer resets, BattleSetting runs and the auto-fire timer is
        /// primed.
        /// </summary>
        public void InitDefault(bool myShipCreate = true)
        {
            // StarUpdate rates stars by this counter, so it has to start at zero for each battle.
            GlobalSave.Instance.ResetFireCharacterCnt();
            Vector2 initHomePos = new Vector2(-18.0f, (-2.15f));

			if (myShipCreate)
			{
				myShip.CreateShip(UserDataManager.Instance.ShipDeploySerialData, true);
				myShip.DisableAllObjectColliders();

			    // 데코와 오브젝트의 다른 구분법이 필요하다 그래서 임시방편으로 isMaptool을 true로 바꾼다.
				foreach (MapObject mapObject in MapObjectManager.Instance.mapObjList)
				{
					mapObject.isMaptool = true;
				}

				// The player's current ship data initialises the cannon the characters are loaded
				// into.
				Data.Ship papaBoat = UserDataManager.Instance.CurrentShipMatchDatas.Data;
				myShip.CharacterCannon.Init(papaBoat);

                myShip.SetPos(initHomePos);

                // Without deploy data, every owned character is created and placed at the
                // tempCharPos anchors as a fallback crew.
                if (UserDataManager.Instance.ShipDeployData == null)
                {
                    CreateUserCharacters();
                }
            }
            else
            {
                initHomePos = Vector2.zero;
            }

            // Sets the limit first, then the target and the position, so the camera starts inside
            // the bounds at the home position rather than gliding there.
            CameraManager.Instance.SetCameraLimit(CamLimit);
            CameraManager.Instance.SetDesirePos2(initHomePos, 3.0f);
            CameraManager.Instance.SetPos(initHomePos);

            CameraManager.Instance.SetOrthoSize(15.0f);
            CameraManager.Instance.SetOrthoDestSize(7.0f);
            CameraManager.Instance.CameraShake(0.0f, 0.0f);

            // ClearCheck and the colosseum and arena updates use this as their two-second end
            // delay, so it must be zero when a battle starts.
            missionEndTime = 0.0f;

            UserDataManager.Instance.BattleSetting();

            // Primes AutoFireTime so that the first automatic shot comes about three seconds into
            // the battle instead of a full period later.
            AutoPlayInit();
        }

        /// <summary>
        /// Gives each character on the player's ship stage every skill listed in the ship's
        /// metadata, loading the skill's resources before adding it. A skill id of 0 marks an empty
        /// slot, and ids without metadata are skipped. It returns quietly if the ship or its
        /// metadata is missing.
        /// </summary>
        public void ShipSkill_Ally()
        {
            if (Instance.myShip == null)
                return;

            Metadata.Ship metaShip =
                TableDataManager.GetMetadata<Metadata.Ship>(Instance.myShip.GetBaseShipTable());
            if (metaShip == null)
                return;

            foreach (Character Ally in Instance.myShip.naviStage.charactersInNaviStage)
            {
                for (int i = 0; i < metaShip.Skills.Length; ++i)
                {
                    if (metaShip.Skills[i] == 0)
                        continue;

                    Metadata.Skill metaSkill =
                        TableDataManager.GetMetadata<Metadata.Skill>(metaShip.Skills[i]);
                    if(metaSkill == null)
                        continue;

                    ResourceManagerNew.Instance.Load(metaSkill, true);
                    Ally.AddSkill(metaSkill);
                }
            }
        }  

        /// <summary>
        /// The enemy-side counterpart of ShipSkill_Ally. The PvP and replay initers call both
        /// methods, so each side receives its own ship's skills.
        /// </summary>
        public void ShipSkill_Enemy()
        {
            if (Instance.enemyShip == null)
                return;

            Metadata.Ship metaShip =
                TableDataManager.GetMetadata<Metadata.Ship>(Instance.enemyShip.GetBaseShipTable());
            if (metaShip == null)
                return;

            foreach (Character Ally in Instance.enemyShip.naviStage.charactersInNaviStage)
            {
                for (int i = 0; i < metaShip.Skills.Length; ++i)
                {
                    if (metaShip.Skills[i] == 0)
                        continue;

                    Metadata.Skill metaSkill =
                        TableDataManager.GetMetadata<Metadata.Skill>(metaShip.Skills[i]);
                    if (metaSkill == null)
                        continue;

                    ResourceManagerNew.Instance.Load(metaSkill, true);
                    Ally.AddSkill(metaSkill);
                }
            }
        }    

        /// <summary>
        /// No guard exists for t equal to the current state, so exit and enter both run again in
        /// that case. Arena and InSummon have no scene handlers in either switch; only the initer
        /// callbacks run for them. The initer's exit runs before the scene's, and its enter after
        /// the scene's.
        /// </summary>
        public void ChangeGameState(GameState t)
        {
            CurIniter.OnStateExit(state);
            switch (state)
            {
                case GameState.Battle:
                    BattleStateExit();
                    break;
                case GameState.Block:
                    BlockStateExit();
                    break;
                case GameState.Free:
                    FreeStateExit();
                    break;
                case GameState.Dance:
                    DanceStateExit();
                    break;
                case GameState.PoleFishing:
                    PoleFishingStateExit();
                    break;
                case GameState.Colosseum:
                    ColosseumStateExit();
                    break;
                case GameState.Ground:
                    GroundStateExit();
                    break;
            }

            state = t;
            switch (state)
            {
                case GameState.Battle:
                    BattleStateEnter();
                    break;
                case GameState.Block:
                    BlockStateEnter();
                    break;
                case GameState.Free:
                    FreeStateEnter();
                    break;
                case GameState.Dance:
                    DanceStateEnter();
                    break;
                case GameState.PoleFishing:
                    PoleFishingStateEnter();
                    break;
                case GameState.Colosseum:
                    ColosseumStateEnter();
                    break;
                case GameState.Ground:
                    GroundStateEnter();
                    break;
            }
            CurIniter.OnStateEnter(state);
        }


        /// <summary>
        /// Per-frame dispatch by state. Block and Free have empty updates, and InSummon has no
        /// case, so nothing runs for it.
        /// </summary>
        private void Update()
        {
            if (true == isExitScene)
                return;

            switch (state)
            {
                case GameState.Free:
                    FreeStateUpdate();
                    break;
                case GameState.Battle:
                    BattleStateUpdate();
                    break;
                case GameState.Block:
                    BlockStateUpdate();
                    break;
                case GameState.Dance:
                    DanceStateUpdate();
                    break;
                case GameState.PoleFishing:
                    PoleFishingStateUpdate();
                    break;
                case GameState.Colosseum:
                    ColosseumStateUpdate();
                    break;
                case GameState.Ground:
                    GroundStateUpdate();
                    break;
                case GameState.Arena:
                    ArenaStateUpdate();
                    break;
                
            }
        }
        /// <summary>
        /// Counts in fixed steps of 0.04 per call instead of reading the physics timestep. In live
        /// or replayed region PvP, gunpowder gains 1 on every third call: 0.04, then 0.08, then
        /// 0.12, which exceeds 0.1 and resets the accumulator to zero. Fever decay runs in every
        /// state.
        /// </summary>
        void FixedUpdate()
        {
            if (true == isExitScene)
                return;

            if (state == GameState.Battle)
            {
                if(CurMode == Enums.Ingame.GameMode.RegionBattlePVP
                    || CurMode == Enums.Ingame.GameMode.RegionReplayPVP)
                {
                    pvpGunpowtime = pvpGunpowtime + 0.04f;
                    if (pvpGunpowtime > 0.1f)
                    {
                        pvpGunpowtime = 0.0f;
                        UserDataManager.Instance.IncGunpowder(1);
                    }
                }
                
            }

            UpdateFever();
        }

        /// <summary>
        /// Outside fever, decay begins only after feverTime has passed Config.Fever.keepTime. After
        /// that, one point is lost whenever the accumulator passes nonFeverMinusTime × 0.1. During
        /// fever, the threshold is FeverMinusTime × 0.1. Example: with FeverMinusTime 10 the
        /// threshold is 1.0, so 26 calls (1.04) remove one point and leave 0.04. The count is
        /// clamped at zero.
        /// </summary>
        public void UpdateFever()
        {
            if ((int)UserDataManager.Instance.FeverBool == 0)
            {
                UserDataManager.Instance.feverTime = UserDataManager.Instance.feverTime + 0.04f;
                if (UserDataManager.Instance.feverTime > Config.Fever.keepTime)
                {
                    feverMinusTime = feverMinusTime + 0.04f;
                    if (feverMinusTime > (float)Config.Fever.nonFeverMinusTime * 0.1f)
                    {
                        UserDataManager.Instance.IncFever(-1);
                        if ((int)UserDataManager.Instance.FeverCnt < 0)
                        {
                            UserDataManager.Instance.FeverCnt = (ObscuredInt)0;
                        }
                        // Subtracting the threshold instead of zeroing keeps the overshoot, so the
                        // decay rate does not drift with the step size.
                        feverMinusTime = feverMinusTime - ((float)Config.Fever.FeverMinusTime * 0.1f);
                    }
                }
            }
            else
            {
                feverMinusTime = feverMinusTime + 0.04f;
                if (feverMinusTime > (float)Config.Fever.FeverMinusTime * 0.1f)
                {
                    UserDataManager.Instance.IncFever(-1);
                    if ((int)UserDataManager.Instance.FeverCnt < 0)
                    {
                        UserDataManager.Instance.FeverCnt = (ObscuredInt)0;
                    }
                    feverMinusTime = feverMinusTime - ((float)Config.Fever.FeverMinusTime * 0.1f);
                }
            }

        }

        public int GetCurSpellIndex()
        {
            return curSpellIndex;
        }
        /// <summary>
        /// Records a spell change in the replay only when the selection actually changes, so
        /// clicking the same spell again writes no action.
        /// </summary>
        public void OnSpellClick(int id)
        {
            if (curSpellIndex == id)
                return;
            curSpellIndex = id;
            ReplayManager.Instance.SaveAction(Replay.ActionType.SpellChange, curSpellIndex, 0, 0, 0, 0);
        }
        /// <summary>
        /// x and y are world coordinates in hundredths, so (250, -100) casts at (2.5, -1.0). sLv
        /// sets the spell's level before the cast.
        /// </summary>
        public void DoSpell(int x, int y, int sLv)
        {
            if (curSpellIndex == -1)
                return;

            Spell spell = null;
            spell = UserDataManager.Instance.curSpellList[curSpellIndex];

            if (spell == null)
            {
                return;
            }
            spell.SetSpellLv(sLv);
            // In a live region PvP battle, the first cast marks the battle active, notifies the
            // server and hides the exit tip. This happens before the mana check below, so even an
            // unaffordable spell activates the battle.
            if (Instance != null && !Instance.IsActivateBattle &&
                SceneOption.Mode != Enums.Ingame.GameMode.RegionReplayPVP &&
                Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP )
            {
                IsActivateBattle = true;
                Message.Module.Play.WorldPvPActive activeMsg = new Message.Module.Play.WorldPvPActive();
                Galrolio.Network.Write(activeMsg, true);
                UI.InGameDeckPanel tmp;
                if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out tmp))
                {
                    tmp.OffPvpExitTip();
                }
            }
            // Mana is checked and spent here; the effect is created only if enough mana remained.
            if (spell.Metadata.Mana > UserDataManager.Instance.SpellMana)
                return;
            UserDataManager.Instance.DecreaseSpellMana(spell.Metadata.Mana);

            Vector3 pos = Vector3.zero;
            pos.x = x * 0.01f;
            pos.y = y * 0.01f;
            // z of -10 places the spell effect in front of the scene objects at z 0, which are
            // drawn behind it.
            pos.z = -10.0f;

            BaseEffect.CreateEffectFromPrefab(spell.Metadata.Effect1Prefab, pos, spell);
        }
        /// <summary>
        /// Swaps modes synchronously without loading resources. It tears down the current mode,
        /// points the existing SceneOption at the new initer type, marks ResourceLoaded false and
        /// restarts. option and SceneOption are the same object here, so the new initer sees the
        /// change and, in most initers, returns after its UI setup.
        /// </summary>
        public void ChangeInGameType(Type type)
        {
            Option option = SceneOption;
            PreSceneExit(typeof(InGameScene), SceneOption);
            option.IniterType = type;
            option.ResourceLoaded = false;
            OnSceneStart();
        }

        /// <summary>
        /// Held between ChangeInGameType and OnLoaded, because the load callback takes no
        /// arguments.
        /// </summary>
        CoroutineChecker loadOutChecker;
        Option loadOption;
        /// <summary>
        /// Full mode change with resource loading. It tears down the current mode, installs the new
        /// option as SceneOption, runs every static public loader method marked with
        /// AssetBundleLoader, and then starts the asynchronous load. OnLoaded finishes the switch
        /// and sets outChecker.IsDone. A checker is created if the caller passes none, but the
        /// caller then cannot observe it.
        /// </summary>
        public IEnumerator ChangeInGameType(Option option, CoroutineChecker outChecker = null)
        {
            Type t = this.GetType();
            PreSceneExit(typeof(InGameScene), SceneOption);
            if (outChecker == null)
            {
                outChecker = new CoroutineChecker();
            }

            outChecker.IsDone = false;
            loadOption = option;
            loadOutChecker = outChecker;
            SceneOption = option;
            // The loader methods read the static SceneOption, so the assignment above must come
            // before they are invoked.
            System.Reflection.MethodInfo[] methods = t.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            Util.Debug.Log("SceneLoad " + t.Name);
            foreach (System.Reflection.MethodInfo method in methods)
            {
                object[] attributes = method.GetCustomAttributes(false);
                Util.Debug.Log("SceneLoad Method : " + method.Name);
                foreach (object attribute in attributes)
                {
                    if (attribute is ResourceManagerNew.AssetBundleLoader)
                    {
                        // The static loaders read the static SceneOption, set to the new option above.
                        method.Invoke(null, new object[] { null });
                        break;
                    }
                }

            }

            // Loads whatever the loaders queued for this scene and then calls OnLoaded.
            ResourceManagerNew.Instance.LoadAsync(this, OnLoaded);
            // The coroutine ends at once; callers learn of completion only through the checker's
            // IsDone flag set in OnLoaded.
            yield break;
        }
        /// <summary>
        /// Completes ChangeInGameType: initialises the base scene with the stored option, starts
        /// the new mode and then flags the checker as done, so waiters resume only after OnStart
        /// has run.
        /// </summary>
        public void OnLoaded()
        {
            Init(loadOption, null);
            OnSceneStart();
            loadOutChecker.IsDone = true;
        }
        /// <summary>
        /// Warms up effects before combat. It prepares each relevant character's six skill effects
        /// and every spell's effect, then loads the shared effect bundle and prepares those prefabs
        /// in the completion callback.
        /// </summary>
        void EffReadyOnStart()
        {

            Metadata.StatusEffect feverSkill = TableDataManager.GetMetadata<Metadata.StatusEffect>(Config.Fever.FeverStatusEffect);
            if (feverSkill != null)
            {
                ResourceManagerNew.Instance.Load(feverSkill, true);
            }

            Schema.Data.Preset colosseumPreset = null;
            bool isColosseumMode = false;
            // Colosseum uses the auto-battle preset's characters instead of the boarding crew.
            // Null slots and UIDs without owned data are skipped.
            if (SceneOption != null && SceneOption.Mode == Enums.Ingame.GameMode.Colosseum)
            {
                if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ColosseumAutoBattle, out colosseumPreset))
                {
                    SchemaDataMatch<Schema.Data.Character, Data.Card> schemaDataMatch = null;
                    foreach (Schema.Data.Character schemaCharacter in colosseumPreset.AllCharacters)
                    {
                        if (schemaCharacter == null)
                        {
                            continue;
                        }
                        UserDataManager.Instance.CharacterDatas.TryGetValue(schemaCharacter.UID, out schemaDataMatch);

                        
                        if (schemaDataMatch == null)
                        { 
                            continue;

                        }
                        Effect.EffectManager.Instance.PrepareEffect(schemaDataMatch.Data.GetCharacterSkill());
                        Effect.EffectManager.Instance.PrepareEffect(schemaDataMatch.Data.GetAwakeSkill());
                        Effect.EffectManager.Instance.PrepareEffect(schemaDataMatch.Data.GetWeaponSkill());
                        Effect.EffectManager.Instance.PrepareEffect(schemaDataMatch.Data.GetArmorSkill());
                        Effect.EffectManager.Instance.PrepareEffect(schemaDataMatch.Data.GetLifeSkill());
                        Effect.EffectManager.Instance.PrepareEffect(schemaDataMatch.Data.GetAccessorySkill());
                    }
                    isColosseumMode = true;

                }
            }
            // Every other mode warms up the boarding characters, as does colosseum when its preset
            // is missing.
            if (false == isColosseumMode)
            {
                foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> kvp in UserDataManager.Instance.BoardingCharacterDatas)
                {
                    Effect.EffectManager.Instance.PrepareEffect(kvp.Value.Data.GetCharacterSkill());
                    Effect.EffectManager.Instance.PrepareEffect(kvp.Value.Data.GetAwakeSkill());
                    Effect.EffectManager.Instance.PrepareEffect(kvp.Value.Data.GetWeaponSkill());
                    Effect.EffectManager.Instance.PrepareEffect(kvp.Value.Data.GetArmorSkill());
                    Effect.EffectManager.Instance.PrepareEffect(kvp.Value.Data.GetLifeSkill());
                    Effect.EffectManager.Instance.PrepareEffect(kvp.Value.Data.GetAccessorySkill());
                }
            }


            foreach (Metadata.Spell Spell in TableDataManager.GetMetadatas<Metadata.Spell>())
            {
                Effect.EffectManager.Instance.PrepareEffect(Spell.Effect1Prefab);
            }

            ResourceManagerNew.Instance.LoadAsync(EffectAssetBundles, () =>
            {

                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.Sound_Spike);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.Sound_Jump);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Boomb1);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Boomb2);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_BoombAdBig);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_BoombAd);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Hit01);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Hit03);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Guard01);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Damage);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_DamageCri);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_CannonFire);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Water_Fall);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_YardBuild);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Gunpowder);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Gunpowder1);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Gunpowder_Tuto);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Gunpowder_Circle);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Gunpowder_Circle1);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Distance_Shot_1);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Distance_Shot_2);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Distance_Shot_3);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Distance_Trail_1);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Distance_Trail_2);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Shoot_Trail);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Font_Good);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Font_Excellent);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Font_Perfect);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Cannon_charge);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_FeverOn);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Tutorial_CannonPoint);
                Effect.EffectManager.Instance.PrepareEffect(EffectAssetBundles.FX_Consecutively_Kill);

            });
        }
        /// <summary>
        /// Found by its attribute and invoked by ChangeInGameType with a null argument, which is
        /// not used. It loads character and skin resources for the colosseum preset or the boarding
        /// crew, queues all spells, and then delegates to the initer type's static ResourceLoad.
        /// </summary>
        [ResourceManagerNew.AssetBundleLoader]
        public static void InGameSceneResourceLoad(object obj)
        {
            bool isColosseumMode = false;
            Schema.Data.Preset colosseumPreset = null;
            if (SceneOption != null && SceneOption.Mode == Enums.Ingame.GameMode.Colosseum)
            {
                if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ColosseumAutoBattle, out colosseumPreset))
                {
                    SchemaDataMatch<Schema.Data.Character, Data.Card> schemaDataMatch = null;
                    foreach (Schema.Data.Character schemaCharacter in colosseumPreset.AllCharacters)
                    {
                        if (schemaCharacter == null)
                        {
                            continue;
                        }
                        UserDataManager.Instance.CharacterDatas.TryGetValue(schemaCharacter.UID, out schemaDataMatch);


                        if (schemaDataMatch == null)
                        {
                            continue;

                        }


                        ResourceManagerNew.Instance.Load(schemaDataMatch.Data, true);
                        // A Skin of 0 means no skin, so no extra card is loaded.
                        if (schemaCharacter.Skin != 0)
                        {
                            Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(schemaCharacter.Skin);
                            if (card != null)
                            {
                                ResourceManagerNew.Instance.Load(card);
                            }
                        }
                    }
                   
                    isColosseumMode = true;
                }
            }
            if (false == isColosseumMode)
            {
                foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> kvp in UserDataManager.Instance.BoardingCharacterDatas)
                {    
                    ResourceManagerNew.Instance.Load(kvp.Value.Data);
                    if (kvp.Value.SchemaData.Skin != 0)
                    {
                        Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(kvp.Value.SchemaData.Skin);
                        if (card != null)
                        {
                            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(card));
                        }
                    }
                }
            }

            // Spell resources are queued asynchronously for every spell in the table, not only
            // those in the current spell list.
            ResourceManagerNew.Instance.LoadAsync(TableDataManager.GetMetadatas<Metadata.Spell>());

            // The initer's ResourceLoad is found by name and bound to the ResourceLoad delegate.
            // Every initer type therefore needs a public static ResourceLoad(Option), or binding
            // fails.
            System.Reflection.MethodInfo methods = SceneOption.IniterType.GetMethod("ResourceLoad");

            ResourceLoad method = System.Delegate.CreateDelegate(typeof(ResourceLoad), methods) as ResourceLoad;
            method(SceneOption);

        }


        /// <summary>
        /// Starts the current mode. It stops stage events left from the previous mode, reads the
        /// mode from SceneOption, creates a new initer and lets it set up the ships, the UI and the
        /// first state. It then prepares effects and clears isExitScene so that updates resume.
        /// </summary>
        public override void OnSceneStart()
        {
            StageEventManager.Instance.TerminateEvent();
            CurMode = SceneOption.Mode;
            // Activator needs a parameterless constructor. A fresh instance each time means
            // per-initer fields such as HgihkurdEnemyIniter.AddSkills start empty.
            CurIniter = Activator.CreateInstance(SceneOption.IniterType) as InGameSceneIniter;
            CurIniter.OnStart(this);
            LoadSkillResource();
            
            EffReadyOnStart();
            IsActivateBattle = false;
            LoadComplete = true;
            isExitScene = false;
        }
        void LoadSkillResource()
        {

        }
        /// <summary>
        /// Tears the mode down in this order: exit handler of the current state, termination of
        /// both ships, all characters and all map objects, then the initer's OnStateExit and
        /// OnExit. Ground has no case here, so its exit handler is skipped. isExitScene is set
        /// last, which stops updates.
        /// </summary>
        public override void PreSceneExit(Type nextScene, Base.Option nextSceneOption)
        {
            StageEventManager.Instance.TerminateEvent();
            switch (state)
            {
                case GameState.Battle:
                    BattleStateExit();
                    break;
                case GameState.Block:
                    BlockStateExit();
                    break;
                case GameState.Free:
                    FreeStateExit();
                    break;
                case GameState.Dance:
                    DanceStateExit();
                    break;
                case GameState.PoleFishing:
                    PoleFishingStateExit();
                    break;
                case GameState.Colosseum:
                    ColosseumStateExit();
                    break;
                  
            }
            
            // 아직 boardingShip이 파괴되면 boardingCharacter도 파괴된다.
            myShip.Terminate();
            // The ships are terminated before the managers' terminate-all calls run.
            enemyShip.Terminate();
            CharacterManager.Instance.TerminateAllCharacter();
            MapObjectManager.Instance.TerminateAllMapObject();

            // The scene's own exit handler already ran above; the initer is told about the state
            // exit only after the world is torn down.
            CurIniter.OnStateExit(state);
            CurIniter.OnExit();
            isExitScene = true;
        }

        void CreateUserCharacters()
        {
            int index = 0;
            foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> kvp in UserDataManager.Instance.CharacterDatas)
            {
                Character user = CharacterManager.Instance.AddCharacter(kvp.Value.Data);
                if (tempCharPos.Count <= index + 1)
                {
                    return;
                }

                user.SetWorldPos(tempCharPos[index].transform.position);
                user.ResetHomePos();
                user.SetCurTeam(Enums.Pirate.Team.Ally);
                index++;

            }

        }

        /// <summary>
        /// Only Battle, where a character is loaded into the cannon, and PoleFishing, where a
        /// fishing prompt is answered, accept a character selection. Other states return false.
        /// </summary>
        public bool OnCharacterSelectCheckEvent(Character character)
        {

            switch (state)
            {
                case GameState.Battle:
                    return BattleStateCharacterSelectCheckEvent(character);
                case GameState.PoleFishing:
                    return PoleFishingStateCharacterSelectCheckEvent(character);
            }
            return false;
        }

        /// <summary>
        /// True only when the player's cannon is inside the camera view and its screen x is at
        /// least 17% of the width. For example, on a 1000-pixel-wide screen the cannon must be at x
        /// 170 or further right.
        /// </summary>
        public bool IsFirePossible()
        {
            if (myShip == null)
                return false;
            CharacterCannon myShipCannon = myShip.CharacterCannon;
            if (myShipCannon == null)
                return false;

            UnityEngine.Camera mainCamera = CameraManager.Instance.CameraGO;
            Vector3 vec = CameraManager.GetMainCamera().WorldToScreenPoint(myShipCannon.gameObject.transform.position);
            float normalScreenPLosX = (vec.x / (float)UnityEngine.Screen.width);

            return (Util.Camera.IsObjectOnCameraInside(mainCamera, myShipCannon.gameObject) && (normalScreenPLosX >= 0.17f));
        }
        /// <summary>
        /// Arena loop, which stops once missionEnd is false. It counts active allies and enemies,
        /// frames the camera on all of them, ends the run when the allies are exhausted, summons
        /// allies, directs AI, starts the next wave when the field and the queue are empty, and
        /// spawns queued enemies.
        /// </summary>
        public void ArenaStateUpdate()
        {
            if (false == missionEnd)
            {
                return;
            }

            int allyCount = 0;
            int enemyCount = 0;
            Vector2 camAvgPos = Vector2.zero;
            int cntTemp = 0;
            // Seeds the extremes with ±9999 so that the first active character sets them.
            // Characters are assumed to stay within that range.
            Vector2 camMaxPos = new Vector2(-9999, -9999);
            Vector2 camMinPos = new Vector2(9999, 9999);
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;

                if (character.GetCurTeam() == Enums.Pirate.Team.Enemy)
                {
                    enemyCount++;
                }
                if (character.GetCurTeam() == Enums.Pirate.Team.Ally)
                {
                    allyCount++;
                }

                camAvgPos = camAvgPos + character.GetWorldPos();
                cntTemp++;

                if(camMaxPos.x < character.GetWorldPos().x)
                {
                    camMaxPos.x = character.GetWorldPos().x;
                }
                if (camMaxPos.y < character.GetWorldPos().y)
                {
                    camMaxPos.y = character.GetWorldPos().y;
                }
                if (camMinPos.x > character.GetWorldPos().x)
                {
                    camMinPos.x = character.GetWorldPos().x;
                }
                if (camMinPos.y > character.GetWorldPos().y)
                {
                    camMinPos.y = character.GetWorldPos().y;
                }
            }

            // Zoom follows the diagonal of the characters' bounding box. For a spread of (20, 15),
            // the diagonal is 25, so 25 × 0.2 + 4 = 9. The result is clamped to the range 6 to 12.
            if(cntTemp != 0)
            {
                Vector2 camRange = camMaxPos - camMinPos;
                CameraManager.Instance.orthoDestSize = camRange.magnitude * camColoRate + camMin;
                if(CameraManager.Instance.orthoDestSize > 12.0f)
                {
                    CameraManager.Instance.orthoDestSize = 12.0f;
                }
                if (CameraManager.Instance.orthoDestSize < 6.0f)
                {
                    CameraManager.Instance.orthoDestSize = 6.0f;
                }

                camAvgPos = camAvgPos / cntTemp;
                CameraManager.Instance.SetDesirePos2(camAvgPos, 0.5f);
            }



            // The run ends when no ally is active and none can be summoned. After a two-second
            // delay the score and gold go to the server once, and then missionEnd freezes this
            // update.
            if (allyCount == 0)
            {
                if (SceneOption.arena.Character_Ally.Count <= 0 || allyUseCnt <= 0)
                {
                    missionEndTime = missionEndTime + UnityEngine.Time.deltaTime;
                    if (missionEndTime <= 2.0f)
                        return;


                    Message.Module.Play.ArenaClear msg = new Message.Module.Play.ArenaClear();
                    msg.Score = UserDataManager.Instance.ArenaScore;
                    msg.Gold = 0;

                    // Gold is log10(score) × Config.Ground.Gold, truncated to an integer. A score
                    // of 1000 gives 3 × Gold. A score of 0 skips the logarithm and leaves the gold
                    // at 0.
                    if(UserDataManager.Instance.ArenaScore != 0)
                    {
                        float gold = Mathf.Log10(UserDataManager.Instance.ArenaScore);
                        gold *= Config.Ground.Gold;
                        if(gold>0.0f)
                        {
                            msg.Gold = (int)gold;
                        }
                    }
                    Galrolio.Network.Write(msg, true);

                    missionEnd = false;

                    return;
                }
            }

            allyCoolTime = allyCoolTime + Time.deltaTime;
            enemyCoolTime = enemyCoolTime + Time.deltaTime;
            // Tops the field up to two allies, at most one per SummonCoolTime (2 s).
            if (allyCount < 2 && allyUseCnt > 0 && allyCoolTime > SummonCoolTime)
            {
                SummonAllyDeck_Arena();
                allyCoolTime = 0.0f;
            }
            // With no enemy on the field, the survivors walk to the cannon point; otherwise every
            // active character is put back into search mode so that it engages.
            if (enemyCount <= 0)
            {
                AllyGoCenter();
            }
            else
            {
                for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
                {
                    Character character = CharacterManager.Instance.CharacterList[i];
                    if (character == null)
                        continue;
                    if (character.gameObject.activeSelf == false)
                        continue;

                    character.SetCurAi(Enums.CardMeta.AI.Search);
                }
            }

            // A cleared wave pays the previous group's ClearBonus before ChoseEnemyGroup
            // overwrites it, then fills the queue and delays the next spawn by 2 s. On the first
            // pass ClearBonus is 0, so nothing is added.
            if (SceneOption.arena.EnemyList.Count <= 0 && enemyCount <= 0)
            {
                int tempScore = ClearBonus;
                ChoseEnemyGroup();
                enemyCoolTime = -2.0f;
                UI.ArenaPanel arenaPanel;
                if (UIManager.Instance.TryGetPanel<UI.ArenaPanel>(out arenaPanel) == true)
                {
                    if (tempScore != 0)
                    {
                        UserDataManager.Instance.IncArenaScore(tempScore);
                        arenaPanel.PlusEff(tempScore);
                    }
                    // Wave was already incremented by ChoseEnemyGroup, so Wave - 1 is the wave
                    // just chosen.
                    arenaPanel.WaveNum(Wave - 1);
                }
            }
            // Queued enemies enter one at a time, each after SummonCoolTime_Arena (0.2 s).
            if(enemyCoolTime > SummonCoolTime_Arena && SceneOption.arena.EnemyList.Count > 0)
            {
                PickEnemyDeck_Arena();                
                enemyCoolTime = 0.0f;
            }
            UI.InGameDeckPanel tmpDeck;
            if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out tmpDeck) == true)
            {
                tmpDeck.ColosseumUpdate(allyUseCnt, enemyUseCnt);

                // Once no allies remain to summon, the gunpowder shown on the panel is forced to
                // 0.
                if (allyUseCnt <= 0)
                {
                    tmpDeck.SetGunpowder(0);
                }
            }


        }
        /// <summary>
        /// Sends every active character toward the enemy ship's cannon position. It is only called
        /// when no enemy is active, so the characters moved are allies or neutrals.
        /// </summary>
        void AllyGoCenter()
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;
                character.SetDesirePos(enemyShip.GetBaseShip().CannonPostion.transform.position);
            }
        }
        /// <summary>
        /// Chooses the enemy group for the next arena wave. It sets the rank from the Config.Ground
        /// thresholds, keeps the groups whose phase range contains Wave, picks one at random,
        /// appends its enemies to the arena queues, stores its bonuses, raises the enemy level and
        /// advances Wave.
        /// </summary>
        private void ChoseEnemyGroup()
        {
            // Thresholds are tested from the highest rank down, so the first one met wins.
            // Example: with Rank3 = 5 and Rank4 = 8, wave 6 gives rank 3. If Wave is below Rank1,
            // enemyRank keeps its previous value.
            if(Config.Ground.Rank7 <= Wave)
            {
                enemyRank = 7;
            }
            else if(Config.Ground.Rank6 <= Wave)
            {
                enemyRank = 6;
            }
            else if (Config.Ground.Rank5 <= Wave)
            {
                enemyRank = 5;
            }
            else if (Config.Ground.Rank4 <= Wave)
            {
                enemyRank = 4;
            }
            else if (Config.Ground.Rank3 <= Wave)
            {
                enemyRank = 3;
            }
            else if (Config.Ground.Rank2 <= Wave)
            {
                enemyRank = 2;
            }
            else if (Config.Ground.Rank1 <= Wave)
            {
                enemyRank = 1;
            }

            ArrayList meta = TableDataManager.GetMetadatas<Metadata.GroundEnemyGroup>();
            List<Metadata.GroundEnemyGroup> metaList = new List<Metadata.GroundEnemyGroup>();
            foreach (Metadata.GroundEnemyGroup metaData in meta)
            {
                // A group applies when MinPhase ≤ Wave and either MaxPhase is 0, meaning no upper
                // bound, or Wave ≤ MaxPhase. If no group applies, nothing is queued and Wave does
                // not advance.
                if (metaData.MinPhase > Wave)
                {
                    continue;
                }

                if (metaData.MaxPhase != 0 && metaData.MaxPhase < Wave)
                {
                    continue;
                }
                metaList.Add(metaData);
            }

            if (metaList.Count <= 0)
            {
                return;
            }

            int groupCnt = Util.Random.IRange(0, metaList.Count);
            // The chosen group's damage bonus feeds each spawned enemy's ArenaScore status effect.
            HitBNSScore = (int)metaList[groupCnt].DamageBonus;
            for(int i = 0; i < metaList[groupCnt].Enemies.Length; i++)
            {
                // Enemy id 0 marks an empty slot. EnemyWeapons is read at the same index, so the
                // two queues stay parallel.
                if (metaList[groupCnt].Enemies[i] == 0)
                {
                    continue;
                }
                SceneOption.arena.EnemyList.Add(metaList[groupCnt].Enemies[i]);
                SceneOption.arena.EnemyWeapons.Add(metaList[groupCnt].EnemyWeapons[i]);
            }
            ClearBonus = (int)metaList[groupCnt].ClearBonus;
            enemyLv = enemyLv + Config.Ground.UpLv;
            Wave++;
        }
        /// <summary>
        /// Average position of the active allies, recomputed by WalkLine. AddEnemy spawns ground
        /// enemies 20 units or more to its right.
        /// </summary>
        Vector2 AllyPos = Vector2.zero;
        /// <summary>
        /// Ground-mode spawn accumulator, reset on entering Ground and after each spawn.
        /// </summary>
        float enemyAppearTime = 0.0f;
        int HitBNSScore = 0;
        /// <summary>
        /// Spawns the next queued arena enemy at the next spawn point in the cycle, with its weapon
        /// and the wave's score status effect. It launches the enemy toward the middle and replays
        /// that point's spawn effect. The queue entry is removed before the card is generated, so
        /// an id that fails to generate is dropped.
        /// </summary>
        void PickEnemyDeck_Arena()
        {
            if (SceneOption.arena.EnemyList.Count <= 0)
                return;

            // Advances 1, 2, 3, 4 and back to 1; the first call after the initial value of 2 uses
            // point 3.
            startEnemyPos++;
            if (startEnemyPos > 4)
                startEnemyPos = 1;
            Vector2 pos = Vector2.zero;
            foreach (MapObject map in MapObjectManager.Instance.mapObjList)
            {
                if (map.GetMapObjNumber() == startEnemyPos)
                {
                    pos = map.GetWorldPos();
                }
            }

            // Takes the front of both parallel queues together, keeping each enemy paired with its
            // weapon.
            int index = SceneOption.arena.EnemyList[0];
            int weapon = SceneOption.arena.EnemyWeapons[0];
            SceneOption.arena.EnemyList.RemoveAt(0);
            SceneOption.arena.EnemyWeapons.RemoveAt(0);

            Data.Card enemyCard = Data.Card.GenerateDataWithSchemaData(index, enemyLv, enemyRank);
            if(enemyCard == null)
            {
                return;
            }
            ResourceManagerNew.Instance.Load(enemyCard);
            enemyCard.schemadata.Weapon = weapon;
            enemyCard.Refresh(0);
            Character newChar = CharacterManager.Instance.AddCharacter(enemyCard);
            if (newChar == null)
                return;
            // The first parameter of the ArenaScore status effect carries the wave's hit bonus;
            // the other three are zero.
            int[] intTemp = new int[] { HitBNSScore, 0, 0, 0 };
            newChar.AddStatusEffect(typeof(StatusEffect.ArenaScore), 0, intTemp, null, null, false);
            newChar.SetWorldPos(pos);
            newChar.SetCurTeam(Enums.Pirate.Team.Enemy);
            newChar.SetCurAi(Enums.CardMeta.AI.Search);
            // Points 1 and 3 launch enemies right and up, (8, 4); points 2 and 4 launch them left
            // and up, (-8, 4).
            Vector2 dir = Vector2.left * 8 + Vector2.up * 4;
            if (startEnemyPos == 1 || startEnemyPos == 3)
            {
                dir = Vector2.right * 8 + Vector2.up * 4;
            }
            newChar.OnFire(dir);
            switch (startEnemyPos)
            {
                case 1:
                    if (SceneOption.arena.FX_enemy1 != null)
                    {
                        SceneOption.arena.FX_enemy1.Stop();
                        SceneOption.arena.FX_enemy1.Play();
                    }
                    break;
                case 2:
                    if (SceneOption.arena.FX_enemy2 != null)
                    {
                        SceneOption.arena.FX_enemy2.Stop();
                        SceneOption.arena.FX_enemy2.Play();
                    }
                    break;
                case 3:
                    if (SceneOption.arena.FX_enemy3 != null)
                    {
                        SceneOption.arena.FX_enemy3.Stop();
                        SceneOption.arena.FX_enemy3.Play();
                    }
                    break;
                case 4:
                    if (SceneOption.arena.FX_enemy4 != null)
                    {
                        SceneOption.arena.FX_enemy4.Stop();
                        SceneOption.arena.FX_enemy4.Play();
                    }
                    break;
            }

        }


        /// <summary>
        /// Summons the picked ally in the arena. It activates the character just above the enemy
        /// ship's cannon point, launches it straight up, removes it from the reserve, spends one
        /// use, selects the next ally and replays the production effects. With no pick, only the
        /// reselection and the effects happen.
        /// </summary>
        void SummonAllyDeck_Arena()
        {
            if (SceneOption.arena.Character_Ally.Count <= 0)
                return;

            if (startAllyPos == 1)
                startAllyPos = 3;
            else
                startAllyPos = 1;
            Vector2 pos = Vector2.zero;
            foreach (MapObject map in MapObjectManager.Instance.mapObjList)
            {
                if (map.GetMapObjNumber() == startAllyPos)
                {
                    pos = map.GetWorldPos();
                }
            }
            // The spawn always ends at the cannon point 0.2 units higher, whatever map object the
            // loop matched.
            pos = enemyShip.GetBaseShip().CannonPostion.transform.position;
            pos.y += 0.2f;

            if (PickMyCard != null)
            {
                for (int i = 0; i < SceneOption.arena.Character_Ally.Count; i++)
                {
                    if (SceneOption.arena.Character_Ally[i] == PickMyCard)
                    {
                        SceneOption.arena.Character_Ally[i].gameObject.SetActive(true);
                        SceneOption.arena.Character_Ally[i].SetWorldPos(pos);
                        SceneOption.arena.Character_Ally[i].SetCurTeam(Enums.Pirate.Team.Ally);
                        SceneOption.arena.Character_Ally[i].SetCurAi(Enums.CardMeta.AI.Search);
                        Vector2 dir = Vector2.up * 3;
                        SceneOption.arena.Character_Ally[i].OnFire(dir);
                        break;
                    }
                }
                SceneOption.arena.Character_Ally.Remove(PickMyCard);
                allyUseCnt--;
            }
            PickMyCard = null;

            // Selects the next reserve ally so that the following summon has a target even without
            // input from the UI.
            PickFirstCharacter_Arena();

            if (SceneOption.arena.FX_produce != null)
            {
                SceneOption.arena.FX_produce.Stop();
                SceneOption.arena.FX_produce.Play();
            }
            if (SceneOption.arena.FX_produce2 != null)
            {
                SceneOption.arena.FX_produce2.Stop();
                SceneOption.arena.FX_produce2.Play();
            }
        }

        /// <summary>
        /// Picks the first remaining reserve ally, if any. PickMyCard keeps its value when the list
        /// is empty. SetPickMyCard lets the UI choose a different ally.
        /// </summary>
        void PickFirstCharacter_Arena()
        {
            if (SceneOption.arena.Character_Ally == null)
                return;
            foreach (Character cahracter in SceneOption.arena.Character_Ally)
            {
                PickMyCard = cahracter;
                break;
            }

        }

        /// <summary>
        /// Prepares a ship battle. Non-ally characters get their metadata AI. Allies return home
        /// unless already searching, and are flagged for caution, which
        /// BattleStateCharacterSelectCheckEvent requires before a character can be loaded into the
        /// cannon. It then plays charge animations, zooms out, sails toward the enemy and resets
        /// battle values.
        /// </summary>
        public void BattleStateEnter()
        {
            UIManager.Instance.Show<UI.ControllPanel>(); // Debug Panel

            ForcedClear = false;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;

                if (character.GetCurTeam() != Enums.Pirate.Team.Ally)
                {
                    character.SetCurAi(character.metadata.AI);
                }
                else
                {
                    if (character.GetCurAi() != Enums.CardMeta.AI.Search)
                    {
                        character.SetCurAi(Enums.CardMeta.AI.ReturnHome);
                    }
                    character.SetCautionState(true);
                }
            }
            ChargeAnimation(Team.Ally);
            CameraManager.Instance.SetOrthoDestSize(12.0f);
            myShipMoveToEnemy();
            UserDataManager.Instance.BattleSetting();
        }
        /// <summary>
        /// Restores the time scale in case the battle changed it, and hides the battle panels.
        /// </summary>
        void BattleStateExit()
        {
            UIManager.Instance.Hide<UI.ControllPanel>();
            UIManager.Instance.Hide<UI.InGameDeckPanel>();
            Time.timeScale = 1.0f;
        }
        
        /// <summary>
        /// Rearms the end latch and timers and rebuilds the battle panels so that a failed battle
        /// can continue. Normal region battles also restore auto play and the star panel.
        /// </summary>
        public void ResetMissionFail()
        {
            missionEndTime = 0.0f;
            missionEnd = true;
            failUi = false;
            UIManager.Instance.Show<UI.ControllPanel>();
            UI.InGameDeckPanel tmp = UIManager.Instance.Show<UI.InGameDeckPanel>();
            tmp.Init(myShip);
            if(CurMode == Enums.Ingame.GameMode.RegionBattleNormal)
            {
                tmp.ActiveAutoPlay();
                tmp.ShowStarPanel();
            }
        }

        /// <summary>
        /// Colony score: 100% kills with more than 30 s of plunder time left gives 3; 100%
        /// otherwise gives 2; at least 50% gives 1; below that, 0. It returns 0 when the deck panel
        /// is not open.
        /// </summary>
        public int CalcColonyStarPoint()
        {
            UI.InGameDeckPanel tmp;
            if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out tmp) == false)
                return 0;
            if (pvpPercent >= 100)
            {
                if (tmp.GetLeftPlunderTime() > 30f)
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
                    
            }
            if (pvpPercent >= 50)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Runs the end check first, so a battle that has just ended still gets one pass of auto
        /// play, star and kill-percent updates in the same frame.
        /// </summary>
        void BattleStateUpdate()
        {
            ClearCheck();
            AutoPlayUpdate();
            StarUpdate();
            PvpKillPercent();
        }

        void PvpKillPercent()
        {
            UI.InGameDeckPanel tmp;
            if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out tmp))
                pvpPercent = tmp.GetPvpKillPercent();
        }
        /// <summary>
        /// Fewer fired characters earn more stars. Example: with Star1 = 3, Star2 = 5 and Star3 =
        /// 8, firing 4 characters gives 2 stars and firing 9 gives 0. Only normal region battles
        /// with an enemy entry are rated.
        /// </summary>
        void StarUpdate()
        {
            if (SceneOption.RegionBattleNormal == null)
                return;

                if (SceneOption.RegionBattleNormal.CurrentRegionEnemy != null)
                {
                    if (GlobalSave.Instance.GetFireCharacterCnt() <= SceneOption.RegionBattleNormal.CurrentRegionEnemy.Star1)
                    {
                        curStarCnt = 3;
                    }
                    else if (GlobalSave.Instance.GetFireCharacterCnt() <= SceneOption.RegionBattleNormal.CurrentRegionEnemy.Star2)
                    {
                        curStarCnt = 2;
                    }
                    else if (GlobalSave.Instance.GetFireCharacterCnt() <= SceneOption.RegionBattleNormal.CurrentRegionEnemy.Star3)
                    {
                        curStarCnt = 1;
                    }
                    else
                    {
                        curStarCnt = 0;
                    }
                    UI.InGameDeckPanel tmp;
                    if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out tmp))
                    {
                        tmp.SetStarCnt(curStarCnt);
                    }
                }
        }

        /// <summary>
        /// Decides the end of a ship battle. Failure is checked only when the clear condition is
        /// not met. Either outcome plays celebration animations for two seconds before acting, and
        /// the missionEnd latch makes OnFail or OnClear run only once. Any ongoing firing resets
        /// the timer inside IsMissionFail.
        /// </summary>
        void ClearCheck()
        {
            bool missionClear = IsMissionClear();

            if (missionClear == false)
            {
                FailType failtype = IsMissionFail();
                if (failtype != FailType.NotFail)
                {
                    HorayAnimation(Team.Enemy);
                    missionEndTime = missionEndTime + UnityEngine.Time.deltaTime;
                    if (missionEndTime <= 2.0f)
                        return;

                    // missionEnd is true while the battle is live; turning it false makes this
                    // block run once.
                    if (missionEnd == true)
                    {
                        CurIniter.OnFail();
                        missionEnd = false;
                        UIManager.Instance.Hide<UI.ControllPanel>();
                        UIManager.Instance.Hide<UI.InGameDeckPanel>();
                        UIManager.Instance.Hide<UI.InGameHgihkurdPanel>();
                        // PvP modes show no lose panel; their initers report the result instead.
                        if(CurMode != GameMode.RegionReplayPVP && CurMode != GameMode.RegionBattlePVP)
                        {
                            UI.UILose tmp = UIManager.Instance.Show<UI.UILose>();
                            if (CurMode == GameMode.PlunderSearch
                                || CurMode == GameMode.PlunderTreasure
                                || CurMode == GameMode.RegionBattlePVP)
                            {
                                failtype = FailType.Fail;
                            }
                            tmp.InitFail(failtype);
                        }
                       
                    }

                    return;
                }
            }
            // ForcedClear counts only when IsMissionFail reported NotFail above, because a failure
            // returns first.
            if (missionClear == true || ForcedClear == true)
            {
                HorayAnimation(Team.Ally);
                MvpCharacter();
                missionEndTime = missionEndTime + UnityEngine.Time.deltaTime;
                if (missionEndTime <= 2.0f)
                    return;

                if (missionEnd == false)
                    return;

                UIManager.Instance.Hide<UI.ControllPanel>();
                UIManager.Instance.Hide<UI.InGameHgihkurdPanel>();
                CurIniter.OnClear();
                UIManager.Instance.Hide<UI.InGameDeckPanel>();
                missionEnd = false;
            }
        }

        /// <summary>
        /// Frames the camera on the active character with the most kills. The comparison uses
        /// &gt;=, so ties go to the later character in the list, and with all counts at zero the
        /// last active character is chosen.
        /// </summary>
        void MvpCharacter()
        {
            int mvpCnt = 0;
            Character mvpChar = null;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;

                if (character.GetkillCount() >= mvpCnt)
                {
                    mvpChar = character;
                    mvpCnt = character.GetkillCount();
                }

            }
            if (mvpChar != null)
            {
                CameraManager.Instance.orthoDestSize = 5.2f;
                var Pos = mvpChar.GetWorldPos();
                CameraManager.Instance.SetDesirePos2(Pos, 3.0f);
            }
        }
        
        /// <summary>
        /// Each character of the team loops one of three celebration animations chosen by its
        /// random animation type modulo 3. It then faces its own position, so it stops turning
        /// toward anything else.
        /// </summary>
        void HorayAnimation(Team team)
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.GetCurTeam() != team)
                    continue;



                int rnd = character.GetRandAnimationType() % 3;
                if (rnd == 0)
                {
                    character.ForcedAnimation("StayAction_Horay", true, 1.0f);
                }
                else if (rnd == 1)
                {
                    character.ForcedAnimation("StayAction_Dance1", true, 1.0f);
                }
                else if (rnd == 2)
                {
                    character.ForcedAnimation("StayAction_Dance2", true, 1.0f);
                }

                character.SetNextDirection(character.GetWorldPos());
            }
        }
        /// <summary>
        /// Only characters whose random animation type is divisible by 3 play the rush animation,
        /// about a third of the team; the rest keep their current animation.
        /// </summary>
        void ChargeAnimation(Team team)
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.GetCurTeam() != team)
                    continue;



                int rnd = character.GetRandAnimationType() % 3;
                if (rnd == 0)
                {
                    character.ForcedAnimation("StayAction_Rush", true, 1.0f);
                }
            }
        }


        /// <summary>
        /// Returns NotFail while anything can still change the outcome. Otherwise it returns a
        /// specific reason, chosen in order of precedence.
        /// </summary>
        FailType IsMissionFail()
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;

                // Any active character still in flight postpones every failure and restarts the
                // two-second end delay.
                if (character.GetIsFiring())
                {
                    missionEndTime = 0.0f;
                    return FailType.NotFail;
                }

            }



            // Coin maps never fail here; they end through IsMissionClear.
            if (enemyShip.GetMapType() == Enums.Ingame.MapType.Coin)
            {
                return FailType.NotFail;
            }
            
            // Timed modes fail as soon as the deck panel's plunder time reaches zero.
            if(CurMode == GameMode.PlunderSearch
                || CurMode == GameMode.RegionBattlePVP
                || CurMode == GameMode.RegionReplayPVP)
            {
                UI.InGameDeckPanel tmp;
                if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out tmp))
                {
                    if (tmp.GetLeftPlunderTime() <= 0)
                    {
                        return FailType.Fail;
                    }
                }
            }
            // An ally counts as alive when it is active and not imprisoned.
            bool isAllyDead = true;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;
                if (character.GetCurTeam() == Team.Ally)
                {
                    if (character.GetIsPrision())
                        continue;
                    isAllyDead = false;

                }

            }
            // A boil trap in its active animation also keeps the battle going, as if an ally were
            // still alive.
            for (int i = 0; i < MapObjectManager.Instance.mapObjList.Count; ++i)
            {
                MapObject mapObject = MapObjectManager.Instance.mapObjList[i];
                if (mapObject == null)
                    continue;

                if (mapObject.GetType() != typeof(MapObject_Boil))
                    continue;

                MapObject_Boil mapObject_Boil = mapObject.GetComponent<MapObject_Boil>();
                if (mapObject_Boil == null)
                {
                    continue;
                }
                if (mapObject_Boil.spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_2_Trap_Active) == 0)
                {
                    isAllyDead = false;
                }
            }

            // With no ally left, the first unmet condition is reported as a hint: free hire slots,
            // free boarding slots, unequipped items, boarding characters below the level expected
            // for the user level, then a user level of at most 5. Plain Fail comes last.
            if (isAllyDead == true)
            {
                Metadata.Ship playerBoard = TableDataManager.GetMetadata<Metadata.Ship>(myShip.GetBaseShipTable());
                if (playerBoard.PiratesLimit > UserDataManager.Instance.CharacterDatas.Count)
                {
                    return FailType.NeedHire;
                }

                 if (playerBoard.PiratesLimit > UserDataManager.Instance.BoardingCharacterDatas.Count)
                {
                    return FailType.NeedBoardPireates;
                }

                if (UserDataManager.Instance.ItemDatas.Count > 0)
                {
                    return FailType.NeedEquipWeapon;
                }

                // UserLevel - 1 is used as the metadata key for the current level's expected
                // pirate level.
                Metadata.UserLevel currentShipLvMeta =
                TableDataManager.GetMetadata<Metadata.UserLevel>(UserDataManager.Instance.UserLevel-1);
                foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> kvp in UserDataManager.Instance.BoardingCharacterDatas)
                {

                    if (kvp.Value.Data.Level < currentShipLvMeta.PiratesLv)
                    {
                        return FailType.NeedLevelUp;
                    }
                }

                if(UserDataManager.Instance.UserLevel <= 5)
                {
                    return FailType.NeedEpicHire;
                }


                return FailType.Fail;
            }
            // Counts characters on the enemy ship's stage whose team is Ally and who are not
            // imprisoned; the result feeds the gunpowder check below.
            bool isEnemyDead = true;
            foreach (Character character in enemyShip.naviStage.charactersInNaviStage)
            {
                if (character == null)
                    continue;
                if (character.GetCurTeam() == Team.Ally)
                {
                    if (character.GetIsPrision())
                        continue;
                    isEnemyDead = false;
                    break;
                }
            }

            // Outside region PvP, the battle fails when less than 100 gunpowder remains and no
            // such character is on the enemy ship.
            if (
                CurMode != GameMode.RegionBattlePVP
                && CurMode != GameMode.RegionReplayPVP
                && UserDataManager.Instance.GunpowderCost < 100
                && isEnemyDead == true)
            {
                return FailType.NotEnoughGunpowder;
            }
            missionEndTime = 0.0f;
            return FailType.NotFail;
        }


        /// <summary>
        /// Battle maps are cleared when no active, free enemy remains. Coin maps are cleared at
        /// once when no coin object is left; otherwise they end when another shot is impossible
        /// (gunpowder under 100 or an empty ship stage) and nothing is in flight. Map types other
        /// than Battle and Coin report clear.
        /// </summary>
        bool IsMissionClear()
        {
            if (isClearBlock == true)
            {
                return false;
            }
            if (enemyShip.GetMapType() == Enums.Ingame.MapType.Battle)
            {
                foreach (Character character in CharacterManager.Instance.CharacterList)
                {
                    if (character == null)
                        continue;
                    if (character.gameObject.activeSelf == false)
                        continue;
                    if (character.GetCurTeam() == Team.Enemy)
                    {
                        if (character.GetIsPrision())
                            continue;
                        return false;
                    }
                }
            }
            else
            if (enemyShip.GetMapType() == Enums.Ingame.MapType.Coin)
            {
                bool isCoinClear = true;

                for (int i = 0; i < MapObjectManager.Instance.mapObjList.Count; ++i)
                {
                    MapObject mapObject = MapObjectManager.Instance.mapObjList[i];
                    if (mapObject == null)
                        continue;
                    MapObject_Coin mapObjectCoin = mapObject.GetComponent<MapObject_Coin>();
                    if (mapObjectCoin == null)
                        continue;
                    isCoinClear = false;

                }
                if (isCoinClear == true)
                    return true;

                // A further shot is still possible, so the coin round continues.
                if (UserDataManager.Instance.GunpowderCost >= 100
                    && myShip.naviStage.charactersInNaviStage.Count > 0)
                {
                    return false;
                }

                foreach (Character character in CharacterManager.Instance.CharacterList)
                {
                    if (character == null)
                    {
                        continue;
                    }
                    if (character.gameObject.activeSelf == false)
                    {
                        continue;
                    }
                    if (character.GetIsFiring())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Loads a selected character into the cannon only if BattleStateEnter flagged it for
        /// caution; otherwise the selection is refused.
        /// </summary>
        bool BattleStateCharacterSelectCheckEvent(Character character)
        {
            if (character.GetCautionState() == false)
                return false;

            myShip.CharacterCannon.MsgLoadCharacter(character);
            return true;
        }

        /// <summary>
        /// Moves the player's ship to x -10 and centres the camera between the two home positions.
        /// Example: ship lengths 20 and 16 give a standardWidth of 18, an enemy home at x 18 and a
        /// camera at x 4. Point cannon mode instead centres on the enemy ship at ortho size 9.
        /// </summary>
        public void myShipMoveToEnemy()
        {
            float standardWidth = (enemyShip.GetShipLength() + myShip.GetShipLength()) * 0.5f;

            Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, (-2.15f));
            Vector2 myHomePos = new Vector2((-10.0f), (-2.15f));

            myShip.SetDestPos(myHomePos);

            Vector2 cameraPos = (enemyHomePos + myHomePos) * 0.5f;
            CameraManager.Instance.SetDesirePos2(cameraPos, 3.0f);

            if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Point)
            {
                cameraPos = new Vector2(enemyShip.transform.position.x, (-2.15f));
                CameraManager.Instance.SetOrthoDestSize(9.0f);
                CameraManager.Instance.SetDesirePos2(cameraPos, 3.0f);
            }
        }
        /// <summary>
        /// Converts the computed launch into the cannon's integer message format by scaling power
        /// and angle by 100; 12.34 becomes 1234.
        /// </summary>
        public void AutoCharacterFireToTarger(Vector2 targetPos, CharacterCannon cannon)
        {
            Util.Math.FireInfo fireInfo = Util.Math.GetFireInfoFromTowPos(cannon.transform.position, targetPos);
            cannon.MsgFireCharacter((int)(fireInfo.PowerMag * 100.0f), (int)(fireInfo.Angle * 100.0f), 0, 0);
        }

        /// <summary>
        /// Samples vertical lines across the middle 80% of the enemy ship, 1.5 units apart, and
        /// fires at a random point where one crosses the ship's navigation line. Example: length 10
        /// gives x offsets -4, -2.5, -1, 0.5, 2 and 3.5. If no line crosses, nothing is fired.
        /// </summary>
        public void SmartShoot_AutoPos()
        {
            if (enemyShip == null)
                return;

            List<Vector2> searchList = new List<Vector2>();
            ShipObject targetship = enemyShip.GetBaseShip();
            float gap = 1.5f;
            float size = targetship.GetLength() * 0.4f;
            for (float i = -size; i < size; i += gap)
            {
                Vector3 s = new Vector3(i, -100, 0) + targetship.transform.position;
                Vector3 e = new Vector3(i, 100, 0) + targetship.transform.position;
                Vector2 inter = new Vector2();
                if (targetship.NaviLine.GetInteraction(s, e, ref inter, false) == true)
                {
                    Vector2 temp = new Vector2();
                    temp.x = inter.x;
                    temp.y = inter.y;

                    searchList.Add(temp);
                }
            }

            if (searchList.Count <= 0)
            {
                return;
            }

            int searchCnt = Util.Random.IRange(0, searchList.Count);

            AutoCharacterFireToTarger(searchList[searchCnt], myShip.CharacterCannon);
        }

        /// <summary>
        /// Chooses the enemy-stage character with the lowest priority score that is not on the
        /// shooter's team, fires at it and marks it so that later shots spread out. With no
        /// candidate, nothing is fired.
        /// </summary>
        public void SmartShoot_to_Character(Character myChar)
        {
            if (enemyShip == null)
                return;

            int minCnt = 99999;
            Vector2 minPos = Vector2.zero;
            Character minChar = null;
            // 타겟 선정
            Character tempChar = null;
            for (int i = 0; i < enemyShip.naviStage.charactersInNaviStage.Count; ++i)
            {
                tempChar = enemyShip.naviStage.charactersInNaviStage[i];
                if (tempChar == null)
                    continue;
                if (tempChar.GetCurTeam() == myChar.GetCurTeam())
                    continue;

                // 캐릭터 상성 체크
                int pri = 0;
                // A class matchup rate of 0 adds 10 + 80 = 90, a rate below 1 adds 80, and a rate
                // of 1 or more adds nothing. Each earlier pick adds its AutoTargetPoint, and
                // higher positions subtract their y, so a favourable, unvisited, high target
                // scores lowest.
                float attackRate = Util.Math.CalcAttacRate(myChar.metadata.Class, tempChar.metadata.Class);
                if (attackRate == 0)
                {
                    pri += 10;
                }
                if (attackRate < 1.0f) 
                {
                    pri += 80;
                }
                pri += tempChar.AutoTargetPoint;
                pri -= (int)tempChar.GetWorldPos().y;
                  
                if (pri < minCnt)
                {
                        minCnt = pri;
                        // A character on a navigation sector is aimed at through its ground
                        // position; otherwise its world position is used.
                        NaviSector sector = tempChar.GetCurSector();
                        if (sector != null)
                        {
                            minChar = tempChar;
                            minPos = tempChar.curGroundPos;
                        }
                        else
                        {
                            minChar = tempChar;
                            minPos = tempChar.GetWorldPos();

                        }
                }
            }

            // The aim point is one unit below the target.
            minPos.y -= 1;

            if (minChar != null)
            {
                // Adding 30 makes the same target less likely on the next automatic shot.
                minChar.AutoTargetPoint += 30;
                AutoCharacterFireToTarger(minPos, myShip.CharacterCannon);
            }
        }

        public bool GetIsAutoPlay()
        {
            return onAutoPlay;
        }

        /// <summary>
        /// With the default period of 10, the timer starts at 7, so the first automatic shot comes
        /// after about 3 s.
        /// </summary>
        public void AutoPlayInit()
        {
            AutoFireTime = AutoFirePeriod - 3;
        }
        /// <summary>
        /// Handles the inspector test shot first. Super auto play then forces auto on and closes a
        /// lose panel after 3 s. Shooting and camera work are skipped while an end delay is
        /// running, which is when missionEndTime is above zero.
        /// </summary>
        public void AutoPlayUpdate()
        {
            if(tempAutoFire == true)
            {
                AutoCharacterFireToTarger(targetPos, myShip.CharacterCannon);
                tempAutoFire = false;
            }
            if (GlobalSave.Instance.SuperAutoPlay == true)
            {
                AutoPlayPanel autoPanel;
                if (UIManager.Instance.TryGetPanel<AutoPlayPanel>(out autoPanel) == false)
                {
                    UIManager.Instance.Show<AutoPlayPanel>();
                }
                onAutoPlay = true;
                UI.UILose tmpPanel;
                if (UIManager.Instance.TryGetPanel<UI.UILose>(out tmpPanel) == true)
                {
                    loseTime = loseTime + Time.deltaTime;
                    if (loseTime < 3.0f)
                    {
                        return;
                    }
                    loseTime = 0.0f;
                    tmpPanel.OnClose();
                    return;
                }

            }

            if (onAutoPlay == false)
                return;

            // A running end delay means the battle is being decided, so no new shots are taken.
            if(missionEndTime > 0.0f)
                return;

        
            AutoShoot();
            AutoCamera();
        }

        public void OnAutoPlay()
        {
            onAutoPlay = !onAutoPlay;
        }
        public void SetAutoPlay(bool auto)
        {
            onAutoPlay = auto;
        }

        [SerializeField]
        float AutoFirePeriod = 10.0f;
        float AutoFireTime = 2.0f;
        [SerializeField]
        int AutoShootPower = 2000;
        [SerializeField]
        int AutoShootAngle = 5000;
        [SerializeField]
        float AutoCamPeriod = 5.0f;
        int AutoCamTargetIndex = 0;
        Character CamTarget;
        float AutoCamTime = 0.0f;
        /// <summary>
        /// Follows the current target at ortho size 6.5 unless a cannon camera event is running.
        /// Without a target it chooses one at once; otherwise it changes target every AutoCamPeriod
        /// seconds. Candidates are the enemy-stage characters whose team is Ally and who are not
        /// imprisoned.
        /// </summary>
        void AutoCamera()
        {
            if (CameraManager.Instance.IsCamFireEvent == true)
                return;
            if (CamTarget != null)
            {
                Vector2 CamPos = CamTarget.GetWorldPos();
                CameraManager.Instance.SetDesirePos2(CamPos, 3.0f);
                CameraManager.Instance.orthoDestSize = 6.5f;
            }
            else
            {
                // Setting the timer to the full period forces a new target on this frame.
                AutoCamTime = AutoCamPeriod;
            }
            AutoCamTime += Time.deltaTime;
            if (AutoCamTime < AutoCamPeriod)
            {
                return;
            }
            AutoCamTime = 0.0f;
            List<Character> ress = new List<Character>();
            for (int i = 0; i < enemyShip.naviStage.charactersInNaviStage.Count; ++i)
            {
                Character character = enemyShip.naviStage.charactersInNaviStage[i];
                if (character == null)
                    continue;
                if (character.GetCurTeam() != Team.Ally)
                    continue;
                if (character.GetIsPrision())
                    continue;
                ress.Add(character);
            }
            if (ress.Count <= 0)
            {
                return;
            }
            if (ress.Count >= AutoCamTargetIndex - 1)
            {
                AutoCamTargetIndex = 0;
            }
            CamTarget = ress[AutoCamTargetIndex];

        }
        float loseTime = 0.0f;
        /// <summary>
        /// With at least 100 gunpowder and every AutoFirePeriod seconds, loads the ally with the
        /// highest attack plus HP from the player's stage and aims at the best enemy. The camera
        /// zooms out and its timer resets even when no ally is found.
        /// </summary>
        void AutoShoot()
        {
            if (UserDataManager.Instance.GunpowderCost < 100)
                return;

            AutoFireTime += UnityEngine.Time.deltaTime;

            if (AutoFireTime <= AutoFirePeriod)
            {
                return;
            }
            AutoFireTime = 0.0f;
            Character ress = null;
            for (int i = 0; i < myShip.naviStage.charactersInNaviStage.Count; ++i)
            {
                Character character = myShip.naviStage.charactersInNaviStage[i];
                if (character == null)
                    continue;
                if (character.GetCurTeam() != Team.Ally)
                    continue;

                if (ress == null)
                {
                    ress = character;
                }
                else
                {
                    if ((character.Data.GetDisplayAttack() + character.Data.GetDisplayHP()) > (ress.Data.GetDisplayAttack() + ress.Data.GetDisplayHP()))
                    {
                        ress = character;
                    }
                }
            }
            CameraManager.Instance.orthoDestSize = 10.5f;
            AutoCamTime = 0;
            if (ress == null)
            {
                return;
            }
            myShip.CharacterCannon.MsgLoadCharacter(ress);
            SmartShoot_to_Character(ress);
        }


        /// <summary>
        /// Block has no scene behaviour. The logbook flow enters it so that the battle and free
        /// updates stop while the logbook panels are shown.
        /// </summary>
        void BlockStateEnter()
        {
        }

        void BlockStateExit()
        {
        }

        void BlockStateUpdate()
        {
        }

        /// <summary>
        /// Zoom per unit of character spread, shared by the arena, colosseum and ground cameras;
        /// camMin is the zoom when all characters stand together.
        /// </summary>
        [SerializeField]
        float camColoRate = 0.2f;
        [SerializeField]
        float camMin = 4.0f;


        /// <summary>
        /// Remaining summons per side. The colosseum and arena enter handlers reset them to 8,
        /// capped at the number of characters available.
        /// </summary>
        int allyUseCnt = 8;
        int enemyUseCnt = 8;

        /// <summary>
        /// The ally chosen for the next summon, set by the UI through SetPickMyCard or by the
        /// pick-first helpers.
        /// </summary>
        Character PickMyCard;
        public void SetPickMyCard(Character card)
        {
            PickMyCard = card;
        }

        public Character GetPickMyCard()
        {
            return PickMyCard;
        }
        /// <summary>
        /// Both cooldowns start at -1, so with the 2 s SummonCoolTime the first summons come 3 s
        /// in. Arena enemies use SummonCoolTime_Arena (0.2 s) instead.
        /// </summary>
        float allyCoolTime = -1.0f;
        float enemyCoolTime = -1.0f;
        float SummonCoolTime = 2.0f;
        float SummonCoolTime_Arena = 0.2f;
        /// <summary>
        /// Counters the opponent's side in the colosseum. It reads the class of the first active
        /// enemy, defaulting to Sword, and among the hidden, living enemy characters picks the
        /// strongest one whose matchup rate is no worse than the current pick's. It launches that
        /// character from point 2 or 4 and moves its deck entry to usedDeck.
        /// </summary>
        void PickEnemyDeck()
        {
            if (SceneOption.colo.colosseumDeck.Count <= 0)
                return;
            Enums.CardMeta.ClassType type = ClassType.Sword;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;
                if (character.GetCurTeam() != Team.Enemy)
                    continue;

                type = character.metadata.Class;
                break;

            }

            int minPower = -1;
            float minRate = -10.0f;
            if (startEnemyPos == 2)
                startEnemyPos = 4;
            else
                startEnemyPos = 2;
            Vector2 pos = Vector2.zero;
            Vector2 gpos = Vector2.zero;
            foreach (MapObject map in MapObjectManager.Instance.mapObjList)
            {
                if (map.GetMapObjNumber() == startEnemyPos)
                {
                    pos = map.GetPos();
                    gpos = map.GetWorldPos();
                }
            }
            float maxPower = 0;
            for (int i = 0; i < SceneOption.colo.Character_Enemy.Count; ++i)
            {
                if (SceneOption.colo.Character_Enemy[i] == null)
                    continue;
                if (SceneOption.colo.Character_Enemy[i].gameObject.activeSelf == true)
                    continue;

                if (SceneOption.colo.Character_Enemy[i].IsLive == false)
                    continue;

                // minRate rises to each accepted candidate's rate, so a later candidate needs both
                // a rate at least as high and a higher attack plus HP to replace the pick.
                float rate = Util.Math.CalcAttacRate(SceneOption.colo.Character_Enemy[i].metadata.Class, type);
                if (rate >= minRate)
                {
                    if ((SceneOption.colo.Character_Enemy[i].Data.GetDisplayAttack() + SceneOption.colo.Character_Enemy[i].Data.GetDisplayHP()) > maxPower)
                    {
                        minPower = i;
                        minRate = rate;
                        maxPower = SceneOption.colo.Character_Enemy[i].Data.GetDisplayAttack() + SceneOption.colo.Character_Enemy[i].Data.GetDisplayHP();
                    }
                }
            }
            if (minPower != -1)
            {
                Character newChar = SceneOption.colo.Character_Enemy[minPower];
                newChar.gameObject.SetActive(true);
                newChar.SetWorldPos(gpos);
                newChar.SetCurTeam(Enums.Pirate.Team.Enemy);
                newChar.SetCurAi(Enums.CardMeta.AI.Search);
                Vector2 dir = Vector2.left * 8 + Vector2.up * 4;
                newChar.OnFire(dir);
                SceneOption.colo.Character_Enemy.Remove(newChar);
                for (int i = 0; i < SceneOption.colo.colosseumDeck.Count; i++)
                {
                    if (newChar.GetUID() == SceneOption.colo.colosseumDeck[i].UID)
                    {
                        SceneOption.colo.usedDeck.Add(SceneOption.colo.colosseumDeck[i]);
                        SceneOption.colo.colosseumDeck.Remove(SceneOption.colo.colosseumDeck[i]);
                        enemyUseCnt--;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Colosseum ally summon from point 1 or 3. The picked reserve character is activated,
        /// launched right and up, removed from the reserve and counted against allyUseCnt; the next
        /// pick is then chosen.
        /// </summary>
        void SummonAllyDeck()
        {
            if (SceneOption.colo.Character_Ally.Count <= 0)
                return;

            if (startAllyPos == 1)
                startAllyPos = 3;
            else
                startAllyPos = 1;
            Vector2 pos = Vector2.zero;
            Vector2 gpos = Vector2.zero;
            foreach (MapObject map in MapObjectManager.Instance.mapObjList)
            {
                if (map.GetMapObjNumber() == startAllyPos)
                {
                    pos = map.GetWorldPos();
                    gpos = map.GetPos();
                }
            }
            if (PickMyCard != null)
            {
                for (int i = 0; i < SceneOption.colo.Character_Ally.Count; i++)
                {
                    if (SceneOption.colo.Character_Ally[i] == PickMyCard)
                    {
                        SceneOption.colo.Character_Ally[i].gameObject.SetActive(true);
                        SceneOption.colo.Character_Ally[i].SetWorldPos(pos);
                        SceneOption.colo.Character_Ally[i].SetCurTeam(Enums.Pirate.Team.Ally);
                        SceneOption.colo.Character_Ally[i].SetCurAi(Enums.CardMeta.AI.Search);
                        Vector2 dir = Vector2.right * 8 + Vector2.up * 4;
                        SceneOption.colo.Character_Ally[i].OnFire(dir);
                        break;
                    }
                }
                SceneOption.colo.Character_Ally.Remove(PickMyCard);
                allyUseCnt--;
            }
            PickMyCard = null;

            PickFirstCharacter();

        }
        /// <summary>
        /// Two-second end timer shared by the battle, colosseum and arena end checks.
        /// </summary>
        float missionEndTime = 0.0f;
        /// <summary>
        /// True while a match is live. Setting it false freezes the colosseum and arena updates and
        /// makes ClearCheck skip its result block.
        /// </summary>
        bool missionEnd = true;
        /// <summary>
        /// Shows the colosseum panels, hides the player's ship, resets the battle values, picks the
        /// first ally, and caps both sides' summon counts at 8 and at the number of characters each
        /// side has.
        /// </summary>
        public void ColosseumStateEnter()
        {
            UIManager.Instance.Show<UI.ControllPanel>(); // Debug Panel
            UI.InGameDeckPanel tmp = UIManager.Instance.Show<UI.InGameDeckPanel>();
            tmp.InitColosseum(SceneOption.colo.enemyNick, 4);
            tmp.ShowDeck();
            tmp.ActiveAutoPlay();

            ForcedClear = false;
            myShip.gameObject.SetActive(false);
            CameraManager.Instance.SetOrthoDestSize(12.0f);
            UserDataManager.Instance.BattleSetting();
            
            PickFirstCharacter();
            allyUseCnt = 8;
            if (SceneOption.colo.Character_Ally != null)
            {
                if (allyUseCnt > SceneOption.colo.Character_Ally.Count)
                {
                    allyUseCnt = SceneOption.colo.Character_Ally.Count;
                }
            }
            enemyUseCnt = 8;
            if (enemyUseCnt > SceneOption.colo.colosseumDeck.Count)
            {
                enemyUseCnt = SceneOption.colo.colosseumDeck.Count;
            }

        }
        /// <summary>
        /// Selects the first reserve ally as the next summon, if any remain.
        /// </summary>
        void PickFirstCharacter()
        {
            if (SceneOption.colo.Character_Ally == null)
                return;

            foreach (Character cahracter in SceneOption.colo.Character_Ally)
            {
                PickMyCard = cahracter;
                break;
            }

        }
        #region GroudBattleState

        /// <summary>
        /// Hides the colosseum panels and asks the user data to refresh the boarding characters,
        /// which the colosseum presets may have replaced.
        /// </summary>
        void ColosseumStateExit()
        {
            UIManager.Instance.Hide<UI.ControllPanel>();
            UIManager.Instance.Hide<UI.InGameDeckPanel>();
            UserDataManager.Instance.OnRefreshBordingCharacters();
        }

        /// <summary>
        /// Colosseum loop, which stops once missionEnd is false. It frames all active characters,
        /// ends the match two seconds after one side has no character on the field and none left to
        /// send, and tops each side up to two fighters every 2 s.
        /// </summary>
        void ColosseumStateUpdate()
        {
            if (false == missionEnd)
            {
                return;
            }
            int allyCount = 0;
            int enemyCount = 0;
            Vector2 camAvgPos = Vector2.zero;
            int cntTemp = 0;
            Vector2 camMaxPos = new Vector2(-9999,-9999);
            Vector2 camMinPos = new Vector2(9999, 9999);
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;
                if (character.GetCurTeam() == Team.Enemy)
                {

                    enemyCount++;
                }
                if (character.GetCurTeam() == Team.Ally)
                {

                    allyCount++;
                }
                camAvgPos = camAvgPos + character.GetWorldPos();
                cntTemp++;

                if(camMaxPos.x < character.GetWorldPos().x)
                {
                    camMaxPos.x = character.GetWorldPos().x;
                }
                if (camMaxPos.y < character.GetWorldPos().y)
                {
                    camMaxPos.y = character.GetWorldPos().y;
                }
                if (camMinPos.x > character.GetWorldPos().x)
                {
                    camMinPos.x = character.GetWorldPos().x;
                }
                if (camMinPos.y > character.GetWorldPos().y)
                {
                    camMinPos.y = character.GetWorldPos().y;
                }
            }

            // Same zoom rule as the arena, 0.2 per unit of spread plus 4, but capped only at 12
            // with no minimum.
            if (cntTemp != 0)
            {
                Vector2 camRange = camMaxPos - camMinPos;
                CameraManager.Instance.orthoDestSize = camRange.magnitude * camColoRate + camMin;
                if (CameraManager.Instance.orthoDestSize > 12.0f)
                {
                    CameraManager.Instance.orthoDestSize = 12.0f;
                }
                camAvgPos = camAvgPos / cntTemp;
                CameraManager.Instance.SetDesirePos2(camAvgPos, 0.8f);
            }
            // The opponent running out is checked first, so if both sides are exhausted in the
            // same frame the match is a win.
            if (enemyCount == 0)
            {
                if (SceneOption.colo.colosseumDeck.Count <= 0 || enemyUseCnt <= 0)
                {
                    missionEndTime = missionEndTime + UnityEngine.Time.deltaTime;
                    if (missionEndTime <= 2.0f)
                        return;

                    Clear(true);
                    return;
                }
            }
            if (allyCount == 0)
            {
                if (SceneOption.colo.Character_Ally.Count <= 0 || allyUseCnt <= 0)
                {
                    missionEndTime = missionEndTime + UnityEngine.Time.deltaTime;
                    if (missionEndTime <= 2.0f)
                        return;


                    Clear(false);

                    return;
                }
            }

            allyCoolTime = allyCoolTime + Time.deltaTime;
            enemyCoolTime = enemyCoolTime + Time.deltaTime;
            if(allyCount<2 && allyUseCnt > 0 && allyCoolTime> SummonCoolTime)
            {
                SummonAllyDeck();
                allyCoolTime = 0;
            }
            if (enemyCount < 2 && enemyUseCnt > 0 && enemyCoolTime > SummonCoolTime)
            {
                PickEnemyDeck();
                enemyCoolTime = 0;
            }

            UI.InGameDeckPanel deckPanel;
            if(UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out deckPanel) == true)
            {
                deckPanel.ColosseumUpdate(allyUseCnt, enemyUseCnt);

                if(allyUseCnt <= 0)
                {
                    deckPanel.SetGunpowder(0);
                }
            }
                

        }
        /// <summary>
        /// Ends a colosseum match. Ranked matches send the result to the server; exhibitions show
        /// the win or lose panel locally. Either way missionEnd is cleared, which stops
        /// ColosseumStateUpdate.
        /// </summary>
        public void Clear(bool isWin)
        {
            if (SceneOption.colo.isExhibition == false)
            {
                Galrolio.Network.Write(new Message.Module.Colosseum.Clear() { Win = isWin }, true);
            }
            else
            {
                UIManager.Instance.Hide<UI.ControllPanel>();
                UIManager.Instance.Hide<UI.InGameDeckPanel>();
                if (isWin == false)
                {
                    UI.UILose tmp = UIManager.Instance.Show<UI.UILose>();
                    tmp.InitFail(FailType.Fail);
                }
                else
                {
                    UI.Clear.ClearPanel tmp = UIManager.Instance.Show<UI.Clear.ClearPanel>();
                    tmp.Init(null, null, 0, 0, 0);
                }
            }
            missionEnd = false;
        }
        #endregion

        #region DanceState

        /// <summary>
        /// Running time of the last queued note, in seconds of DanceTime.
        /// </summary>
        float PlusTime = 0.0f;
        /// <summary>
        /// Queues a note at an absolute time t and makes t the base for later relative notes. Each
        /// ally note adds 10 to the maximum score.
        /// </summary>
        public void AddDanceNote(float t, bool isL, Enums.Pirate.Team team)
        {
            PlusTime = t;
            DanceNote node = new DanceNote();
            node.Init(t, isL, team);
            queDanceNote.Enqueue(node);
            if (team == Team.Ally)
            {
                maxScore += 10;
            }


        }

        /// <summary>
        /// Queues a note plus seconds after the previous one.
        /// </summary>
        public void AddDanceNotePlus(float plus, bool isL, Enums.Pirate.Team team)
        {
            PlusTime += plus;
            DanceNote node = new DanceNote();
            node.Init(PlusTime, isL, team);
            queDanceNote.Enqueue(node);
            if (team == Team.Ally)
            {
                maxScore += 10;
            }
        }
        /// <summary>
        /// Queues the player's answer to the enemy phrase: a your-turn marker 2 × NoteSpeed later,
        /// a copy of every queued enemy note shifted by the marker's time, and a neutral result
        /// marker 2 × NoteSpeed after the last copy. Example: speed 0.5 with enemy notes at 0.5,
        /// 1.0 and 1.5 gives the marker at 2.5, ally notes at 3.0, 3.5 and 4.0, and the result at
        /// 5.0, with a maximum score of 30.
        /// </summary>
        public void AutoAllyNote()
        {
            AddDanceNotePlus(NoteSpeed * 2.0f, false, Team.All); // your turn

            List<DanceNote> enemyNotes = new List<DanceNote>();
            foreach (var node in queDanceNote)
            {
                if (node.teamNum == Team.Enemy)
                    enemyNotes.Add(node);
            }

            float startOffset = PlusTime;
            foreach (var node in enemyNotes)
            {
                AddDanceNote(node.startTime + startOffset, node.isLeft, Team.Ally);

            }

            AddDanceNotePlus(NoteSpeed * 2, false, Team.Neutral);
        }

        [SerializeField]
        float NoteSpeed = 0.4f;
        [SerializeField]
        int mytotalScore = 0;
        [SerializeField]
        int maxScore = 0;
        /// <summary>
        /// Notes sorted by start time, since they are queued in time order; only the head note is
        /// tested each frame.
        /// </summary>
        Queue<DanceNote> queDanceNote = new Queue<DanceNote>();

        /// <summary>
        /// Starts a new round. It picks a note interval from 0.45 to 0.9 s, resets the scores and
        /// the clock, then queues one of eight enemy phrases of three to five notes (each with a
        /// chance of 10 in 80) followed by the player's answer.
        /// </summary>
        void CreateNote()
        {
            int temp = Util.Random.IRange(0, 8);
            switch (temp)
            {
                case 1:
                    NoteSpeed = 0.8f;
                    break;
                case 2:
                    NoteSpeed = 0.7f;
                    break;
                case 3:
                    NoteSpeed = 0.6f;
                    break;
                case 4:
                    NoteSpeed = 0.55f;
                    break;
                case 5:
                    NoteSpeed = 0.5f;
                    break;
                case 6:
                    NoteSpeed = 0.45f;
                    break;
                case 7:
                    NoteSpeed = 0.9f;
                    break;
                default:
                    NoteSpeed = 0.8f;
                    break;
            }

            // Faster notes speed up the ship dance animation proportionally. Example: a 0.5 s
            // interval gives 0.8 / 0.5 = 1.6; intervals of 0.8 s or more play at 1.0.
            if (NoteSpeed < 0.8f)
            {
                shipAniSpeed = 0.8f / NoteSpeed;
            }
            else
            {
                shipAniSpeed = 1.0f;
            }

            mytotalScore = 0;
            maxScore = 0;
            DanceTime = 0.0f;
            int rnd = Util.Random.IRange(0, 80);
            if(rnd < 10)
            {
                AddDanceNote(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AutoAllyNote();
            }
            else if (rnd < 20)
            {
                AddDanceNote(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AutoAllyNote();
            }
            else if (rnd < 30)
            {
                AddDanceNote(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AutoAllyNote();
            }
            else if (rnd < 40)
            {
                AddDanceNote(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AutoAllyNote();
            }
            else if (rnd < 50)
            {
                AddDanceNote(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AutoAllyNote();
            }
            else if (rnd < 60)
            {
                AddDanceNote(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, true, Team.Enemy);
                AutoAllyNote();
            }
            else if (rnd < 70)
            {
                AddDanceNote(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AutoAllyNote();
            }
            else
            {
                AddDanceNote(NoteSpeed, true, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AddDanceNotePlus(NoteSpeed, false, Team.Enemy);
                AutoAllyNote();
            }
        }
        /// <summary>
        /// Hides the deck panel and arms note generation; the first round is created on the next
        /// update because the queue is empty.
        /// </summary>
        void DanceStateEnter()
        {
            UIManager.Instance.Hide<UI.InGameDeckPanel>();

            DanceTime = 0.0f;

            DanceStart = true;
        }
        void DanceStateExit()
        {

        }
        /// <summary>
        /// Scores the head note for a left input and plays the player's ship dance with that score.
        /// </summary>
        public void DanceLeft()
        {
            int Score = CurNoteCheck(true);

            myShip.DanceLeft(shipAniSpeed, Score);
        }
        public void DanceRight()
        {
            int Score = CurNoteCheck(false);

            myShip.DanceRight(shipAniSpeed, Score);
        }
        [SerializeField]
        float DanceTime = 0.0f;
        bool DanceStart = false;
        /// <summary>
        /// Starts true so that the first DanceStateUpdate calls DanceStateEnter once.
        /// </summary>
        bool reInit = true;
        /// <summary>
        /// Advances the notes, starts a new round whenever the queue empties after the state is
        /// armed, and on its first run calls the enter step.
        /// </summary>
        void DanceStateUpdate()
        {
            DanceQueCheck();


            if (DanceStart && queDanceNote.Count == 0)
            {
                CreateNote();
            }
            if (reInit == true)
            {
                reInit = false;
                DanceStateEnter();
            }
        }
        /// <summary>
        /// Returns the head note's score after judging this input against the current time. With no
        /// note queued, the input scores 10.
        /// </summary>
        int CurNoteCheck(bool isLeft)
        {
            if (queDanceNote.Count == 0)
                return 10;
            DanceNote n = queDanceNote.Peek();

            n.TimingCheck(DanceTime, isLeft);

            return n.Score;
        }

        float shipAniSpeed = 1.0f;

        /// <summary>
        /// Makes every background sprite that has a DanceMonoScale component react to the beat.
        /// </summary>
        void DanceBg(bool isLeft)
        {
            GameObject groudbg = EnvironmentManager.Instance.GetCurBackGround();
            SpriteRenderer[] spr = groudbg.transform.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sp in spr)
            {
                DanceMonoScale dt = sp.gameObject.GetComponent<DanceMonoScale>();
                if (dt != null)
                {
                    dt.OnDance(isLeft);
                }
            }

        }
        /// <summary>
        /// The clock runs only while notes are queued. When the head note starts, enemy notes play
        /// on the enemy ship, the your-turn marker plays a sound, and the result marker plays good
        /// or bad feedback. Non-ally notes leave the queue when they start; ally notes stay until
        /// they end, and their score is added then.
        /// </summary>
        void DanceQueCheck()
        {
            if (queDanceNote.Count == 0)
                return;

            DanceTime = DanceTime + UnityEngine.Time.deltaTime;



            DanceNote n = queDanceNote.Peek();

            if (n.StartCheck(DanceTime))
            {
                if (n.teamNum == Team.Enemy)
                {
                    if (n.isLeft)
                        enemyShip.DanceLeft(shipAniSpeed, 10);
                    else
                        enemyShip.DanceRight(shipAniSpeed, 10);
                    DanceBg(n.isLeft);
                }
                if (n.teamNum == Team.All)
                {
                    AudioSource soundnew = Instantiate(Instance.sound_YourTun);
                    soundnew.gameObject.SetActive(true);
                }
                if (n.teamNum == Team.Neutral)
                {
                    // The good result, with the cheer silhouette effect, needs more than 80% of
                    // the maximum. Example: a maximum of 30 needs a total above 24.
                    if (mytotalScore > maxScore * 0.8)
                    {
                        AudioSource soundnew = Instantiate(Instance.sound_TurnGood);
                        soundnew.gameObject.SetActive(true);

                        BaseEffect eff = BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.FX_Cheer_Silhouette, Vector3.zero);
                    }
                    else
                    {
                        AudioSource soundnew = Instantiate(Instance.sound_TurnBad);
                        soundnew.gameObject.SetActive(true);
                    }
                }

                if (n.teamNum != Team.Ally)
                {
                    queDanceNote.Dequeue();
                }
                else
                {
                    DanceBg(n.isLeft);
                }
            }
            if (n.EndCheck(DanceTime))
            {
                mytotalScore += n.Score;

                queDanceNote.Dequeue();
            }

        }

        #endregion


        #region FreeState
        /// <summary>
        /// Free mode only shows the control panel; its update does nothing.
        /// </summary>
        void FreeStateEnter()
        {
            UIManager.Instance.Show<UI.ControllPanel>(); // Debug Panel

        }
        void FreeStateExit()
        {
            UIManager.Instance.Hide<UI.ControllPanel>();
        }
        void FreeStateUpdate()
        {
        }
        #endregion

        #region GroundBattleState
        /// <summary>
        /// Ten ground tiles created on entering Ground and repositioned by GroundMapUpdate.
        /// </summary>
        List<GameObject> listTile = new List<GameObject>();
        /// <summary>
        /// Walk while no enemy is active, Battle otherwise; GroundCheckUpdate re-derives it every
        /// frame.
        /// </summary>
        public enum GroundBattleState
        {
            Battle,
            Walk
        }
        public GroundBattleState groundState = GroundBattleState.Battle;
        /// <summary>
        /// Active counts written by GroundCamUpdate and read by GroundCheckUpdate and
        /// WalkStateUpdate.
        /// </summary>
        int allyCnt = 0;
        int enemyCnt = 0;
        /// <summary>
        /// Arena and ground wave counter; ChoseEnemyGroup and AddEnemy compare it against the group
        /// phase ranges and then increment it.
        /// </summary>
        int Wave = 1;
        int ClearBonus = 0;
        int enemyLv = 0;
        int enemyRank = 0;
        /// <summary>
        /// Builds the ground run. It creates ten tiles, sets a zero camera limit, places the allies
        /// from preset slot 4 at x 0, 1, 2 and so on at height 2 in search mode, and starts the
        /// enemies at the configured level and rank 1.
        /// </summary>
        void GroundStateEnter()
        {
            listTile.Clear();
            for (int i = 0; i < 10; ++i)
            {
                GameObject tile = Instantiate(Instance.TilePrefab);
                tile.SetActive(true);
                listTile.Add(tile);
            }
            {

                Rect CamLimit = new Rect(0, 0, 0, 0);
                CameraManager.Instance.SetCameraLimit(CamLimit);
            }
            {

                groundState = GroundBattleState.Walk;
                enemyAppearTime = 0.0f;
                Schema.Data.Preset preset = new Schema.Data.Preset();
                if (UserDataManager.Instance.ShipPresets.TryGetValue(4, out preset))
                {
                    var chars = preset.Characters;
                    for (int i = 0; i < chars.Count; ++i)
                    {
                        SchemaDataMatch<Schema.Data.Character, Data.Card> tempCharacter = UserDataManager.Instance.GetCharacterData(chars[i].uid);
                        Character user = CharacterManager.Instance.AddCharacter(tempCharacter.Data);
                        Vector3 pos = new Vector3(i * 1.0f, 2.0f, 0.0f);
                        user.SetWorldPos(pos);
                        user.SetCurTeam(Enums.Pirate.Team.Ally);
                        user.SetCurAi(Enums.CardMeta.AI.Search);
                    }

                }
                enemyLv = Config.Ground.StartLv;
                enemyRank = 1;
            }
        }
        void GroundStateExit()
        {

        }

        /// <summary>
        /// Keeps the environment under the camera and wraps the ten tiles, laid 20 units apart, in
        /// steps of 200. With the camera at x 0, the reference is 100: tile 0 at -100 gives
        /// (int)(-200 / 200) = -1 and moves to 100, while tile 9 at 80 gives (int)(-0.1) = 0 and
        /// stays.
        /// </summary>
        void GroundMapUpdate()
        {
            Vector3 camPos = CameraManager.Instance.GetPos();
            Vector3 mPos = EnvironmentManager.Instance.transform.localPosition;
            mPos.x = camPos.x;
            EnvironmentManager.Instance.transform.localPosition = mPos;
            camPos.x += 100.0f;
            for (int i = 0, icnt = listTile.Count; i < icnt; ++i)
            {
                Vector3 pos = new Vector3(i * 20 - (icnt * 10), -6, 0);
                int jx = (int)((pos.x - camPos.x) / 200);
                pos.x = pos.x + (-jx * 200.0f);
                listTile[i].transform.localPosition = pos;
            }

        }

        /// <summary>
        /// Walks, and spawns after a delay, while no enemy is on the field. The counts come from
        /// the previous frame's GroundCamUpdate, because this runs first.
        /// </summary>
        void GroundCheckUpdate()
        {
            if (enemyCnt > 0)
            {
                groundState = GroundBattleState.Battle;
            }
            else
            {
                groundState = GroundBattleState.Walk;
            }

            switch (groundState)
            {
                case GroundBattleState.Walk:
                    WalkLine();
                    WalkStateUpdate();
                    break;
                case GroundBattleState.Battle:
                    break;
            }
        }

        /// <summary>
        /// Ground-mode version of ChoseEnemyGroup. It uses the same rank and phase rules but
        /// creates the group's enemies directly, 20 units ahead of the average ally position and 2
        /// units apart, instead of queueing them. Ids 0 and cards that fail to generate are
        /// skipped.
        /// </summary>
        void AddEnemy()
        {
            if (Config.Ground.Rank7 <= Wave)
            {
                enemyRank = 7;
            }
            else if (Config.Ground.Rank6 <= Wave)
            {
                enemyRank = 6;
            }
            else if (Config.Ground.Rank5 <= Wave)
            {
                enemyRank = 5;
            }
            else if (Config.Ground.Rank4 <= Wave)
            {
                enemyRank = 4;
            }
            else if (Config.Ground.Rank3 <= Wave)
            {
                enemyRank = 3;
            }
            else if (Config.Ground.Rank2 <= Wave)
            {
                enemyRank = 2;
            }
            else if (Config.Ground.Rank1 <= Wave)
            {
                enemyRank = 1;
            }


            ArrayList meta = TableDataManager.GetMetadatas<Metadata.GroundEnemyGroup>();
            List<Metadata.GroundEnemyGroup> metaList = new List<Metadata.GroundEnemyGroup>();
            foreach(Metadata.GroundEnemyGroup metaData in meta)
            {
                if (metaData.MinPhase > Wave)
                {
                    continue;
                }

                if (metaData.MaxPhase != 0 && metaData.MaxPhase < Wave)
                {
                    continue;
                }
                metaList.Add(metaData);
            }

            if (metaList.Count <= 0)
            {
                return;
            }

            int groupCnt = Util.Random.IRange(0, metaList.Count);
            
            for (int i = 0; i < metaList[groupCnt].Enemies.Length; i++)
            {
                if (metaList[groupCnt].Enemies[i] == 0)
                {
                    continue;
                }

                Vector2 pos = AllyPos;
                pos.x += 20 + i * 2.0f;
                pos.y = 2.0f;

                Data.Card enemyCard = Data.Card.GenerateDataWithSchemaData(metaList[groupCnt].Enemies[i], enemyLv, enemyRank);
                if (enemyCard == null)
                {
                    continue;
                }
                enemyCard.Refresh(0);
                Character newChar = CharacterManager.Instance.AddCharacter(enemyCard);
                if (newChar == null)
                    continue;
                newChar.SetWorldPos(pos);
                newChar.SetCurTeam(Enums.Pirate.Team.Enemy);
                newChar.SetCurAi(Enums.CardMeta.AI.Search);
                
            }
            enemyLv = enemyLv + Config.Ground.UpLv;
            Wave++;
        }
        /// <summary>
        /// Counts 0.04 per frame, not per second, so a spawn comes every 126 frames while allies
        /// are alive and no enemies are active.
        /// </summary>
        void WalkStateUpdate()
        {
            if (allyCnt <= 0)
                return;
            if (enemyCnt > 0)
                return;

            enemyAppearTime = enemyAppearTime + 0.04f;
            if (enemyAppearTime > 5)
            {
                enemyAppearTime = 0;
                AddEnemy();
            }
        }


        /// <summary>
        /// Averages the active allies' positions, sorts them with Character.XPosCompare and sends
        /// them to a line centred 2.5 units ahead. Example: three allies averaging x 10 with half =
        /// 1 get targets 10.5, 12.5 and 14.5 at the average height.
        /// </summary>
        void WalkLine()
        {
            AllyPos = Vector3.zero;

            int cnt = 0;
            Vector2 CamPos_min = new Vector2(-9999, -9999);
            Vector2 CamPos_max = new Vector2(9999, 9999);

            List<Character> lis = new List<Character>();
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;

                if (character.GetCurTeam() != Team.Ally)
                    continue;
                cnt++;
                AllyPos = AllyPos + character.GetWorldPos();
                lis.Add(character);
            }


            lis.Sort(Character.XPosCompare);

            if (cnt != 0)
            {
                AllyPos = AllyPos / cnt;
                
            }


            int harf = (int)(lis.Count * 0.5f);
            float offsetX = 2.5f;
            float offsetY = 2.0f;
            for (int i = 0; i < lis.Count; ++i)
            {
                Vector3 pos = new Vector3(AllyPos.x + (i - harf) * offsetY + offsetX, AllyPos.y, 0);
                lis[i].SetNextDirection(pos);
            }
        }
        /// <summary>
        /// Recounts the active allies and enemies for GroundCheckUpdate and frames the camera on
        /// all active characters. CamPos_min ends up holding the largest x and y and CamPos_max the
        /// smallest, so their difference is the spread, scaled like the arena zoom and capped at
        /// 12.
        /// </summary>
        void GroundCamUpdate()
        {
            Vector2 CamPos_min = new Vector2(-9999, -9999);
            Vector2 CamPos_max = new Vector2(9999, 9999);

            Vector2 camAvgPos = Vector2.zero;
            int cntTemp = 0;
            enemyCnt = 0;
            allyCnt = 0;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                    continue;
                if (character.gameObject.activeSelf == false)
                    continue;

                if (character.GetCurTeam() == Team.Enemy)
                {
                    enemyCnt++;
                }

                if (character.GetCurTeam() == Team.Ally)
                {
                    allyCnt++;
                }

                if (CamPos_min.x < character.GetWorldPos().x)
                {
                    CamPos_min.x = character.GetWorldPos().x;
                }
                if (CamPos_min.y < character.GetWorldPos().y)
                {
                    CamPos_min.y = character.GetWorldPos().y;
                }

                if (CamPos_max.x > character.GetWorldPos().x)
                {
                    CamPos_max.x = character.GetWorldPos().x;
                }
                if (CamPos_max.y > character.GetWorldPos().y)
                {
                    CamPos_max.y = character.GetWorldPos().y;
                }

                camAvgPos = camAvgPos + character.GetWorldPos();
                cntTemp++;
            }
            if (cntTemp != 0)
            {
                Vector2 camRange = CamPos_min - CamPos_max;
                CameraManager.Instance.orthoDestSize = camRange.magnitude * camColoRate + camMin;
                if (CameraManager.Instance.orthoDestSize > 12.0f)
                {
                    CameraManager.Instance.orthoDestSize = 12.0f;
                }

                camAvgPos = camAvgPos / cntTemp;
                CameraManager.Instance.SetDesirePos2(camAvgPos, 0.8f);
            }

        }
        /// <summary>
        /// The check uses last frame's counts before the camera pass recounts them; then the map
        /// wraps around the new camera position.
        /// </summary>
        void GroundStateUpdate()
        {
            GroundCheckUpdate();
            GroundCamUpdate();
            GroundMapUpdate();

        }
        #endregion

        #region PoleFishingState
        /// <summary>
        /// Total fishing score, shown on the panel.
        /// </summary>
        [SerializeField]
        int fishingScore = 0;
        private enum FinshingStateType
        {
            Ready,
            Fishing,
            Fever,
            Finish
        }

        /// <summary>
        /// Set once PoleFishingStateEnter has run, so the Ready step does not enter twice.
        /// </summary>
        bool tInit = false;
        /// <summary>
        /// Fever gauge from 0 to feverStart (100). Fever drains it over feverTime (5 s).
        /// </summary>
        float feverValue = 0.0f;
        float feverStart = 100.0f;
        float feverTime = 5.0f;

        /// <summary>
        /// Fishing clock in seconds. A round ends at fishingTime (60 s); the next prompt appears at
        /// fishingNextTime, which is the clock plus the current gap.
        /// </summary>
        float fishingTimer;
        float fishingTime = 60.0f;
        float fishingNextTime = 2.0f;
        float fishingNextTimeGap = 2.0f;
        float lasteFishingTime;
        /// <summary>
        /// Window after the last catch within which another catch keeps the combo.
        /// </summary>
        float comboTime;
        int combo;
        FinshingStateType finshingState;

        /// <summary>
        /// Active fishing prompts, one per character at most. Entries are removed when answered and
        /// pruned of null entries before use.
        /// </summary>
        List<PoleFishingModeUI> uis = new List<PoleFishingModeUI>();
        PoleFishingModePanel poleFishingModePanel;


        /// <summary>
        /// Handles a click on a character with an active prompt. It removes the prompt, starts the
        /// fishing animation, shows timing feedback (3 good, 5 excellent, 7 perfect), updates the
        /// combo, the fever gauge and the score, and then stops the loop. It returns true even when
        /// the character had no prompt.
        /// </summary>
        private bool PoleFishingStateCharacterSelectCheckEvent(Character character)
        {
            ClearPoleFinishedUI();
            foreach (PoleFishingModeUI ui in uis)
            {
                if (ui.Character != character)
                    continue;
                // The list is modified inside the foreach, so the break at the end of this body is
                // what stops the enumerator from being advanced over a changed list.
                uis.Remove(ui);
                Destroy(ui.gameObject);

                character.AIFishingModeFishingStart();

                poleFishingModePanel.SetFeverGuage(feverValue / feverStart);
                int scoreOfTime = ui.GetScoreOfTime();
                if (scoreOfTime == 3)
                {
                    BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.FX_Font_Good, gameObject, character.gameObject);
                }
                else if (scoreOfTime == 5)
                {
                    BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.FX_Font_Excellent, gameObject, character.gameObject);
                }
                else if (scoreOfTime == 7)
                {
                    BaseEffect.CreateEffectFromPrefab(EffectAssetBundles.FX_Font_Perfect, gameObject, character.gameObject);
                }

                int virtualScore = 0;

                // In normal fishing, a catch within the combo window raises the combo. Its rank
                // sets a shorter prompt gap and combo window and is added to the gauge as rank ×
                // 1.5. A late catch resets the combo and widens the window to 3 s.
                if (this.finshingState == FinshingStateType.Fishing)
                {
                    if (fishingTimer < lasteFishingTime + comboTime)
                    {
                        combo++;
                        int rank = GetComboRank(combo);
                        virtualScore = rank;
                        switch (rank)
                        {
                            case 0:
                                fishingNextTimeGap = 1.5f;
                                comboTime = 2.0f;
                                break;
                            case 1:
                                fishingNextTimeGap = 1.3f;
                                comboTime = 1.7f;
                                break;
                            case 2:
                                fishingNextTimeGap = 1.1f;
                                comboTime = 1.5f;
                                break;
                            case 3:
                                fishingNextTimeGap = 0.9f;
                                comboTime = 1.3f;
                                break;
                            case 4:
                            case 5:
                            case 6:
                                fishingNextTimeGap = 0.6f;
                                comboTime = 1.2f;
                                break;
                        }
                        // The gauge is tested before this catch's gain is added, so fever starts
                        // on the next in-window catch after the gauge is full.
                        if (feverValue >= feverStart)
                        {
                            feverValue = feverStart;
                            this.finshingState = FinshingStateType.Fever;
                        }
                    }
                    else
                    {
                        combo = 0;
                        comboTime = 3.0f;
                    }
                    feverValue += virtualScore * 1.5f;
                }
                else if (this.finshingState == FinshingStateType.Fever)
                {
                    // During fever every catch counts as rank 10 and the combo window is fixed at
                    // 2 s.
                    combo++;
                    virtualScore = 10;
                    comboTime = 2.0f;
                }
                // Score is timing × max(1, rank). Example: a perfect 7 at rank 3 adds 21; a late
                // catch, with rank 0, adds the timing value once.
                fishingScore += scoreOfTime * Mathf.Max(1, virtualScore);
                poleFishingModePanel.SetFeverGuage(feverValue / feverStart);
                poleFishingModePanel.SetScore(fishingScore);
                poleFishingModePanel.SetCombo(combo);
                lasteFishingTime = fishingTimer;
                break;
            }
            return true;
        }

        /// <summary>
        /// Maps the current combo field, not the argument, to a rank: below 2 gives 1, below 5
        /// gives 2, below 8 gives 3, below 12 gives 4, below 17 gives 5, and 6 otherwise.
        /// </summary>
        private int GetComboRank(int combbo)
        {
            if (combo < 2)
                return 1;
            if (combo < 5)
                return 2;
            if (combo < 8)
                return 3;
            if (combo < 12)
                return 4;
            if (combo < 17)
                return 5;

            return 6;
        }

        /// <summary>
        /// Switches every character on the player's stage into fishing mode, opens the fishing
        /// panel with a 60 s limit and schedules the first prompt at 2 s.
        /// </summary>
        private void PoleFishingStateEnter()
        {
            fishingNextTime = 2.0f;
            foreach (var item in myShip.naviStage.charactersInNaviStage)
            {
                item.IsFishingMode = true;
            }
            tInit = true;
            poleFishingModePanel = UIManager.Instance.Show<PoleFishingModePanel>();
            poleFishingModePanel.SetMaxTime(fishingTime);
            poleFishingModePanel.enabled = true;
        }

        private void PoleFishingStateExit()
        {
            UIManager.Instance.Hide<PoleFishingModePanel>();
        }

        private void PoleFishingStateUpdate()
        {
            // Ready runs the enter step once when the state was not entered yet, then moves to
            // Fishing. Fishing ends after fishingTime seconds (60). Fever runs until the gauge is
            // empty and then returns to Fishing. Finish does nothing.
            switch (finshingState)
            {
                case FinshingStateType.Ready:
                    if (!tInit)
                    {
                        PoleFishingStateEnter();
                    }
                    finshingState = FinshingStateType.Fishing;
                    break;
                case FinshingStateType.Fishing:
                    PoleFishingStateFishingUpdate();
                    break;
                case FinshingStateType.Fever:
                    PoleFishingStateFeverUpdate();
                    break;
                case FinshingStateType.Finish:
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Ends the round at 60 s; otherwise it issues a prompt whenever the clock reaches the
        /// scheduled time.
        /// </summary>
        private void PoleFishingStateFishingUpdate()
        {
            fishingTimer += Time.deltaTime;
            if (fishingTimer >= fishingTime)
            {
                finshingState = FinshingStateType.Finish;
                return;
            }
            if (fishingTimer < fishingNextTime)
                return;
            StartRandomCharacterFishing();
        }
        /// <summary>
        /// The gauge drains at feverStart / feverTime = 20 per second, so a full gauge lasts 5 s;
        /// prompts come every 0.2 s meanwhile. When it empties, play returns to normal fishing and
        /// keeps the short gap until the next combo sets a new one.
        /// </summary>
        private void PoleFishingStateFeverUpdate()
        {
            fishingTimer += Time.deltaTime;
            feverValue -= Time.deltaTime * feverStart / feverTime;
            poleFishingModePanel.SetFeverGuage(feverValue / feverStart);
            if (feverValue <= 0)
            {
                feverValue = 0;
                finshingState = FinshingStateType.Fishing;
                return;
            }
            if (fishingTimer < fishingNextTime)
                return;
            fishingNextTimeGap = 0.2f;
            StartRandomCharacterFishing();
        }

        /// <summary>
        /// Drops prompts that compare equal to null, so that answered or destroyed prompts do not
        /// block their characters.
        /// </summary>
        private void ClearPoleFinishedUI()
        {
            while (uis.Contains(null))
            {
                uis.Remove(null);
            }
        }
        /// <summary>
        /// Picks a random character on the player's stage. If it already has a prompt, this call
        /// does nothing and fishingNextTime stays unchanged, so another pick is tried on the next
        /// frame. Otherwise it creates a prompt and schedules the next one.
        /// </summary>
        private void StartRandomCharacterFishing()
        {
            ClearPoleFinishedUI();

            List<Character> characters = myShip.naviStage.charactersInNaviStage;
            int index = UnityEngine.Random.Range(0, characters.Count);
            Character clickedCharacter = characters[index];

            foreach (PoleFishingModeUI ui in uis)
            {
                if (ui.Character == clickedCharacter)
                    return;
            }
            PoleFishingModeUI poleFishingModeUI = UIManager.Instance.Create<PoleFishingModeUI>();
            poleFishingModeUI.Init(clickedCharacter);
            uis.Add(poleFishingModeUI);
            fishingNextTime = fishingTimer + fishingNextTimeGap;
        }
        #endregion

        #region Initers
        /// <summary>
        /// Runs a sequence of Hgihkurd stages. Each stage reloads the scene with the shared option,
        /// keeps only the surviving crew, and gives the enemies a random set of level skills; the
        /// final clear is reported to the server.
        /// </summary>
        public class HgihkurdEnemyIniter : InGameSceneIniter
        {
            InGameScene scene;
            Option.HgihkurdEnemyOption ModeOption;
            public List<Metadata.Skill> AddSkills = new List<Metadata.Skill>();

            /// <summary>
            /// On the first stage with no survivor list yet, every boarding character counts as
            /// alive. It then resolves the current stage from StageIDs[StageCounter], loads it and
            /// the level, deserialises its map and queues the map's resources.
            /// </summary>
            public static void ResourceLoad(Option ingameSceneOption)
            {
                Option.HgihkurdEnemyOption enemyOption = ingameSceneOption.HgihkurdEnemy;
                if (enemyOption.StageCounter == 0 && ingameSceneOption.HgihkurdEnemy.LiveCharacterUIDs.Count == 0)
                {
                    foreach (KeyValuePair<int, SchemaDataMatch<Schema.Data.Character, Data.Card>> kvp in UserDataManager.Instance.BoardingCharacterDatas)
                    {
                        ingameSceneOption.HgihkurdEnemy.LiveCharacterUIDs.Add(kvp.Key);
                    }
                }
                enemyOption.CurEnemy = TableDataManager.GetMetadata<Metadata.HgihkurdStage>(enemyOption.StageIDs[enemyOption.StageCounter]);
                ResourceManagerNew.Instance.Load(ingameSceneOption.HgihkurdEnemy.CurEnemy, true);
                ResourceManagerNew.Instance.Load(ingameSceneOption.HgihkurdEnemy.CurLevel, true);
                ingameSceneOption.HgihkurdEnemy.CurEnemy.serialData.Map = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", ingameSceneOption.HgihkurdEnemy.CurEnemy.Map);
                ArrayList metaList = new ArrayList();
                ingameSceneOption.HgihkurdEnemy.CurEnemy.serialData.Map.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 99);
            }

            /// <summary>
            /// Resets the end state and shows the control panel before the ResourceLoaded check, so
            /// those steps happen even on a reload-free restart.
            /// </summary>
            public void OnStart(InGameScene scene)
            {
                scene.missionEndTime = 0.0f;
                scene.missionEnd = true;
                scene.failUi = false;
                UIManager.Instance.Show<UI.ControllPanel>();
                ModeOption = SceneOption.HgihkurdEnemy;
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                // The random seed, from 0 to 999, is fed to Util.Random and recorded with both
                // ship layouts in ReplayManager.InitShipData.
                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(true);
                scene.enemyShip.SetPos(Vector2.zero);
                ReplayManager.Instance.InitShipData(UserDataManager.Instance.ShipDeploySerialData, ModeOption.CurEnemy.serialData.Map, GlobalSave.Instance.RegionEnemyLvPlus, GlobalSave.Instance.RegionEnemyRankPlus, seed, 0);
                scene.enemyShip.SetFixedLevel(ModeOption.CurLevel.LvPlus);
                scene.enemyShip.CreateShip(ModeOption.CurEnemy.serialData.Map, true);
                EnvironmentManager.Instance.LoadBackGroundPrefab(ModeOption.CurLevel.BackGroundPrefab);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(enemyHomePos);
                scene.enemyShip.DisableAllColliders();

                // Characters not in the survivor list are collected first and destroyed after the
                // loop, because removing them while enumerating the stage list would break the
                // enumeration.
                List<Character> deadCharacters = new List<Character>();
                foreach (Character character in scene.myShip.naviStage.charactersInNaviStage)
                {
                    if (ModeOption.LiveCharacterUIDs.Contains(character.schemaData.UID) == false)
                    {
                        deadCharacters.Add(character);
                    }
                }
                foreach (Character character in deadCharacters)
                {
                    scene.myShip.naviStage.charactersInNaviStage.Remove(character);
                    character.Destroy();
                }

                // Non-null level skills, up to ten, form a pool. AddSkillCount distinct skills are
                // drawn without replacement, capped by the pool size, and every enemy receives
                // each one.
                List<Metadata.Skill> skillPool = new List<Metadata.Skill>();
                if (ModeOption.CurLevel.AddSkill1 != null) skillPool.Add(ModeOption.CurLevel.AddSkill1);
                if (ModeOption.CurLevel.AddSkill2 != null) skillPool.Add(ModeOption.CurLevel.AddSkill2);
                if (ModeOption.CurLevel.AddSkill3 != null) skillPool.Add(ModeOption.CurLevel.AddSkill3);
                if (ModeOption.CurLevel.AddSkill4 != null) skillPool.Add(ModeOption.CurLevel.AddSkill4);
                if (ModeOption.CurLevel.AddSkill5 != null) skillPool.Add(ModeOption.CurLevel.AddSkill5);
                if (ModeOption.CurLevel.AddSkill6 != null) skillPool.Add(ModeOption.CurLevel.AddSkill6);
                if (ModeOption.CurLevel.AddSkill7 != null) skillPool.Add(ModeOption.CurLevel.AddSkill7);
                if (ModeOption.CurLevel.AddSkill8 != null) skillPool.Add(ModeOption.CurLevel.AddSkill8);
                if (ModeOption.CurLevel.AddSkill9 != null) skillPool.Add(ModeOption.CurLevel.AddSkill9);
                if (ModeOption.CurLevel.AddSkill10 != null) skillPool.Add(ModeOption.CurLevel.AddSkill10);

                int addCount = Mathf.Min(skillPool.Count, ModeOption.CurLevel.AddSkillCount);
                while (AddSkills.Count < addCount)
                {
                    int pick = UnityEngine.Random.Range(0, skillPool.Count);
                    Metadata.Skill skill = skillPool[pick];
                    AddSkills.Add(skill);
                    skillPool.Remove(skill);
                    foreach (Character enemy in scene.enemyShip.naviStage.charactersInNaviStage)
                    {
                        enemy.AddSkill(skill);
                    }
                }
                scene.ShipSkill_Ally();
                scene.ChangeGameState(GameState.Battle);
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            /// <summary>
            /// On entering Battle it shows the stage progress (stage number counted from 1, stage
            /// total, drawn skills, level) alongside the deck panel, with the resistance image
            /// hidden.
            /// </summary>
            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameHgihkurdPanel hgihkurdPanel = UIManager.Instance.Show<UI.InGameHgihkurdPanel>();
                    hgihkurdPanel.Init(ModeOption.StageCounter + 1, ModeOption.CurLevel.StageCount, AddSkills, ModeOption.CurLevel.StageLv);
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                    deckPanel.ResistanceImage.gameObject.SetActive(false);
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            /// <summary>
            /// Advances to the next stage. After the last stage the level clear is sent and no
            /// reload happens. Otherwise the survivors are recorded, counting only server-sourced
            /// characters with a nonzero UID, and the scene reloads with the same option object.
            /// </summary>
            public void OnClear()
            {
                ModeOption.StageCounter++;
                if (ModeOption.StageCounter >= ModeOption.CurLevel.StageCount)
                {
                    Galrolio.Network.Write(new Message.Module.Play.HgihkurdClear() { Id = ModeOption.CurLevel.StageLv }, true);
                    return;
                }

                ModeOption.LiveCharacterUIDs.Clear();
                foreach (Character character in scene.myShip.naviStage.charactersInNaviStage)
                {
                    if (character.Data.Source != Enums.CardMeta.Source.Server)
                        continue;
                    if (character.schemaData.UID == 0)
                        continue;
                    ModeOption.LiveCharacterUIDs.Add(character.schemaData.UID);
                }

                Option nextOption = new Option();
                nextOption.Mode = Enums.Ingame.GameMode.Hgihkurd;
                nextOption.IniterType = typeof(HgihkurdEnemyIniter);
                nextOption.HgihkurdEnemy = ModeOption;
                SceneManager.Instance.LoadScene<InGameScene>(nextOption);
            }
        }

        /// <summary>
        /// Treasure plunder against a map from plunder metadata, with the enemy level and rank
        /// boosts from that metadata.
        /// </summary>
        public class PlunderTreasureIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ResourceManagerNew.Instance.LoadAsync(ingameSceneOption.PlunderTreasure.CurrentPlunderMeta, null, 99);
                ingameSceneOption.PlunderTreasure.CurrentPlunderMeta.serialData.Map = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", ingameSceneOption.PlunderTreasure.CurrentPlunderMeta.Map);
                ArrayList metaList = new ArrayList();
                ingameSceneOption.PlunderTreasure.CurrentPlunderMeta.serialData.Map.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public virtual void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(true);
                scene.enemyShip.SetPos(Vector2.zero);
                // The level and rank boosts stay in GlobalSave until OnExit resets them to 0.
                GlobalSave.Instance.RegionEnemyLvPlus = SceneOption.PlunderTreasure.CurrentPlunderMeta.LvPlus;
                GlobalSave.Instance.RegionEnemyRankPlus = SceneOption.PlunderTreasure.CurrentPlunderMeta.RankPlus;
                scene.enemyShip.CreateShip(SceneOption.PlunderTreasure.CurrentPlunderMeta.serialData.Map, true);
                EnvironmentManager.Instance.LoadBackGroundPrefab(SceneOption.PlunderTreasure.CurrentPlunderMeta.BackGroundPrefab);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(enemyHomePos);
                scene.enemyShip.DisableAllColliders();
                scene.ChangeGameState(GameState.Battle);
                StageEventManager.Instance.RelationTalk_BattleStart();
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            /// <summary>
            /// Reports the plunder's configured treasure range, starting treasure and id to the
            /// server.
            /// </summary>
            public void OnClear()
            {
                Metadata.Plunder plunderMeta = SceneOption.PlunderTreasure.CurrentPlunderMeta;
                Galrolio.Network.Write(new Message.Module.Plunder.TakeTreasure()
                {
                    MinTreasure = plunderMeta.MinTreasure,
                    MaxTreasure = plunderMeta.MaxTreasure,
                    Treasure = plunderMeta.StartTreasure,
                    Id = plunderMeta.Id
                }, true);
            }
        }

        /// <summary>
        /// Free plunder sailing without an enemy battle: Free state, the plunder UI, an optional
        /// start effect and a background scrolling at triple speed.
        /// </summary>
        public class PlunderFreeInietr : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ResourceManagerNew.Instance.Load(SceneOption.PlunderFree, true);
            }

            public virtual void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(true);
                CameraManager.Instance.SetOrthoDestSize(10.0f);
                scene.enemyShip.SetPos(Vector2.zero);
                EnvironmentManager.Instance.LoadBackGroundPrefab(string.Empty);
                scene.ChangeGameState(GameState.Free);

                UI.ResourcePanel resourcePanel = UIManager.Instance.Show<UI.ResourcePanel>();
                resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.Profile);
                resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.Gold);
                resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.PlunderRubbur);
                resourcePanel.Init(UI.ResourcePanel.StateType.Locked);
                UIManager.Instance.Show<UI.PlunderPanel>();
                UIManager.Instance.Show<UI.ControllPanel>();

                if (SceneOption.PlunderFree.EffectStart)
                {
                    BaseEffect.CreateEffectFromPrefab(Option.PlunderFreeOption.Effect_Plunder_Start, Vector3.zero);
                }

                // Flow and ground speeds are tripled, while wave period is scaled by 1.5, half the
                // speed factor.
                float speedRate = 3.0f;
                GameObject background = EnvironmentManager.Instance.GetCurBackGround();
                foreach (FlowingObjects flowing in background.GetComponentsInChildren<FlowingObjects>())
                {
                    flowing.speed *= speedRate;
                }
                foreach (GroundObjects ground in background.GetComponentsInChildren<GroundObjects>())
                {
                    ground.speed *= speedRate;
                }
                foreach (WaveOptimize wave in background.GetComponentsInChildren<WaveOptimize>())
                {
                    wave.waveSpeedX *= speedRate;
                    wave.wavePeriod *= speedRate * 0.5f;
                }
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            public void OnClear()
            {
            }

            public void OnFail()
            {
            }

            public void OnStateEnter(GameState state)
            {
            }

            public void OnStateExit(GameState state)
            {
            }
        }

        /// <summary>
        /// Plunder against another player's preset or, when npcId is not 0, against an NPC map. The
        /// enemy characters are exposed through GlobalSave.listPvpCharacter until exit, and the
        /// clear sends a replay.
        /// </summary>
        public class PlunderSearchIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ArrayList metaList = new ArrayList();
                // npcId 0 means a player target, so the enemy ship is converted from the server
                // preset instead of being loaded from a map.
                if (ingameSceneOption.PlunderSearch.npcId == 0)
                {
                    ingameSceneOption.PlunderSearch.pvpShipSerialData = ShipMap.ConvertShipServerToSerialData(ingameSceneOption.PlunderSearch.plunderEnemyPreset);
                }
                else
                {
                    Metadata.PlunderNpc npcMeta = TableDataManager.GetMetadata<Metadata.PlunderNpc>(ingameSceneOption.PlunderSearch.npcId);
                    ResourceManagerNew.Instance.LoadAsync(npcMeta, null, 99);
                    ingameSceneOption.PlunderSearch.pvpShipSerialData = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", npcMeta.Map);
                }
                ingameSceneOption.PlunderSearch.pvpShipSerialData.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public virtual void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(true);
                scene.enemyShip.SetPos(Vector2.zero);
                ReplayManager.Instance.InitShipData(UserDataManager.Instance.ShipDeploySerialData, SceneOption.PlunderSearch.pvpShipSerialData, GlobalSave.Instance.RegionEnemyLvPlus, GlobalSave.Instance.RegionEnemyRankPlus, seed, 0);
                GlobalSave.Instance.listPvpCharacter = SceneOption.PlunderSearch.plunderEnemyPreset.AllCharacters;
                scene.enemyShip.CreateShip(SceneOption.PlunderSearch.pvpShipSerialData, true);
                EnvironmentManager.Instance.LoadBackGroundPrefab(string.Empty);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(enemyHomePos);
                scene.enemyShip.DisableAllColliders();
                scene.ChangeGameState(GameState.Battle);
                StageEventManager.Instance.RelationTalk_BattleStart();
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
                GlobalSave.Instance.listPvpCharacter = null;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                    deckPanel.InitPlunder();
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            /// <summary>
            /// The treasure amount sent here is fixed at 10, and the replay is serialised against
            /// the enemy preset.
            /// </summary>
            public void OnClear()
            {
                Galrolio.Network.Write(new Message.Module.Plunder.PlunderClear()
                {
                    PlunderTreasure = 10,
                    Replay = ReplayManager.Instance.ToServerReplay(SceneOption.PlunderSearch.plunderEnemyPreset)
                }, true);
            }
        }

        /// <summary>
        /// Wave-based arena on the Colosseum2 map. The player's arena preset is summoned from
        /// hidden reserves, and enemies come from GroundEnemyGroup waves handled by
        /// ArenaStateUpdate.
        /// </summary>
        public class ArenaIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ArrayList metaList = new ArrayList();
                ResourceManagerNew.Instance.Load(metaList, true);
                // The arena map is a fixed layout deserialised by name from the map bundle.
                ingameSceneOption.arena.Map = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", "Colosseum2");
                Schema.Data.Preset preset = new Schema.Data.Preset();
                if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ArenaAutoBattle, out preset))
                {
                    var chars = preset.Characters;
                    for (int i = 0; i < chars.Count; ++i)
                    {
                        SchemaDataMatch<Schema.Data.Character, Data.Card> characterData = UserDataManager.Instance.GetCharacterData(chars[i].uid);
                        if (characterData == null)
                            continue;
                        ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(characterData.SchemaData.Id), true);
                        if (characterData.SchemaData.Weapon != 0)
                        {
                            ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(characterData.SchemaData.Weapon), true);
                        }
                    }
                }

                // Each group's card is loaded once, even when several groups share an id.
                List<int> loadedIds = new List<int>();
                ArrayList groups = TableDataManager.GetMetadatas<Metadata.GroundEnemyGroup>();
                foreach (Metadata.GroundEnemyGroup group in groups)
                {
                    if (loadedIds.Contains(group.Id) == false)
                    {
                        loadedIds.Add(group.Id);
                        ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(group.Id), true);
                    }
                }
            }

            /// <summary>
            /// Builds the arena without the player's ship, with the camera limit set to (-20, -10,
            /// 40, 25). The allies are created hidden before the state switch to Arena, where
            /// ArenaIniter.OnStateEnter sets up the counters.
            /// </summary>
            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                scene.missionEndTime = 0.0f;
                scene.missionEnd = true;
                scene.failUi = false;
                UIManager.Instance.Show<UI.ControllPanel>();
                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(false);
                scene.enemyShip.SetPos(Vector2.zero);
                scene.enemyShip.CreateShip(SceneOption.arena.Map, true);
                InitFXSetting();
                Vector2 mapPos = new Vector2(0.0f, -2.15f);
                scene.enemyShip.SetPos(mapPos);
                scene.enemyShip.DisableAllColliders();
                Rect camLimit = new Rect();
                camLimit.x = -20.0f;
                camLimit.y = -10.0f;
                camLimit.width = 40.0f;
                camLimit.height = 25.0f;
                CameraManager.Instance.SetCameraLimit(camLimit);
                InitCharacter();
                EnvironmentManager.Instance.LoadBackGroundPrefab("Ground");
                scene.ChangeGameState(GameState.Arena);
            }

            /// <summary>
            /// Finds the arena's effect objects by name; missing objects leave their fields null,
            /// and the spawn code checks for null before playing.
            /// </summary>
            public void InitFXSetting()
            {
                GameObject fxObject = GameObject.Find("ET_produce2");
                if (fxObject != null)
                {
                    SceneOption.arena.FX_produce = fxObject.GetComponent<UnityEngine.Animation>();
                }
                fxObject = GameObject.Find("ET_produce");
                if (fxObject != null)
                {
                    SceneOption.arena.FX_produce2 = fxObject.GetComponent<ParticleSystem>();
                }
                fxObject = GameObject.Find("ET_enemy1");
                if (fxObject != null)
                {
                    SceneOption.arena.FX_enemy1 = fxObject.GetComponent<ParticleSystem>();
                }
                fxObject = GameObject.Find("ET_enemy2");
                if (fxObject != null)
                {
                    SceneOption.arena.FX_enemy2 = fxObject.GetComponent<ParticleSystem>();
                }
                fxObject = GameObject.Find("ET_enemy3");
                if (fxObject != null)
                {
                    SceneOption.arena.FX_enemy3 = fxObject.GetComponent<ParticleSystem>();
                }
                fxObject = GameObject.Find("ET_enemy4");
                if (fxObject != null)
                {
                    SceneOption.arena.FX_enemy4 = fxObject.GetComponent<ParticleSystem>();
                }
            }

            /// <summary>
            /// Creates every preset ally in advance, inactive and parked at (9999, 9999), so that a
            /// summon only activates and moves one. The enemy queues start empty.
            /// </summary>
            public void InitCharacter()
            {
                Vector3 hidePos = new Vector3(9999.0f, 9999.0f);
                SceneOption.arena.Character_Ally = new List<Character>();
                SceneOption.arena.EnemyList = new List<int>();
                SceneOption.arena.EnemyWeapons = new List<int>();
                Schema.Data.Preset preset = new Schema.Data.Preset();
                if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ArenaAutoBattle, out preset))
                {
                    var chars = preset.Characters;
                    for (int i = 0; i < chars.Count; ++i)
                    {
                        SchemaDataMatch<Schema.Data.Character, Data.Card> characterData = UserDataManager.Instance.GetCharacterData(chars[i].uid);
                        Character ally = CharacterManager.Instance.AddCharacter(characterData.Data);
                        ally.gameObject.SetActive(false);
                        ally.SetWorldPos(hidePos);
                        SceneOption.arena.Character_Ally.Add(ally);
                    }
                }
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            /// <summary>
            /// Opens the arena panels, hides the player's ship, and resets the summon count (at
            /// most 8 and at most the number of reserves), the enemy level, rank 0, wave 1 and the
            /// clear bonus. ArenaStateUpdate therefore chooses the first wave once the field is
            /// empty.
            /// </summary>
            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Arena)
                {
                    UIManager.Instance.Show<UI.ControllPanel>();
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.InitColosseum(string.Empty, 5);
                    deckPanel.OffColosseumScorePanel();
                    deckPanel.ShowDeck();
                    deckPanel.ActiveAutoPlay();
                    UI.ArenaPanel arenaPanel = UIManager.Instance.Show<UI.ArenaPanel>();
                    arenaPanel.Init();
                    scene.myShip.gameObject.SetActive(false);
                    CameraManager.Instance.SetOrthoDestSize(12.0f);
                    UserDataManager.Instance.BattleSetting();
                    scene.PickFirstCharacter_Arena();
                    scene.allyUseCnt = 8;
                    if (SceneOption.arena.Character_Ally != null && scene.allyUseCnt > SceneOption.arena.Character_Ally.Count)
                    {
                        scene.allyUseCnt = SceneOption.arena.Character_Ally.Count;
                    }
                    scene.enemyLv = Config.Ground.StartLv;
                    scene.enemyRank = 0;
                    scene.Wave = 1;
                    scene.ClearBonus = 0;
                }
            }

            /// <summary>
            /// Refreshes the boarding characters on leaving Arena, mirroring ColosseumStateExit.
            /// </summary>
            public void OnStateExit(GameState state)
            {
                if (state == GameState.Arena)
                {
                    UIManager.Instance.Hide<UI.ControllPanel>();
                    UIManager.Instance.Hide<UI.InGameDeckPanel>();
                    UserDataManager.Instance.OnRefreshBordingCharacters();
                }
            }

            public void OnFail()
            {
            }

            public void OnClear()
            {
            }
        }

        /// <summary>
        /// Side-scrolling ground run: the allies from preset slot 4 walk right, and enemy groups
        /// appear in waves, as driven by the Ground state methods.
        /// </summary>
        public class GroundIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                Schema.Data.Preset preset = new Schema.Data.Preset();
                if (UserDataManager.Instance.ShipPresets.TryGetValue(4, out preset))
                {
                    var chars = preset.Characters;
                    for (int i = 0; i < chars.Count; ++i)
                    {
                        SchemaDataMatch<Schema.Data.Character, Data.Card> characterData = UserDataManager.Instance.GetCharacterData(chars[i].uid);
                        ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(characterData.SchemaData.Id), true);
                    }
                }
            }

            public void OnStart(InGameScene scene)
            {
                scene.missionEndTime = 0.0f;
                scene.missionEnd = true;
                scene.failUi = false;
                // The Ground state is entered before the background and the enemy ship's base are
                // set, so GroundStateEnter's tiles and allies exist before the environment loads.
                scene.ChangeGameState(GameState.Ground);
                UIManager.Instance.Show<UI.ControllPanel>();
                EnvironmentManager.Instance.LoadBackGroundPrefab("Ground");
                scene.enemyShip.ChangeBaseShip(960000);
                scene.enemyShip.NaviStageSetting();
                scene.myShip.gameObject.SetActive(false);
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Ground)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.InitGround();
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            public void OnClear()
            {
            }
        }

        /// <summary>
        /// Shows a cleared logbook chapter: the logbook panel in cleared mode, plus the chapter's
        /// player and enemy ships at y 0 on the chapter background, with no battle started.
        /// </summary>
        public class LogbookClearIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                // The panel is shown before the ResourceLoaded check, so it appears even when the
                // ship setup is skipped.
                UIManager.Instance.Show<UI.LogbookPanel>().Init(SceneOption.LogbookClear.CleaedLogbookData, SceneOption.LogbookClear.ClreaedLogbookDifficult, SceneOption.LogbookClear.ClreaedLogbookChapter, true);
                if (SceneOption.ResourceLoaded == false)
                    return;

                Metadata.LogbookChapter chapterMeta = SceneOption.LogbookClear.CleaedLogbookData.Metadata.Chapters[SceneOption.LogbookClear.ClreaedLogbookChapter];
                scene.myShip.CreateShip(chapterMeta.serialData.PlayerShip, true);
                Vector2 shipPos = new Vector2(-18.0f, 0.0f);
                scene.myShip.SetPos(shipPos);
                scene.enemyShip.SetPos(Vector2.zero);
                scene.enemyShip.CreateShip(chapterMeta.serialData.EnemyShip, true);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                shipPos = new Vector2(0.0f + standardWidth, 0.0f);
                scene.enemyShip.SetPos(shipPos);
                scene.enemyShip.DisableAllColliders();
                EnvironmentManager.Instance.LoadBackGroundPrefab(chapterMeta.BackGroundPrefab);
            }

            public void OnExit()
            {
            }

            public void OnStateEnter(GameState state)
            {
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnClear()
            {
            }

            public void OnFail()
            {
            }

            static void LogbookClearInit(Option sceneOption)
            {
                Metadata.LogbookChapter chapterMeta = sceneOption.LogbookClear.CleaedLogbookData.Metadata.Chapters[sceneOption.LogbookClear.ClreaedLogbookChapter];
                ResourceManagerNew.Instance.LoadAsync(chapterMeta, null, 99);
            }

            /// <summary>
            /// Replaces the static SceneOption with a cleared-logbook option and reloads the scene
            /// with a null option, so the scene reads SceneOption set here.
            /// </summary>
            static void SceneLoad(Data.Logbook logbookData, int difficult, int chapter)
            {
                SceneOption = new Option();
                SceneOption.Mode = Enums.Ingame.GameMode.LogBook;
                SceneOption.IniterType = typeof(LogbookClearIniter);
                SceneOption.LogbookClear = new Option.LogbookClearOption();
                SceneOption.LogbookClear.CleaedLogbookData = logbookData;
                SceneOption.LogbookClear.ClreaedLogbookDifficult = difficult;
                SceneOption.LogbookClear.ClreaedLogbookChapter = chapter;
                SceneManager.Instance.LoadScene<InGameScene>(null);
            }

            public static void ClearLogbookTypeSceneLoad()
            {
                SceneLoad(SceneOption.LogbookOpen.CurLogbookData, SceneOption.LogbookOpen.CurLogbookDifficult, SceneOption.LogbookOpen.CurLogbookChapter);
            }
        }

        /// <summary>
        /// Opens a logbook chapter. The player's ship and the enemy ship come from chapter maps,
        /// ship stats are set to the chapter level, and stage events are loaded; replays are not
        /// saved. The battle starts later through LogBookStart.
        /// </summary>
        public class LogbookOpenIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                // Deserialises the normal, hard and player ships of the chapter and queues the
                // resources of all three, although OnStart builds only the normal enemy ship.
                Metadata.LogbookChapter chapterMeta = ingameSceneOption.LogbookOpen.CurLogbookData.Metadata.Chapters[SceneOption.LogbookOpen.CurLogbookChapter];
                ResourceManagerNew.Instance.LoadAsync(chapterMeta, null, 99);
                chapterMeta.serialData.EnemyShip = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", chapterMeta.EnemyShip);
                chapterMeta.serialData.EnemyShipHard = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", chapterMeta.EnemyShipHard);
                chapterMeta.serialData.PlayerShip = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", chapterMeta.PlayerShip);
                ArrayList metaList = new ArrayList();
                chapterMeta.serialData.EnemyShip.GetMetaList(ref metaList);
                chapterMeta.serialData.EnemyShipHard.GetMetaList(ref metaList);
                chapterMeta.serialData.PlayerShip.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                Metadata.LogbookChapter chapterMeta = SceneOption.LogbookOpen.CurLogbookData.Metadata.Chapters[SceneOption.LogbookOpen.CurLogbookChapter];
                scene.myShip.CreateShip(chapterMeta.serialData.PlayerShip, true);
                // The chapter fixes accuracy, impact and power to one level, whatever the player's
                // own ship has.
                Data.Ship shipData = Data.Ship.GenerateDataWithSchemaData(chapterMeta.serialData.PlayerShip.Id);
                var shipSchema = shipData.SchemaData;
                shipSchema.AccuracyLevel = chapterMeta.PlayerShipStatLv;
                shipSchema.ImpactLevel = chapterMeta.PlayerShipStatLv;
                shipSchema.PowerLevel = chapterMeta.PlayerShipStatLv;
                shipData.Refresh(0);
                scene.myShip.CharacterCannon.Init(shipData);
                Vector2 shipPos = new Vector2(-18.0f, -2.15f);
                scene.myShip.SetPos(shipPos);
                CameraManager.Instance.SetCameraLimit(scene.CamLimit);
                CameraManager.Instance.SetPos(shipPos);
                scene.enemyShip.SetPos(Vector2.zero);
                scene.enemyShip.CreateShip(chapterMeta.serialData.EnemyShip, true);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                shipPos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(shipPos);
                EnvironmentManager.Instance.LoadBackGroundPrefab(chapterMeta.BackGroundPrefab);
                scene.enemyShip.DisableAllColliders();
                StageEventManager.Instance.LoadEvent(chapterMeta.StageEvent);
                CameraManager.Instance.SetOrthoSize(7.0f);
                ReplayManager.Instance.DontSaveReplay();
            }

            public void OnExit()
            {
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            public void OnClear()
            {
                UIManager.Instance.Show<UI.Clear.ClearPanel>().Init(SceneOption.IniterType, null, 0, 0, 0);
            }

            /// <summary>
            /// Switches to this initer with full resource loading and returns the checker that
            /// ChangeInGameType sets when done.
            /// </summary>
            public static CoroutineChecker ChangeTypeLogbook(Data.Logbook logbookData, int logbookDifficult, int logbookChapter)
            {
                CoroutineChecker checker = new CoroutineChecker();
                Option option = new Option();
                option.Mode = Enums.Ingame.GameMode.LogBook;
                option.IniterType = typeof(LogbookOpenIniter);
                option.LogbookOpen = new Option.LogbookOpenOption();
                option.LogbookOpen.CurLogbookData = logbookData;
                option.LogbookOpen.CurLogbookDifficult = logbookDifficult;
                option.LogbookOpen.CurLogbookChapter = logbookChapter;
                Instance.StartCoroutine(Instance.ChangeInGameType(option, checker));
                return checker;
            }

            /// <summary>
            /// Halts battle and free updates by entering Block while the logbook UI is in use.
            /// </summary>
            public void EnterLogBook()
            {
                scene.ChangeGameState(GameState.Block);
            }

            public static void LogBookStart(Metadata.LogbookChapter chapter)
            {
                Instance.StartCoroutine(coroutine_LogBookStart(chapter));
            }

            /// <summary>
            /// Fades to white over 1 s, hides the logbook panel, starts the battle with the
            /// chapter's events and zoom 7, and fades back in over 2 s. Each fade is awaited frame
            /// by frame through IsFade.
            /// </summary>
            static IEnumerator coroutine_LogBookStart(Metadata.LogbookChapter chapter)
            {
                UI.FadePanel fadePanel = UIManager.Instance.Show<UI.FadePanel>();
                fadePanel.SetTime(1.0f);
                fadePanel.FadeOut();
                UnityEngine.UI.Image image = fadePanel.GetComponent<UnityEngine.UI.Image>();
                if (image != null)
                {
                    image.color = Color.white;
                }
                while (fadePanel.IsFade)
                {
                    yield return new WaitForEndOfFrame();
                }

                UIManager.Instance.Hide<UI.LogbookPanel>();
                Instance.ChangeGameState(GameState.Battle);
                StageEventManager.Instance.LoadEvent(chapter.StageEvent);
                CameraManager.Instance.SetOrthoSize(7.0f);

                fadePanel.SetTime(2.0f);
                fadePanel.FadeIn();
                image = fadePanel.GetComponent<UnityEngine.UI.Image>();
                if (image != null)
                {
                    image.color = Color.white;
                }
                while (fadePanel.IsFade)
                {
                    yield return new WaitForEndOfFrame();
                }
                UIManager.Instance.Hide<UI.FadePanel>();
            }

            public static void LeaveLogBookScene()
            {
                Instance.StartCoroutine(coroutine_LogBookLeave());
            }

            /// <summary>
            /// Fades out, restores the control panel, switches to free sailing through
            /// PlayerOnlyIniter.ChangeMode and waits for its checker before fading back in.
            /// </summary>
            static IEnumerator coroutine_LogBookLeave()
            {
                UI.FadePanel fadePanel = UIManager.Instance.Show<UI.FadePanel>();
                fadePanel.FadeOut();
                while (fadePanel.IsFade)
                {
                    yield return new WaitForEndOfFrame();
                }

                UIManager.Instance.Hide<UI.LogbookPanel>();
                UIManager.Instance.Show<UI.ControllPanel>();
                CoroutineChecker checker = PlayerOnlyIniter.ChangeMode();
                while (!checker.IsDone)
                {
                    yield return new WaitForEndOfFrame();
                }

                fadePanel.FadeIn();
                while (fadePanel.IsFade)
                {
                    yield return new WaitForEndOfFrame();
                }
                UIManager.Instance.Hide<UI.FadePanel>();
            }

            /// <summary>
            /// Enters Block, switches synchronously to this initer without loading (so its OnStart
            /// returns early), then pans the camera up 10 units during a 1.5 s fade and opens the
            /// logbook at chapter -1.
            /// </summary>
            public static void EnterLogBookScene()
            {
                Instance.ChangeGameState(GameState.Block);
                Instance.ChangeInGameType(typeof(LogbookOpenIniter));
                Instance.StartCoroutine(coroutine_LogBookEnter());
            }

            static IEnumerator coroutine_LogBookEnter()
            {
                UI.FadePanel fadePanel = UIManager.Instance.Show<UI.FadePanel>();
                Vector3 DPos = CameraManager.Instance.DestPos;
                DPos.y += 10.0f;
                CameraManager.Instance.SetDesirePos3(DPos, 3.0f);
                fadePanel.SetTime(1.5f);
                fadePanel.FadeOut();
                while (fadePanel.IsFade)
                {
                    yield return new WaitForEndOfFrame();
                }

                UI.LogbookPanel panel = UIManager.Instance.Show<UI.LogbookPanel>();
                panel.Init(UserDataManager.Instance.CurrentLogbookMatchDatas.Data, 0, -1, false);
                fadePanel.FadeIn();
                while (fadePanel.IsFade)
                {
                    yield return new WaitForEndOfFrame();
                }
                UIManager.Instance.Hide<UI.FadePanel>();
            }
        }

        /// <summary>
        /// Battle against a player preset. Depending on pvpType, the result returns to the map tool
        /// or the port, or reports a colony or world PvP result. Failure is handled exactly like a
        /// clear.
        /// </summary>
        public class PVPSchemaIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ArrayList metaList = new ArrayList();
                // The enemy ship is converted from the server preset; weapon and skin cards of
                // every enemy character are loaded synchronously.
                ingameSceneOption.PVP.pvpShipSerialData = ShipMap.ConvertShipServerToSerialData(ingameSceneOption.PVP.pvpEnemyPreset);
                ingameSceneOption.PVP.pvpShipSerialData.GetMetaList(ref metaList);
                foreach (Schema.Data.Character schemaCharacter in ingameSceneOption.PVP.pvpEnemyPreset.AllCharacters)
                {
                    if (schemaCharacter.Weapon != 0)
                    {
                        ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(schemaCharacter.Weapon), true);
                    }
                    if (schemaCharacter.Skin != 0)
                    {
                        ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(schemaCharacter.Skin), true);
                    }
                }
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                // Clears the replay's random trace and timer before seeding, so the recorded trace
                // starts with this battle.
                ReplayManager.Instance.ClearRandomTrace();
                ReplayManager.Instance.TimerReset();
                scene.InitDefault(true);
                scene.enemyShip.SetPos(Vector2.zero);
                // Stores the player's level for PvP spells and exposes the enemy characters
                // through GlobalSave until OnExit clears them.
                GlobalSave.Instance.PvpSpellUserLv = UserDataManager.Instance.UserLevel;
                GlobalSave.Instance.listPvpCharacter = SceneOption.PVP.pvpEnemyPreset.AllCharacters;
                ReplayManager.Instance.InitShipData(UserDataManager.Instance.ShipDeploySerialData, SceneOption.PVP.pvpShipSerialData, GlobalSave.Instance.RegionEnemyLvPlus, GlobalSave.Instance.RegionEnemyRankPlus, seed, GlobalSave.Instance.pvpEnemyLevel);
                scene.enemyShip.CreateShip(SceneOption.PVP.pvpShipSerialData, true);
                EnvironmentManager.Instance.LoadBackGroundPrefab("Sunset");
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(enemyHomePos);
                scene.enemyShip.DisableAllColliders();
                scene.ChangeGameState(GameState.Battle);
                StageEventManager.Instance.RelationTalk_BattleStart();
                Util.Debug.Log("RandSeed" + Util.Random.GetSeed());
                // Both ships are checked after creation, and ship skills are added after the
                // Battle state has been entered.
                scene.enemyShip.DuplicateMaxCheck();
                scene.myShip.DuplicateMaxCheck();
                scene.ShipSkill_Ally();
                scene.ShipSkill_Enemy();
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
                GlobalSave.Instance.listPvpCharacter = null;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                    deckPanel.ResistanceImage.gameObject.SetActive(false);
                    if (SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
                    {
                        deckPanel.SetPvpTipText(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 875)));
                    }
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            /// <summary>
            /// A loss takes the same result path as a win; the outcome is derived from pvpPercent.
            /// </summary>
            public void OnFail()
            {
                OnClear();
            }

            public void OnClear()
            {
                if (SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Myself)
                {
                    MapToolScene.Option mapToolOption = new MapToolScene.Option();
                    MapToolScene.RunType = MapToolScene.ApllicationRunType.ClientMode;
                    MapToolScene.PrevScene = SceneManager.Instance.CurrentScene.GetType();
                    SceneManager.Instance.LoadScene<MapToolScene>(mapToolOption);
                    return;
                }
                if (SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Friendly)
                {
                    PortScene.Option portOption = new PortScene.Option();
                    SceneManager.Instance.LoadScene<PortScene>(portOption);
                    return;
                }
                if (SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
                {
                    Galrolio.Network.Write(new Message.Module.Guild.GuildWarsAttackClear()
                    {
                        GuildNo = SceneOption.PVP.Guild_No,
                        Target = SceneOption.PVP.Guild_Target,
                        Zone = SceneOption.PVP.Guild_Zone,
                        Score = Instance.CalcColonyStarPoint(),
                        Rate = Instance.pvpPercent
                    }, true);
                }
                else
                {
                    Message.Module.Play.WorldPvPClearEx msg = new Message.Module.Play.WorldPvPClearEx();
                    msg.Idx = GlobalSave.Instance.pvpIdx;
                    msg.Region = GlobalSave.Instance.pvpRegion;
                    msg.Replay = ReplayManager.Instance.ToServerReplay(SceneOption.PVP.pvpEnemyPreset);
                    // A world PvP counts as won only above 50%, so exactly 50% is a loss. The
                    // percentage is also sent as the star value.
                    if (Instance.pvpPercent > 50)
                    {
                        msg.Win = true;
                    }
                    else
                    {
                        msg.Win = false;
                    }
                    msg.Stars = Instance.pvpPercent;
                    Galrolio.Network.Write(msg, true);
                }
            }
        }

        /// <summary>
        /// Free sailing with only the player's ship: resource and free-mode panels, all characters
        /// and map objects cleared, then a rebuilt ship.
        /// </summary>
        public class PlayerOnlyIniter : InGameSceneIniter
        {
            InGameScene scene;

            /// <summary>
            /// Replaces SceneOption with a sail option and reloads the scene with a null option, so
            /// the new static value is what the scene reads.
            /// </summary>
            public static void SceneLoad()
            {
                SceneOption = new Option();
                SceneOption.Mode = Enums.Ingame.GameMode.Sail;
                SceneOption.IniterType = typeof(PlayerOnlyIniter);
                SceneManager.Instance.LoadScene<InGameScene>(null);
            }

            /// <summary>
            /// Switches to free sailing in place with full loading. The returned checker becomes
            /// done after OnStart has run.
            /// </summary>
            public static CoroutineChecker ChangeMode()
            {
                CoroutineChecker checker = new CoroutineChecker();
                Option option = new Option();
                option.Mode = Enums.Ingame.GameMode.Sail;
                option.IniterType = typeof(PlayerOnlyIniter);
                Instance.StartCoroutine(Instance.ChangeInGameType(option, checker));
                return checker;
            }

            public static void ResourceLoad(Option ingameSceneOption)
            {
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                UI.ResourcePanel resourcePanel = UIManager.Instance.Show<UI.ResourcePanel>();
                resourcePanel.AddResourcePanel(UI.ResourcePanel.ResourceType.AllNomals);
                resourcePanel.Init(UI.ResourcePanel.StateType.Closed);
                UIManager.Instance.Show<UI.InGameFreeModePanel>();
                if (SceneOption.ResourceLoaded == false)
                    return;

                // Clears leftover characters and map objects and enters Free before the enemy ship
                // is terminated and the player's ship is rebuilt, so the rebuilt ship starts from
                // an empty world.
                MapObjectManager.Instance.TerminateAllMapObject();
                CharacterManager.Instance.TerminateAllCharacter();
                scene.ChangeGameState(GameState.Free);
                if (scene.enemyShip != null)
                {
                    scene.enemyShip.Terminate();
                }
                scene.InitDefault(true);
            }

            public void OnExit()
            {
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            public void OnClear()
            {
            }
        }

        /// <summary>
        /// Standard region stage. The enemy map, level and rank boosts, stage events in the
        /// player's language, map object levels and the background all come from the region enemy
        /// metadata; the clear reports coin score, golden region or stars.
        /// </summary>
        public class RegionEnemyIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ResourceManagerNew.Instance.Load(ingameSceneOption.RegionBattleNormal.CurrentRegionEnemy, true);
                ingameSceneOption.RegionBattleNormal.CurrentRegionEnemy.serialData.Map = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", ingameSceneOption.RegionBattleNormal.CurrentRegionEnemy.Map);
                ArrayList metaList = new ArrayList();
                ingameSceneOption.RegionBattleNormal.CurrentRegionEnemy.serialData.Map.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public virtual void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                Metadata.RegionEnemy regionEnemy = SceneOption.RegionBattleNormal.CurrentRegionEnemy;
                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(true);
                scene.enemyShip.SetPos(Vector2.zero);
                GlobalSave.Instance.RegionEnemyLvPlus = regionEnemy.LvPlus;
                GlobalSave.Instance.RegionEnemyRankPlus = regionEnemy.RankPlus;
                ReplayManager.Instance.InitShipData(UserDataManager.Instance.ShipDeploySerialData, regionEnemy.serialData.Map, GlobalSave.Instance.RegionEnemyLvPlus, GlobalSave.Instance.RegionEnemyRankPlus, seed, 0);
                scene.enemyShip.CreateShip(regionEnemy.serialData.Map, true);
                // English, both Chinese variants and Japanese have their own stage events; every
                // other language uses the default event.
                switch (ClientOption.Instance.Language)
                {
                    case SystemLanguage.English:
                        StageEventManager.Instance.LoadEvent(regionEnemy.StageEventEN);
                        break;
                    case SystemLanguage.ChineseTraditional:
                        StageEventManager.Instance.LoadEvent(regionEnemy.StageEventTW);
                        break;
                    case SystemLanguage.Chinese:
                        StageEventManager.Instance.LoadEvent(regionEnemy.StageEventCN);
                        break;
                    case SystemLanguage.Japanese:
                        StageEventManager.Instance.LoadEvent(regionEnemy.StageEventJP);
                        break;
                    default:
                        StageEventManager.Instance.LoadEvent(regionEnemy.StageEvent);
                        break;
                }
                EnvironmentManager.Instance.LoadBackGroundPrefab(regionEnemy.BackGroundPrefab);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(enemyHomePos);
                scene.enemyShip.DisableAllColliders();
                // Each map object's level is recalculated from the region's object level after the
                // ship is created.
                foreach (ObjInterface obj in scene.enemyShip.naviStage.objectsInNaviStage)
                {
                    obj.CalcLv(regionEnemy.MapObjectLv);
                }
                scene.ShipSkill_Ally();
                scene.ChangeGameState(GameState.Battle);
                StageEventManager.Instance.RelationTalk_BattleStart();
                // Island stages stop the background ground from scrolling.
                if (regionEnemy.Figure == Enums.Region.FigureType.Island)
                {
                    GameObject background = EnvironmentManager.Instance.GetCurBackGround();
                    foreach (GroundObjects ground in background.transform.GetComponentsInChildren<GroundObjects>())
                    {
                        ground.speed = 0.0f;
                    }
                }
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                    // Coin stages show the coin panel and hide resistance; other stages show stars
                    // and allow auto play.
                    if (SceneOption.RegionBattleNormal.CurrentRegionEnemy.Figure == Enums.Region.FigureType.Coin)
                    {
                        UIManager.Instance.Show<UI.CoinModePanel>();
                        deckPanel.ResistanceImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        deckPanel.ShowStarPanel();
                        deckPanel.ActiveAutoPlay();
                    }
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            /// <summary>
            /// Coin stages send the coin score. Golden regions send the region id. Other stages
            /// send the star count plus one, so 0 stars sends 1.
            /// </summary>
            public void OnClear()
            {
                if (SceneOption.RegionBattleNormal.CurrentRegionEnemy.Figure == Enums.Region.FigureType.Coin)
                {
                    Galrolio.Network.Write(new Message.Module.Play.CoinModeClear() { Score = GlobalSave.Instance.GetCoinModeScore() }, true);
                }
                else if (SceneOption.IsGoldenRegion)
                {
                    Galrolio.Network.Write(new Message.Module.Play.GoldenRegionClear() { Id = SceneOption.RegionBattleNormal.CurrentRegionEnemy.Id }, true);
                }
                else
                {
                    Galrolio.Network.Write(new Message.Module.Play.RegionClear() { Stars = (int)Instance.curStarCnt + 1 }, true);
                }
            }
        }

        /// <summary>
        /// Region extension stage. It is set up like RegionEnemyIniter, but from extension
        /// metadata, and also loads the extension's own asset bundle; the clear reports the next
        /// extension count.
        /// </summary>
        public class RegionExtensionIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ResourceManagerNew.Instance.Load(ingameSceneOption.RegionBattleExtension.CurrentExtension, true);
                ingameSceneOption.RegionBattleExtension.CurrentExtension.serialData.Map = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", ingameSceneOption.RegionBattleExtension.CurrentExtension.Map);
                ArrayList metaList = new ArrayList();
                ingameSceneOption.RegionBattleExtension.CurrentExtension.serialData.Map.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                Metadata.Extension extension = SceneOption.RegionBattleExtension.CurrentExtension;
                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(true);
                scene.enemyShip.SetPos(Vector2.zero);
                GlobalSave.Instance.RegionEnemyLvPlus = extension.LvPlus;
                GlobalSave.Instance.RegionEnemyRankPlus = extension.RankPlus;
                ReplayManager.Instance.InitShipData(UserDataManager.Instance.ShipDeploySerialData, extension.serialData.Map, GlobalSave.Instance.RegionEnemyLvPlus, GlobalSave.Instance.RegionEnemyRankPlus, seed, 0);
                scene.enemyShip.CreateShip(extension.serialData.Map, true);
                switch (ClientOption.Instance.Language)
                {
                    case SystemLanguage.English:
                        StageEventManager.Instance.LoadEvent(extension.StageEventEN);
                        break;
                    case SystemLanguage.ChineseTraditional:
                        StageEventManager.Instance.LoadEvent(extension.StageEventTW);
                        break;
                    case SystemLanguage.Chinese:
                        StageEventManager.Instance.LoadEvent(extension.StageEventCN);
                        break;
                    case SystemLanguage.Japanese:
                        StageEventManager.Instance.LoadEvent(extension.StageEventJP);
                        break;
                    default:
                        StageEventManager.Instance.LoadEvent(extension.StageEvent);
                        break;
                }
                extension.LoadAssetBundle(false);
                EnvironmentManager.Instance.LoadBackGroundPrefab(extension.BackGroundPrefab);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                Vector2 enemyHomePos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(enemyHomePos);
                scene.enemyShip.DisableAllColliders();
                foreach (ObjInterface obj in scene.enemyShip.naviStage.objectsInNaviStage)
                {
                    obj.CalcLv(extension.MapObjectLv);
                }
                scene.ShipSkill_Ally();
                scene.ChangeGameState(GameState.Battle);
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnClear()
            {
                // Sends the current extension count plus one.
                Galrolio.Network.Write(new Message.Module.Play.RegionExtensionClear() { ExtensionCount = UserDataManager.Instance.ExtensionCount + 1 }, true);
            }

            public void OnFail()
            {
            }
        }

        /// <summary>
        /// Replays a recorded region PvP. Both ships come from the recorded layouts, and the saved
        /// seed and random trace make the simulation repeat. It does the battle-enter steps itself
        /// instead of calling ChangeGameState.
        /// </summary>
        public class RegionReplayPVPIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ResourceManagerNew.Instance.Load(ingameSceneOption.RegionReplayPVP.AtkShipSerialData, true);
                ResourceManagerNew.Instance.Load(ingameSceneOption.RegionReplayPVP.DefShipSerialData, true);
                ArrayList metaList = new ArrayList();
                ingameSceneOption.RegionReplayPVP.AtkShipSerialData.GetMetaList(ref metaList);
                ingameSceneOption.RegionReplayPVP.DefShipSerialData.GetMetaList(ref metaList);
                ResourceManagerNew.Instance.LoadAsync(metaList, null, 3);
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                // The saved seed replaces a fresh one, so random rolls follow the recording.
                Util.Random.SetSeed(ReplayManager.Instance.saveSeed);
                ReplayManager.Instance.TimerReset();
                ReplayManager.Instance.OnCheckRandomTrace();
                UIManager.Instance.Show<UI.ControllPanel>();
                UIManager.Instance.Show<UI.UIReplayPanel>();

                Vector2 shipPos = new Vector2(-18.0f, -2.15f);
                scene.myShip.CreateShip(SceneOption.RegionReplayPVP.AtkShipSerialData, true);
                // As in InitDefault, every map object is flagged as map-tool after the attacker's
                // ship is created.
                foreach (MapObject mapObject in MapObjectManager.Instance.mapObjList)
                {
                    mapObject.isMaptool = true;
                }
                Data.Ship shipData = UserDataManager.Instance.CurrentShipMatchDatas.Data;
                scene.myShip.CharacterCannon.Init(shipData);
                shipData.Refresh(0);
                scene.myShip.SetPos(shipPos);
                CameraManager.Instance.SetCameraLimit(scene.CamLimit);
                CameraManager.Instance.SetPos(shipPos);
                scene.enemyShip.SetPos(Vector2.zero);
                scene.enemyShip.CreateShip(SceneOption.RegionReplayPVP.DefShipSerialData, true);
                scene.enemyShip.ShipReverse();
                float standardWidth = (scene.enemyShip.GetShipLength() + scene.myShip.GetShipLength()) * 0.5f;
                shipPos = new Vector2(0.0f + standardWidth, -2.15f);
                scene.enemyShip.SetPos(shipPos);
                scene.enemyShip.DisableAllColliders();
                EnvironmentManager.Instance.LoadBackGroundPrefab("Sunset");
                CameraManager.Instance.SetOrthoSize(12.0f);
                ReplayManager.Instance.DontSaveReplay();

                // Repeats the AI and caution setup from BattleStateEnter, because the state is
                // assigned directly below.
                for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
                {
                    Character character = CharacterManager.Instance.CharacterList[i];
                    if (character == null)
                        continue;

                    if (character.GetCurTeam() != Enums.Pirate.Team.Ally)
                    {
                        character.SetCurAi(character.metadata.AI);
                    }
                    else
                    {
                        if (character.GetCurAi() != Enums.CardMeta.AI.Search)
                        {
                            character.SetCurAi(Enums.CardMeta.AI.ReturnHome);
                        }
                        character.SetCautionState(true);
                    }
                }
                scene.ChargeAnimation(Team.Ally);
                scene.myShipMoveToEnemy();
                // Direct assignment skips ChangeGameState, so no enter or exit callbacks run and
                // BattleStateEnter is not called; the control panel was shown above instead.
                scene.state = GameState.Battle;
                UserDataManager.Instance.BattleSetting();
                StageEventManager.Instance.RelationTalk_BattleStart();
                Util.Debug.Log("RandSeed" + Util.Random.GetSeed());
                scene.enemyShip.DuplicateMaxCheck();
                scene.myShip.DuplicateMaxCheck();
                scene.ShipSkill_Ally();
                scene.ShipSkill_Enemy();
            }

            /// <summary>
            /// Clears the recorded actions and restores normal time, since the replay may have
            /// changed the time scale.
            /// </summary>
            public void OnExit()
            {
                GlobalSave.Instance.listPvpCharacter = null;
                ReplayManager.Instance.ClearAction();
                Time.timeScale = 1.0f;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel;
                    if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out deckPanel))
                    {
                        deckPanel.ResistanceImage.gameObject.SetActive(false);
                    }
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnClear()
            {
            }

            public void OnFail()
            {
            }
        }

        /// <summary>
        /// Placeholder mode that only keeps the scene reference and does nothing else.
        /// </summary>
        public class UnknownIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
            }

            public void OnExit()
            {
            }

            public void OnFail()
            {
            }

            public void OnStateEnter(GameState state)
            {
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnClear()
            {
            }
        }

        /// <summary>
        /// Colosseum match on the fixed Colosseum map. The opponent's deck and the player's
        /// colosseum preset are both created as hidden characters, and ColosseumStateUpdate summons
        /// them two at a time.
        /// </summary>
        public class ColosseumIniter : InGameSceneIniter
        {
            InGameScene scene;

            public static void ResourceLoad(Option ingameSceneOption)
            {
                ArrayList metaList = new ArrayList();
                ResourceManagerNew.Instance.Load(metaList, true);
                // This loads the colosseum option object itself, which holds the static promotion
                // effect fields.
                ResourceManagerNew.Instance.Load(SceneOption.colo, true);
                ingameSceneOption.colo.Map = ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", "Colosseum");
                foreach (Schema.Data.Character schemaCharacter in ingameSceneOption.colo.colosseumDeck)
                {
                    ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(schemaCharacter.Id), true);
                    if (schemaCharacter.Weapon != 0)
                    {
                        ResourceManagerNew.Instance.Load(TableDataManager.GetMetadata<Metadata.Card>(schemaCharacter.Weapon), true);
                    }
                }
            }

            /// <summary>
            /// Enemies are built from the opponent's schema characters, allies from the preset's
            /// owned characters. All are inactive and parked at (9999, 9999) until summoned.
            /// </summary>
            public void InitCharacter()
            {
                Vector3 hidePos = new Vector3(9999.0f, 9999.0f);
                SceneOption.colo.Character_Enemy = new List<Character>();
                SceneOption.colo.Character_Ally = new List<Character>();
                for (int i = 0; i < SceneOption.colo.colosseumDeck.Count; ++i)
                {
                    Data.Card cardData = new Data.Card();
                    cardData.Init(SceneOption.colo.colosseumDeck[i], null);
                    Character enemy = CharacterManager.Instance.AddCharacter(cardData);
                    enemy.gameObject.SetActive(false);
                    enemy.SetWorldPos(hidePos);
                    SceneOption.colo.Character_Enemy.Add(enemy);
                }

                Schema.Data.Preset preset = new Schema.Data.Preset();
                if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ColosseumAutoBattle, out preset))
                {
                    var chars = preset.Characters;
                    for (int i = 0; i < chars.Count; ++i)
                    {
                        SchemaDataMatch<Schema.Data.Character, Data.Card> characterData = UserDataManager.Instance.GetCharacterData(chars[i].uid);
                        Character ally = CharacterManager.Instance.AddCharacter(characterData.Data);
                        ally.gameObject.SetActive(false);
                        ally.SetWorldPos(hidePos);
                        SceneOption.colo.Character_Ally.Add(ally);
                    }
                }
            }

            public void OnStart(InGameScene scene)
            {
                this.scene = scene;
                if (SceneOption.ResourceLoaded == false)
                    return;

                UnityEngine.Random.seed = (int)Time.time;
                int seed = UnityEngine.Random.Range(0, 1000);
                Util.Random.SetSeed(seed);
                scene.InitDefault(false);
                scene.enemyShip.SetPos(Vector2.zero);
                scene.enemyShip.CreateShip(SceneOption.colo.Map, true);
                Vector2 mapPos = new Vector2(0.0f, -2.15f);
                scene.enemyShip.SetPos(mapPos);
                scene.enemyShip.DisableAllColliders();
                Rect camLimit = new Rect();
                camLimit.x = -20.0f;
                camLimit.y = -10.0f;
                camLimit.width = 40.0f;
                camLimit.height = 25.0f;
                CameraManager.Instance.SetCameraLimit(camLimit);
                EnvironmentManager.Instance.LoadBackGroundPrefab("Colosseum");
                // usedDeck starts empty for each match, because PickEnemyDeck moves entries into
                // it.
                SceneOption.colo.usedDeck = new List<Schema.Data.Character>();
                InitCharacter();
                scene.ChangeGameState(GameState.Colosseum);
                // Super auto play shows its panel immediately; AutoPlayUpdate would otherwise only
                // open it during ship battles.
                if (GlobalSave.Instance.SuperAutoPlay)
                {
                    UIManager.Instance.Show<UI.AutoPlayPanel>();
                }
            }

            public void OnExit()
            {
                GlobalSave.Instance.RegionEnemyLvPlus = 0;
                GlobalSave.Instance.RegionEnemyRankPlus = 0;
            }

            public void OnStateEnter(GameState state)
            {
                if (state == GameState.Battle)
                {
                    UI.InGameDeckPanel deckPanel = UIManager.Instance.Show<UI.InGameDeckPanel>();
                    deckPanel.Init(scene.myShip);
                }
            }

            public void OnStateExit(GameState state)
            {
            }

            public void OnFail()
            {
            }

            public void OnClear()
            {
            }
        }
        #endregion
    }
}

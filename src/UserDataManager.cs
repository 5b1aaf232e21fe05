/*
 * Holds the signed-in player's state in one Unity component reached through the static Instance:
 * currencies, ticket and rudder counters, ranking values, owned characters, items, skins, training
 * slots, mail, logbooks, ship presets and decorations, plus the gauges of the current battle.
 * Server schema objects come in through the Add and Set methods, which store them in keyed
 * collections and then call an OnRefresh method that repaints the matching UI panel or manager.
 * Selecting a preset runs through OnRefreshShipDeployData, which builds the deployed ship data and
 * then the boarding character and decoration lists that GetCaptrainData reads. Battle state is
 * reset by BattleSetting and then moved by IncFever, IncGunpowder, FireGunpowder and
 * DecreaseSpellMana. ScoreInfo packs a score and a win/loss record into one long.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Metadata;
using Data;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserDataManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in both the constructor and Awake, so it points at whichever UserDataManager was
    /// built or awakened last; several methods here read state through it rather than through this.
    /// </summary>
    public static UserDataManager Instance = null;
    
    public bool IsGuildDataReceived = false; // 길드데이터 존재여부
    public Data.Guild GuildData = new Data.Guild(); // 내가 가지고있는 길드데이터
    public Schema.Enums.GuildGrade.Type GuildMemberGrade; // 내 길드에서의 등급
    public List<int> GuildWarZones; // 길드전에서 가진 전투지역정보 (체크)

    public int ColosseumScore = 0;
    public int ColosseumRate = 0;
    public int ColosseumRank = 0;

    public int UpdateWantedPointWin = 0;
    public int UpdateWantedPointLose = 0;
    public int UpdateWantedPointScore = 0;
    public System.DateTime UpdateWantedPointTime = System.DateTime.UtcNow;

    public int WantedPoint = 0;
    public int WantedPointRate = 0;
    public int WantedPointRanking = 0;

    public int ArenaRankScore = 0;
    public int ArenaRankRanking = 0;

    public System.DateTime arenaFinishTime = System.DateTime.MinValue;
    public System.DateTime wantedPointFinishTime = System.DateTime.MinValue;
    public System.DateTime ColosseumFinishTime = System.DateTime.MinValue;
    public System.DateTime PlunderEnd = System.DateTime.MinValue;
    public System.DateTime PlunderStart = System.DateTime.MinValue;
    public System.DateTime PlunderNext = System.DateTime.MinValue;

    /// <summary>
    /// These are ObscuredInt values from the Anti-Cheat Toolkit, which keeps them encoded in memory
    /// and converts implicitly to and from int, so SetGameMoney and SetCurrency can assign plain
    /// ints.
    /// </summary>
    public ObscuredInt MagicBeer = 0;   // 매직비어
    public ObscuredInt GameMoney = 0;   // 게임머니
    public ObscuredInt CashMoney = 0;   // 캐시
    public ObscuredInt Honor = 0;       // 명예

    /// <summary>
    /// Ticket, Rudder and PlunderRudder each have a maximum and a refresh time. SetCurrency fills
    /// the count and the refresh DateTime from the server currency, while the maximums keep the
    /// values they start with here.
    /// </summary>
    public int Ticket = 0;              // 배 입장 티켓
    public int MaxTicket = 60;
    public System.DateTime RefreshTicket;
    public bool TicketNeedRefresh = false;

    public int Rudder = 0;              // 항로
    public int MaxRudder = 60; 
    public System.DateTime RefreshRudder;
    public bool RudderNeedRefresh = false;

    public int PlunderRudder = 0;       // 약탈 항로     
    public int MaxPlunderRudder = 10;
    public System.DateTime RefreshPlunderRudder;
    public bool PlunderRudderNeedRefresh = false;

    public string UserName = string.Empty;
    public int UserLevel = 1;
    public UserLevel UserLevelData = null;
    public ObscuredInt MaxGunpowder = 300;  // 현재 최대 소모 화약
    public ObscuredInt MaxSpellMana = 100;  // 마법 최대 소모치
    public ObscuredInt ArenaScore = 0;    // 아레나 잡으면서 얻은 점수 레드오션 점수

    public int PirateStoageSize = 0;
    public int ItemStoageSize = 0;


    /// <summary>
    /// Key into ShipPresets. It starts at slot 1 and changes only through SeletPreset, which
    /// accepts a slot only if a preset is stored for it.
    /// </summary>
    public int SelectedPresetSlot = 1;
    /// <summary>
    /// The preset of the selected slot. OnRefreshShipDeployData replaces it with the local "myship"
    /// layout when it is null or its Id is 0, and derives ShipDeploySerialData from it.
    /// </summary>
    public Schema.Data.Preset ShipDeployData = null;
    public SerialData.Ship ShipDeploySerialData;
    public Dictionary<int, Schema.Data.Preset> ShipPresets = new Dictionary<int, Schema.Data.Preset>();
    /// <summary>
    /// A subset of CharacterDatas holding the same match objects for characters whose schema
    /// Favorite flag was set when AddCharacter ran. RemoveCharacter drops the entry from both
    /// collections.
    /// </summary>
    public SchemaDataList<int, Schema.Data.Character, Data.Card> FavoriteCharacterDatas = new SchemaDataList<int, Schema.Data.Character, Data.Card>();
    /// <summary>
    /// Keyed by character UID and rebuilt from scratch by OnRefreshBordingCharacters or
    /// AutoRefreshBoardingDataCharacter. GetTopPowerInBordingCharacter reads it.
    /// </summary>
    public SchemaDataList<int, Schema.Data.Character, Data.Card> BoardingCharacterDatas = new SchemaDataList<int, Schema.Data.Character, Data.Card>();
    /// <summary>
    /// A second index over the same match objects as TraningSlotDatas, keyed by CharacterUID
    /// instead of SlotUID, so AddTraningSlot can refuse a character that already sits in a slot.
    /// </summary>
    public SchemaDataList<int, Schema.Data.TrainingSlot, Data.TrainingSlot> TraningSlotDatasByCharacterId = new SchemaDataList<int, Schema.Data.TrainingSlot, Data.TrainingSlot>();

    /// <summary>
    /// Characters and items are keyed by server UID, so finding an item by table Id needs the scan
    /// in IsHaveItemID.
    /// </summary>
    public SchemaDataList<int, Schema.Data.Character, Data.Card> CharacterDatas = new SchemaDataList<int, Schema.Data.Character, Data.Card>();
    public SchemaDataList<int, Schema.Data.Character, Data.Item> ItemDatas = new SchemaDataList<int, Schema.Data.Character, Data.Item>();
    /// <summary>
    /// Keyed by table Id rather than UID, so AddSkin keeps one stored entry per skin type.
    /// </summary>
    public SchemaDataList<int, Schema.Data.Character, Data.Item> SkinDatas = new SchemaDataList<int, Schema.Data.Character, Data.Item>();
    public SchemaDataList<int, Schema.Data.TrainingSlot, Data.TrainingSlot> TraningSlotDatas = new SchemaDataList<int, Schema.Data.TrainingSlot, Data.TrainingSlot>();
    /// <summary>
    /// Mail lists are SortedLists keyed by mail UID, so they iterate in ascending UID order.
    /// AddMail fills only the General and PVP lists.
    /// </summary>
    public SortedList<int,Schema.Data.Mail> NormalMailDatas = new SortedList<int, Schema.Data.Mail>();
    public SortedList<int,Schema.Data.Mail> PVPMailDatas = new SortedList<int, Schema.Data.Mail>();
    public SortedList<int,Schema.Data.Mail> PlunderMailDatas = new SortedList<int, Schema.Data.Mail>();
    /// <summary>
    /// The number of owned characters per table Id, raised by AddCharacter and lowered by
    /// RemoveCharacter. A key stays present at zero, and IsHavePirate treats zero as not owned.
    /// </summary>
    public SortedList<int, int> PirateIDCounter = new SortedList<int, int>();
    public int ExtensionRegion = 0;
    public int ExtensionCount = 0;
    public bool OnLogin = false;
    public int TutorialStep = 0;
    public SchemaDataList<uint, SchemaData.Logbook, Data.Logbook> LogbookDatas = new SchemaDataList<uint, SchemaData.Logbook, Data.Logbook>();
    public List<int> TutorialCheck = new List<int>();

    public SortedList<int, Data.User> FriendsDatas = new SortedList<int, Data.User>();

    /// <summary>
    /// Gauges of the current battle, reset by BattleSetting. GunpowderCost is capped at
    /// MaxGunpowder. FeverCnt is clamped to 0..100 by IncFever. FeverBool is 1 while fever is
    /// active and 0 otherwise. feverTime goes back to 0 on every positive fever gain.
    /// </summary>
    public ObscuredInt GunpowderCost = 0;
    public ObscuredInt SpellMana = 0;
    public ObscuredInt FeverCnt = 0;
    public ObscuredInt FeverBool = 0;
    public float feverTime = 0.0f;
    

    /// <summary>
    /// DecoDatas holds counts per decoration table Id, set directly through SetDecoData.
    /// BoardingDecoDatas is recounted from the deployed ship layout by OnRefreshBoardingDeco.
    /// </summary>
    public Dictionary<int, int> DecoDatas = new Dictionary<int, int>();
    public Dictionary<int, int> BoardingDecoDatas = new Dictionary<int, int>();
    public List<int> haveShips = new List<int>();
    public List<int> haveCannons = new List<int>();
    public List<int> haveThemes = new List<int>();
    
    /// <summary>
    /// Event names that RunPopStageEvent will not load again. TutorialStepCheck seeds it with the
    /// scripts of tutorial steps already passed.
    /// </summary>
    public List<string> AlreadyPopStageEvent = new List<string>();

    /// <summary>
    /// Missions, ListTrap and ListSpell start as null. While a list is null, the trap and spell
    /// getters return level 1 and cooldown 0 and the setters do nothing.
    /// </summary>
    public List<Schema.Data.Mission> Missions = null;
    public List<Schema.Data.Trap> ListTrap = null;

    /// <summary>
    /// Spell objects built for the current battle by BattleSetting from the ship metadata.
    /// ListSpell is separate and holds schema records of level and cooldown per spell Id.
    /// </summary>
    public List<Spell> curSpellList = new List<Spell>();
    public List<Schema.Data.Spell> ListSpell = null;

    internal bool Withdraw;

    /// <summary>
    /// Setting Instance here as well as in Awake makes the reference available as soon as the
    /// object is constructed.
    /// </summary>
    public UserDataManager()
    {
        Instance = this;
    }
    private void Awake()
    {
        Instance = this; 
    }
    // 랭킹에 필요함 수정하지마시오
    public int UserIdx { get { return AuthenticationManager.Instance.UserNo; } }

    // 프리셋관련
    #region PREASET
    public Schema.Data.Preset GetCurPreset()
    {
        // Returns the preset of SelectedPresetSlot, or null when the dictionary is null or has no
        // entry for that slot.
        if(ShipPresets == null){
            return null;
        }

        Schema.Data.Preset ret;
        if (false == ShipPresets.TryGetValue(SelectedPresetSlot, out ret)) 
        {
            return null;
        }

        return ret;
    } 
    /// <summary>
    /// Preset함수
    /// </summary>
    /// <returns>The captrain data.</returns>
    public Data.Card GetCaptrainData()
    {
        // Falls back to the strongest boarding character when there is no current preset, its
        // CaptainUID is 0, or that UID is not an owned character. Otherwise it returns the
        // captain's card.
        SchemaDataMatch<Schema.Data.Character, Data.Card> card = null;  
        Schema.Data.Preset curPreset = Instance.GetCurPreset();

        if (curPreset == null) {
            return GetTopPowerInBordingCharacter();
        }
        if (curPreset.CaptainUID == 0) {
            return GetTopPowerInBordingCharacter();
        }
        if (Instance.CharacterDatas.TryGetValue(curPreset.CaptainUID, out card) == false) {
            return GetTopPowerInBordingCharacter();
        }


        return card.Data;
    }
    /// <summary>
    /// Preset함수
    /// 탑승캐릭들의 총합 위력값이 높은 캐릭터를 리턴.
    /// </summary>
    /// <returns>The top power in boarding character.</returns>
    public Data.Card GetTopPowerInBordingCharacter()
    {
        // Picks the boarding card with the largest displayed attack plus HP. Only a strictly
        // smaller total is skipped, so a tie goes to the later entry: totals 300, 500, 500 select
        // the third. Returns null when nobody is boarding.
        Data.Card result = null;
        float power = 0;

        foreach(var item in UserDataManager.Instance.BoardingCharacterDatas)
        {
            float total = item.Value.Data.GetDisplayAttack() + item.Value.Data.GetDisplayHP();
            if (power > total)
                continue;
            
            power = total;
            result = item.Value.Data;
        }

        return result;
    }
    #endregion
    #region Ship

    public SchemaDataMatch<SchemaData.Ship, Data.Ship> CurrentShipMatchDatas{get;private set;}
    #endregion

    #region Logbook

    public SchemaDataMatch<SchemaData.Logbook, Data.Logbook> CurrentLogbookMatchDatas{get;private set;}

    #endregion

    public void AddMail(Schema.Data.Mail mail)
    {
        // Remove before Add replaces an existing mail with the same UID, because SortedList.Add
        // throws on a duplicate key. Mail of any other type is not stored by this method.
        switch(mail.Type)
        {
            case Schema.Enums.Mail.Type.General:
                NormalMailDatas.Remove(mail.UID);
                NormalMailDatas.Add(mail.UID, mail);
                break;
            case Schema.Enums.Mail.Type.PVP:
                PVPMailDatas.Remove(mail.UID);
                PVPMailDatas.Add(mail.UID, mail);
                break;
        }
    }

    #region GLOBAL PREASET 게임 전체에삽입
    /// <summary>
    /// GlobalSave is a struct held in a field, so SetCurSelecetLevel writes curSelectLevel in place
    /// and GetCurSelectRegion reads the same stored value.
    /// </summary>
    struct GlobalSave
    {
        public int curSelectLevel;
    }
    GlobalSave globalSave = new GlobalSave();

    /// <summary>
    /// Map값 바뀔때마다 갱신해주는함수
    /// </summary>
    /// <param name="region">Region.</param>
    public void SetCurSelecetLevel(int region)
    {
        globalSave.curSelectLevel = region;
    }
    public int GetCurSelectRegion()
    {
        return globalSave.curSelectLevel;
    }
#endregion

    public void DataClear()
    {
        // Empties the owned collections and resets ListTrap and the extension counters.
        // Currencies, levels, presets and the battle gauges keep their values.
        ListTrap = null;
        AlreadyPopStageEvent.Clear();
        CharacterDatas.Clear();
        FavoriteCharacterDatas.Clear();
        PirateIDCounter.Clear();
        TutorialCheck.Clear();

        DecoDatas.Clear();

        ExtensionRegion = 0;
        ExtensionCount = 0;
        DecoDatas.Clear();
        BoardingDecoDatas.Clear();
        haveShips.Clear();
        haveCannons.Clear();
        haveThemes.Clear();

        ItemDatas.Clear();
        SkinDatas.Clear();
        NormalMailDatas.Clear();
        PVPMailDatas.Clear();
        LogbookDatas.Clear();
        TraningSlotDatasByCharacterId.Clear();
        TraningSlotDatas.Clear();

        // The existing ship match is kept, and its accuracy, impact and power levels go back to 1.
        if (CurrentShipMatchDatas != null)
        {
            CurrentShipMatchDatas.SchemaData.AccuracyLevel = 1;
            CurrentShipMatchDatas.SchemaData.ImpactLevel = 1;
            CurrentShipMatchDatas.SchemaData.PowerLevel = 1;
        }
        // Runs after the clearing, so OnRefreshShipDeployData rebuilds BoardingCharacterDatas
        // against the now empty CharacterDatas and ends with no boarding characters.
        OnRefreshAll();

    }
    public void RunPopStageEvent(string eventName)
    {
        // Each event name is loaded at most once until DataClear or TutorialStepCheck clears the
        // list. The name is recorded before LoadEvent is called.
        for (int i = 0; i < AlreadyPopStageEvent.Count; i++)
        {
            if (AlreadyPopStageEvent[i].CompareTo(eventName) == 0)
            {
                return;
            }
        }

        AlreadyPopStageEvent.Add(eventName);
        StageEventManager.Instance.LoadEvent(eventName);
    }
    public void BattleSetting()
    {
        // The spell list is cleared first and rebuilt only when an in-game scene with a player
        // ship exists. Without one, the list stays empty and MaxSpellMana keeps its previous
        // value.
        curSpellList.Clear();

        if (Scene.InGameScene.Instance != null)
        {
            if (Scene.InGameScene.Instance.myShip != null)
            {
                Metadata.Ship shipmet = TableDataManager.GetMetadata<Metadata.Ship>(
                    Scene.InGameScene.Instance.myShip.GetBaseShipTable());

                if (shipmet != null)
                {
                    MaxSpellMana = shipmet.Mana;

                    // Each spell id of the ship becomes a level-1 spell object only if its
                    // metadata exists and its type is Electronic or Heal; other types are skipped.
                    // For example, ids {a, b}, where a has no metadata and b is Heal, yield one
                    // Spell_Heal.
                    for (int i = 0; i < shipmet.Spells.Length; i++)
                    {
                        int id = shipmet.Spells[i];

                        Metadata.Spell spellmet = TableDataManager.GetMetadata<Metadata.Spell>(id);

                        if (spellmet == null)
                            continue;
                        
                        Spell spell = null;

                        switch (spellmet.Type)
                        {
                            case Spell.Type.Electronic:
                                spell = new Spell_Electronic(1);
                                break;

                            case Spell.Type.Heal:
                                spell = new Spell_Heal(1);
                                break;
                        }

                        if (spell == null)
                            continue;
                        
                        curSpellList.Add(spell);
                    }
                }
            }
        }
        // The battle starts with full gunpowder and mana, an empty fever gauge, fever off and no
        // arena score.
        GunpowderCost = MaxGunpowder;
        SpellMana = MaxSpellMana;
        FeverCnt = 0;
        FeverBool = 0;
        feverTime = 0;
        ArenaScore = 0;
    }
    public void IncArenaScore(int score)
    {
        ArenaScore += score;
    }
    public void IncFever(int f)
    {
        // Fever gain is ignored below the fever unlock level, outside an in-game scene, and in the
        // Colosseum, Arena and Ground modes.
        if (Instance.UserLevel < Config.OpenLevel.Fever)
            return;
        
        if (Scene.InGameScene.Instance == null)
            return;

        if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum || Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Arena)
            return;

        if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Ground)
            return;

		// Fever starts only when the gauge goes above 100, not when it reaches exactly 100. From
		// 95, adding 5 gives 100 and nothing happens; adding 10 gives 105, which is clamped to 100
		// and starts fever.
		FeverCnt += f;
        if (100 < FeverCnt)
        {
            FeverCnt = 100;
            // The FeverBool check lets the enemy status effect, the panel animation and the effect
            // prefab run once per fever. Later overflows while fever is on only clamp the gauge.
            if (1 != FeverBool && Scene.InGameScene.Instance != null)
            {
                // add status effect to enemy team
                if (Scene.InGameScene.Instance.enemyShip != null)
                {
                    List<Character> list = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
                    Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(Config.Fever.FeverStatusEffect);

                    for (int i = 0; i < list.Count; i++)
                    {
                        // The fever status effect goes only to characters on the enemy ship whose
                        // current team value is 0.
                        if (0 != list[i].GetCurTeam())
                            continue;

                        list[i].AddStatusEffect(meta, null, null, false);
                        list[i].OnStartFeverInEnmyShip();
                    }
                }

                UI.InGameDeckPanel inpanel;
                if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out inpanel))
                {
                    inpanel.OnFeverAni();

                    Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_FeverOn, inpanel.GetFeverObj(), inpanel.GetFeverObj());
                }
            }

            
            FeverBool = 1;
		}


        // A gauge pushed below 0 by a negative f ends fever. Both values return to 0, and
        // characters of the Enemy team on the enemy ship get OnFinishFeverInEnemyShip.
        if (0 > FeverCnt)
        {
            FeverBool = 0;
            FeverCnt = 0;

            // ResetStat
            if (Scene.InGameScene.Instance.enemyShip != null)
            {
                List<Character> list = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].GetCurTeam() != Enums.Pirate.Team.Enemy)
                        continue;

                    list[i].OnFinishFeverInEnemyShip();
                }
            }
        }

        // Any positive gain plays the panel's fever animation and sets feverTime back to 0,
        // whether or not fever started.
        if (f > 0)
        {
            UI.InGameDeckPanel inpanel;
            if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out inpanel))
                inpanel.OnFeverAni();
            
            feverTime = 0.0f;
        }
    }
    public void IncGunpowder(int c)
    {
        // Gunpowder rises by c but never beyond MaxGunpowder: 250 plus 80 with a maximum of 300
        // gives 300. The deck panel, if open, is given the new target value.
        GunpowderCost += c;
        if (MaxGunpowder < GunpowderCost)
        {
            GunpowderCost = MaxGunpowder;
        }

        UI.InGameDeckPanel inpanel;
        if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out inpanel))
            inpanel.SetDestGunpowder(GunpowderCost);
    }

    public void FireGunpowder()
    {
        // Each shot costs 100 and the gauge floors at 0, so 250 becomes 150 and 60 becomes 0. The
        // open panel gets the new value and plays the fire animation.
        GunpowderCost -= 100;
        if (GunpowderCost < 0)
        {
            GunpowderCost = 0;
        }

        UI.InGameDeckPanel inpanel;
        if (UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out inpanel))
        {
            inpanel.SetDestGunpowder(GunpowderCost);
            inpanel.GunpowderFireAni();
        }
    }

    //! 함정 갯수가 있는지 체크
    public int GetDecoCount(int tableId)
    {
        int count = 0;
        // A table Id with no entry counts as 0.
        if (false == DecoDatas.TryGetValue(tableId, out count))
        {
            return 0;
        }

        return count;
    }
    //! 함정 갯수 설정
    public void SetDecoData(int tableId, int cnt)
    {
        int count = 0;

        // Overwrites any existing count for the table Id with cnt, or adds the key when it is
        // missing.
        if (false == DecoDatas.TryGetValue(tableId, out count))
        {
            DecoDatas.Add(tableId, cnt);
            return;
        }

        DecoDatas.Remove(tableId);
        DecoDatas.Add(tableId, cnt);
    }
    //! 프리셋설정
    public void SetPreset(int slot, Schema.Data.Preset data)
    {
        Schema.Data.Preset info;
        // Stores or replaces the preset for the slot without touching SelectedPresetSlot or
        // ShipDeployData. New data for the selected slot is deployed only when SeletPreset runs
        // again.
        if (false == ShipPresets.TryGetValue(slot, out info))
        {
            ShipPresets.Add(slot, data);
            return;
        }
        ShipPresets.Remove(slot);
        ShipPresets.Add(slot, data);
    }
    //! 슬롯 선택
    public bool SeletPreset(int slot)
    {
        Schema.Data.Preset info;

        // Only a stored slot is accepted. It becomes the selection, its preset becomes
        // ShipDeployData, and OnRefreshShipDeployData rebuilds the ship, boarding characters and
        // boarding decorations. An unknown slot returns false and changes nothing.
        if (ShipPresets.TryGetValue(slot, out info))
        {
            SelectedPresetSlot = slot;
            ShipDeployData = info;
            OnRefreshShipDeployData();
            return true;
        }

        return false;
    }
    //! 함정 갯수가 있는지 체크
    public int GetBoardingDecoCount(int tableId)
    {
        int count = 0;
        if (false == BoardingDecoDatas.TryGetValue(tableId, out count))
        {
            return 0;
        }

        return count;
    }
    //! 함정 갯수 설정
    public void IncBoardingDecoCount(int tableId)
    {
        int count = 0;

        // The first occurrence stores 1; later ones store the old count plus 1.
        if (false == BoardingDecoDatas.TryGetValue(tableId, out count))
        {
            BoardingDecoDatas.Add(tableId, 1);
            return;
        }

        BoardingDecoDatas.Remove(tableId);
        BoardingDecoDatas.Add(tableId, count + 1);
    }
    public void DecBoardingDecoCount(int tableId)
    {
        int count = 0;

        if (false == BoardingDecoDatas.TryGetValue(tableId, out count))
        {
            return;
        }

        // The key is removed and put back only while the new count stays positive. A count of 1
        // therefore removes the entry entirely, and BoardingDecoDatas never holds a zero.
        BoardingDecoDatas.Remove(tableId);

        if (count - 1 > 0)
        {
            BoardingDecoDatas.Add(tableId, count - 1);
        }
    }

    public void SetTrapLv(int index, int level, long cool = 0)
    {
        if (ListTrap == null)
            return;

        // Updates the level and cooldown of the trap with this Id, or appends a new record when
        // none matches. The cooldown is 0 when omitted.
        bool check = false;
        for (int i = 0; i < ListTrap.Count; i++)
        {
            if (ListTrap[i].Id == index)
            {
                ListTrap[i].Level = level;
                ListTrap[i].CoolDown = cool;
                check = true;
                return;
            }
        }
        if (!check)
        {
            Schema.Data.Trap data = new Schema.Data.Trap();
            data.Id = index;
            data.CoolDown = cool;
            data.Level = level;
            ListTrap.Add(data);
        }
    }
    public int GetTrapLv(int index)
    {
        // An unknown trap or a null list reads as level 1.
        if (ListTrap == null)
            return 1;
        
        for (int i = 0; i < ListTrap.Count; i++)
        {
            if (ListTrap[i].Id == index)
            {
                return ListTrap[i].Level;
            }
        }

        return 1;
    }
    public long GetTrapCoolTime(int index)
    {
        // An unknown trap or a null list reads as cooldown 0.
        if (ListTrap == null)
            return 0;

        for (int i = 0; i < ListTrap.Count; ++i)
        {
            if (ListTrap[i].Id == index)
                return ListTrap[i].CoolDown;
        }

        return 0;
    }

    public void SetSpellLv(int index, int level, long cool = 0)
    {
        // Same rules as SetTrapLv, applied to ListSpell.
        if (ListSpell == null)
            return;

        bool check = false;
        for (int i = 0; i < ListSpell.Count; i++)
        {
            if (ListSpell[i].Id == index)
            {
                ListSpell[i].Level = level;
                ListSpell[i].CoolDown = cool;
                check = true;
                return;
            }
        }
        if (!check)
        {
            Schema.Data.Spell data = new Schema.Data.Spell();
            data.Id = index;
            data.CoolDown = cool;
            data.Level = level;
            ListSpell.Add(data);
        }
    }

    public long GetSpellCoolTime(int index)
    {
        // An unknown spell or a null list reads as cooldown 0.
        if (ListSpell == null)
            return 0;

        for (int i = 0; i < ListSpell.Count; ++i)
        {
            if (ListSpell[i].Id == index)
                return ListSpell[i].CoolDown;
        }

        return 0;
    }

    public int GetSpellLv(int index)
    {
        // An unknown spell or a null list reads as level 1.
        if (ListSpell == null)
            return 1;

        for (int i = 0; i < ListSpell.Count; i++)
        {
            if (ListSpell[i].Id == index)
            {
                return ListSpell[i].Level;
            }
        }

        return 1;
    }

    public void SetUserLevel(int level)
    {
        // The level and its metadata row are set together, so UserLevelData matches UserLevel.
        UserLevel = level;
        UserLevelData = TableDataManager.GetMetadata<UserLevel>(level);
    }

    public bool GetIsTutorialComplete(int id)
    {
        if (this.TutorialCheck.Contains(id))
        {
            return true;
        }

        return false;
    }

    public void TutorialComplete(int id)
    {
        // Repeated ids are ignored, so TutorialCheck holds each id once.
        if (this.TutorialCheck.Contains(id))
        {
            return;
        }

        this.TutorialCheck.Add(id);
    }


    #region Training Slot
    //! 트레이닝 슬롯 추가
    public SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> AddTraningSlot(Schema.Data.TrainingSlot schemaData, bool isRefresh = true)
    {
		// 데이터 중복 체크
		// 이미 슬롯에 들어가 있을 경우 패스
		if (schemaData.CharacterUID != 0)
        {
            // A slot that names a character returns null, without being added, when that character
            // already has a slot or is not in CharacterDatas. A CharacterUID of 0 skips both
            // checks.
            if (TraningSlotDatasByCharacterId.ContainsKey(schemaData.CharacterUID))
            {
                return null;
            }
            if (!CharacterDatas.ContainsKey(schemaData.CharacterUID))
            {
                return null;
            }
        }

        // 슬롯 추가
        SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingSlot = TraningSlotDatas.Add(schemaData.SlotUID, schemaData);
        
        // 캐릭터 정보 트레이닝 슬롯에 추가
        if (schemaData.CharacterUID != 0)
        {
            // Only slots with a character enter the by-character index; both collections then
            // share the same match object.
            TraningSlotDatasByCharacterId.Add(schemaData.CharacterUID, trainingSlot);
        }

        // Passing isRefresh false lets a caller add many slots and repaint the training panel
        // once.
        if (isRefresh)
        {
            OnRefreshTrainingSlotData();
        }

        return trainingSlot;
    }

    #endregion

    #region Inventory

    public object AddCard(Schema.Data.Character schemaData, bool isRefresh = true)
    {
        // Returns a Data.Card or a Data.Item. It returns null when the table Id has no metadata,
        // when the inventory type is not handled, or after an exception has been logged.
        Metadata.Card metadata = TableDataManager.GetMetadata<Metadata.Card>(schemaData.Id);
        if (metadata == null)
            return null;

        metadata.Bind = true;
        try
        {
            // 신규 데이터 추가
            if (schemaData.UID == 0) //로컬
            {
                // A UID of 0 marks a card not held by the server. Pirate and Item cards are built
                // as standalone objects and returned without being stored; other inventory types
                // continue to the paths below.
                switch (metadata.Inventory)
                {
                    case Enums.CardMeta.InventoryType.Pirate:
                        Data.Card ret = new Data.Card();
                        ret.Init(schemaData);
                        return ret;

                    case Enums.CardMeta.InventoryType.Item:
                        Data.Item ret1 = new Data.Item();
                        ret1.Init(schemaData);
                        return ret1;
                }
            }

            // For stackable non-pirate cards, the incoming Count is taken as the total now held.
            // For an owned UID, the returned Item carries only the difference and the stored count
            // becomes the total: held 5 and incoming 8 give a returned count of 3 and a stored
            // count of 8.
            if(metadata.CharType != Enums.CardMeta.CardType.Pirate && metadata.IsStackable())
            {
                // 추가해려는(서버의) 스키마 수량이 전혀 없다.
                if (schemaData.Count == 0)
                    return null;

                // 기존 소지하고 있는 카드에 수량 추가
                Schema.Data.Character carddata;
                if (ItemDatas.TryGetValue(schemaData.UID, out SchemaDataMatch<Schema.Data.Character, Data.Item> match))
                {
                    carddata = Data.Data.DuplicateSchema(schemaData);
                    Data.Item ret = new Data.Item();

                    carddata.Count -= match.SchemaData.Count;
                    ret.Init(carddata);

                    match.SchemaData.Count = schemaData.Count;
                    match.Refresh();

                    return ret;
                }

                // 추가해려는(서버의) 스키마 수량이 전혀 없다.
                if (schemaData.Count == 0)
                    return null;
            }


            // 카드 추가
            switch (metadata.Inventory)
            {
                // New cards go to the character, item or skin collection according to their
                // inventory type. The return value is the Data object of the stored match.
                case Enums.CardMeta.InventoryType.Pirate:
                    return AddCharacter(schemaData, isRefresh).Data;

                case Enums.CardMeta.InventoryType.Item:
                    return AddItem(schemaData, isRefresh).Data;

                case Enums.CardMeta.InventoryType.Other:
                    return AddSkin(schemaData, isRefresh).Data;
            }
        }
        catch (System.Exception)
        {
            // Any exception inside the adding paths becomes a single log line and a null return.
            Util.Debug.LogError("CardAddInventoryErr");
        }

        return null;
    }

    public bool IsHaveItemID(int tableID)
    {
        // ItemDatas is keyed by UID, so a table Id can only be found by a linear scan. Null
        // matches are skipped.
        for (int i = 0; i < ItemDatas.List.Count; i++)
        {
            var item = ItemDatas.List[i];
            SchemaDataMatch<Schema.Data.Character, Data.Item> match = item.value;
            if (match == null)
                continue;


            if ( match.SchemaData.Id == tableID )
                return true;
        }

        return false;
    }

    public void RemoveCard(int uid, bool isRefresh = true)
    {
        // Items are checked first, then characters. A UID found in neither collection is ignored.
        if (ItemDatas.ContainsKey(uid))
        {
            RemoveItem(uid, isRefresh);
        }
        else if (CharacterDatas.ContainsKey(uid))
        {
            RemoveCharacter(uid, isRefresh);
        }
    }


    #region Equip

    /// <summary>
    /// UID는 캐릭터 UID
    /// </summary>
    public Data.Card EquipItem(int characterUid, int itemUid)
    {
        // Returns null without changes if either UID is unknown. Otherwise the item's table Id,
        // level and rank go into the character's slot for its type (accessories carry no rank).
        // The item then leaves ItemDatas without triggering the item refresh.
        if (!CharacterDatas.TryGetValue(characterUid, out SchemaDataMatch<Schema.Data.Character, Data.Card> match))
            return null;

        if (!ItemDatas.TryGetValue(itemUid, out SchemaDataMatch<Schema.Data.Character, Data.Item> item))
            return null;

        switch (item.Data.metadata.CharType)
        {
            case Enums.CardMeta.CardType.Weapon:
                match.SchemaData.Weapon = item.SchemaData.Id;
                match.SchemaData.WeaponLv = item.Data.GetLevel();
                match.SchemaData.WeaponRank = item.Data.GetRank();
                break;

            case Enums.CardMeta.CardType.Armor:
                match.SchemaData.Armor = item.SchemaData.Id;
                match.SchemaData.ArmorLv = item.Data.GetLevel();
                match.SchemaData.ArmorRank = item.Data.GetRank();
                break;

            case Enums.CardMeta.CardType.Accessory:
                match.SchemaData.Accessory = item.SchemaData.Id;
                match.SchemaData.AccLv = item.Data.GetLevel();
                break;
        }

        match.Refresh();
        RemoveItem(itemUid, false);
        return match.Data;
    }

    public Data.Card EquipSkin(int characterUid, int skinId)
    {
        if (!CharacterDatas.TryGetValue(characterUid, out SchemaDataMatch<Schema.Data.Character, Data.Card> match))
            return null;

        Metadata.Card meta = TableDataManager.GetMetadata<Metadata.Card>(skinId);

        // A table Id whose metadata is a skin is worn; any other Id sets Skin to 0. SkinDatas is
        // left unchanged either way.
        if (meta.CharType == Enums.CardMeta.CardType.Skin)
        {
            match.SchemaData.Skin = skinId;
            match.Refresh();
        }
        else
        {
            match.SchemaData.Skin = 0;
            // 일반 옷으로 변경
            match.Refresh();
        }
        return match.Data;
    }

    #endregion

    public SchemaDataMatch<Schema.Data.Character, Data.Item> AddItem(Schema.Data.Character schemaData, bool isRefresh = true)
    {
        SchemaDataMatch<Schema.Data.Character, Data.Item> ret = ItemDatas.Add(schemaData.UID, schemaData);

        if (isRefresh)
        {
            OnRefreshItemData();
        }
        return ret;
    }
    public void RemoveItem(int uid, bool isRefresh = true)
    {
        ItemDatas.Remove(uid);

        if (isRefresh)
        {
            OnRefreshItemData();
        }
    }

    public SchemaDataMatch<Schema.Data.Character, Data.Item> AddSkin(Schema.Data.Character schemaData, bool isRefresh = true)
    {
        // Skins are keyed by table Id. A second copy of an owned skin gets a new match built from
        // schemaData, which is returned but not stored, and no refresh runs.
        if (SkinDatas.ContainsKey(schemaData.Id))
        {
            SchemaDataMatch<Schema.Data.Character, Data.Item> skin = new SchemaDataMatch<Schema.Data.Character, Data.Item>();
            skin.SchemaData = schemaData;
            skin.Data = System.Activator.CreateInstance(typeof(Data.Item)) as Data.Item;
            skin.Data.Init(schemaData);

            return skin;
        }

        SchemaDataMatch<Schema.Data.Character, Data.Item> ret = SkinDatas.Add(schemaData.Id, schemaData);

        if (isRefresh)
        {
            OnRefreshItemData();
        }

        return ret;
    }

    public bool IsHavePirate(int id)
    {
        // True only while at least one character of this table Id is counted.
        if (false == PirateIDCounter.ContainsKey(id))
        {
            return false;
        }
        if (PirateIDCounter[id] <= 0)
        {
            return false;
        }

        return true;
    }
    //! 프리셋에 공용된 캐릭터 인지 체크
    public bool IsInPreset(int uid)
    {
        // Scans every preset's AllCharacters for the UID and stops at the first hit.
        foreach (var item in ShipPresets)
        {
            foreach (var charInfo in item.Value.AllCharacters)
            {
                if (charInfo.UID == uid)
                {
                    return true;
                }
            }
        }

        return false;
    }
    public SchemaDataMatch<Schema.Data.Character, Data.Card> GetCharacterData(int uid)
    {
        SchemaDataMatch<Schema.Data.Character, Data.Card> ret;
        if (false == CharacterDatas.TryGetValue(uid, out ret))
        {
            return null;
        }

        return ret;
    }

    public SchemaDataMatch<Schema.Data.Character, Data.Card> AddCharacter(Schema.Data.Character schemaData, bool isRefresh = true)
    {
        SchemaDataMatch<Schema.Data.Character, Data.Card> ret = CharacterDatas.Add(schemaData.UID, schemaData);

        // The per-Id counter is created at 0 on first sight and then raised, so two characters of
        // one table Id give a count of 2.
        if (false == PirateIDCounter.ContainsKey(ret.SchemaData.Id))
        {
            PirateIDCounter.Add(ret.SchemaData.Id, 0);
        }

        PirateIDCounter[ret.SchemaData.Id]++;
        
        // Favorites are indexed under the same UID and share the same match object.
        if(schemaData.Favorite)
        {
            FavoriteCharacterDatas.Add(schemaData.UID, ret);
        }

        if (isRefresh)
        {
            OnRefreshCharacterData();
        }

        return ret;
    }
    public void RemoveCharacter(int uid, bool isRefresh = true)
    {
        // CharacterDatas[uid] is read before removal, so the uid must be present; RemoveCard
        // checks this before calling. The counter is decremented, not removed.
        if (PirateIDCounter.ContainsKey(CharacterDatas[uid].SchemaData.Id))
        {
            PirateIDCounter[CharacterDatas[uid].SchemaData.Id]--;
        }

        CharacterDatas.Remove(uid);

        FavoriteCharacterDatas.Remove(uid);

        if (isRefresh)
        {
            OnRefreshRemoveCharacterData();
        }
    }

    #endregion


    #region LogBook
    public SchemaDataMatch<SchemaData.Logbook, Data.Logbook> AddLogbook(SchemaData.Logbook schemaData)
    {
        SchemaDataMatch<SchemaData.Logbook, Data.Logbook> ret = LogbookDatas.Add(schemaData.Uid, schemaData);

        // The most recently added logbook becomes current. RemoveLogbook does not reset this
        // property.
        CurrentLogbookMatchDatas = ret;


        OnRefreshLogbookDatas();
        return ret;
    }

    public void RemoveLogbook(uint uid)
    {
        LogbookDatas.Remove(uid);

        OnRefreshLogbookDatas();
    }

    #endregion



    #region Local money, magic beer


    public void SetGameMoney(int value)
    {
        // Each setter assigns the value first, so the panels repaint with the new amount.
        GameMoney = value;
        OnRefreshGameMoney();
    }
    public void SetCashMoney(int value)
    {
        CashMoney = value;
        OnRefreshCashMoney();
    }
    public void SetMagicBeer(int value)
    {
        MagicBeer = value;
        OnRefreshMagicBeer();
    }

    public void SetCurrency(Schema.Data.Currency currency)
    {
        // A null currency is ignored. The refresh times are built with the single-argument
        // DateTime constructor from tick counts, so their Kind is Unspecified.
        if (currency == null)
            return;

        CashMoney = currency.Cash;
        GameMoney = currency.Gold;
        MagicBeer = currency.MagicBeer;
        Honor = currency.Honor;

        Ticket = currency.Ticket;
        RefreshTicket = new System.DateTime(currency.RefreshTicket);

        Rudder = currency.Rudder;
        RefreshRudder = new System.DateTime(currency.RefreshRudder);

        PlunderRudder = currency.BlackRudder;
        RefreshPlunderRudder = new System.DateTime(currency.RefreshBlackRudder);

        OnrefreshCurrency();
    }

    #endregion

    #region Common Popup

    public static void PopUpServerErrorCode(Schema.Enums.ErrorCode.Type error)
    {
        // Success is silent. Every other code is logged as a warning, and only Failure,
        // User_Name_Overlapped, Database and Masking_Failed also open a one-button popup with a
        // System text entry.
        if (error == Schema.Enums.ErrorCode.Type.Success)
            return;

        Util.Debug.LogWarning(error.ToString());
        switch (error)
        {
            case Schema.Enums.ErrorCode.Type.Failure:
                {
                    var popup = UIManager.Instance.Create<UI.UIPopup>();
                    var popupStyle = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                    popupStyle.SetText(0, Enums.TextCategory.System, 330);
                } break;

            case Schema.Enums.ErrorCode.Type.User_Name_Overlapped:
                {
                    var popup = UIManager.Instance.Create<UI.UIPopup>();
                    var popupStyle = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                    popupStyle.SetText(0, Enums.TextCategory.System, 120);
                } break;

            case Schema.Enums.ErrorCode.Type.Database:
                {
                    var popup = UIManager.Instance.Create<UI.UIPopup>();
                    var popupStyle = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                    popupStyle.SetText(0, Enums.TextCategory.System, 4);
                } break;
            case Schema.Enums.ErrorCode.Type.Masking_Failed:
                {
                    var popup = UIManager.Instance.Create<UI.UIPopup>();
                    var popupStyle = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                    popupStyle.SetText(0, Enums.TextCategory.System, 628);

                } break;
        }
    }
    #endregion



    internal void DecreaseSpellMana(int value)
    {
        // Lowers the battle mana that BattleSetting filled to MaxSpellMana.
        SpellMana -= value;
    }

	/// <summary>
	/// Packs into one long: the upper 32 bits hold the score, bits 16 to 31 hold wins, and the low
	/// 16 bits hold 65535 minus losses. Score 1200, 3 wins and 2 losses give (1200 &lt;&lt; 32) |
	/// (3 &lt;&lt; 16) | 65533, which Parse reads back as 1200, 3 and 2.
	/// </summary>
	public struct ScoreInfo{
		public int score;
		public ushort creatAt;
		public ushort ownerHash;

		public static void Parse(long value, out int score, out ushort win, out ushort lose)
		{
			// A negative input is read as 0, so every field comes out 0.
			if(value < 0)
				value = 0;

			score = (int)(value >> 32);

			long victory = value & 0x00000000FFFF0000;
			win = (ushort)(victory >> 16);

			victory = value & 0x000000000000FFFF;

			// A low field of 0 reads as 0 losses, not 65535.
			if(victory == 0)
				lose = 0;
			else
				lose = (ushort)(65535 - (ushort)victory);
		}
		public static long ToLong(int score, ushort win, ushort lose)
		{
			long retValue = 0;
			retValue = score;
			retValue <<= 32;

			long win1 = win;
			win1 <<= 16;

			// Losses are stored as their complement from 65535, so 2 losses become 65533.
			long lose1 = 65535 - lose;

			retValue |= win1;
			retValue |= lose1;

			return retValue;
		}


		/// <summary>
		/// GetScore, GetWin and GetLose each apply the same shift, masks and negative rule as Parse
		/// to one field.
		/// </summary>
		public static int GetScore(long value)
		{
			if(value < 0)
				value = 0;
			int retValue = 0;
			retValue = (int)(value >> 32);

			return retValue;
		}

		public static ushort GetWin(long value)
		{
			if(value < 0)
				value = 0;
			long victory = value & 0x00000000FFFF0000;
			ushort retValue = (ushort)(victory >> 16);

			return retValue;
		}

		public static ushort GetLose(long value)
		{
			if(value < 0)
				value = 0; 
			long victory = value & 0x000000000000FFFF;

			if(victory == 0)
				return 0;

			ushort retValue = (ushort)(65535 - (ushort)victory);

			return retValue;
		}
    }

    //대전관련
    public Message.Module.Colosseum.PersnalInfo ColosseumPersnalInfo { get; internal set; }
    public ushort ColosseumWin { get; internal set; }
    public ushort ColosseumLose { get; internal set; }
    public static Message.Module.Synchronize.PurchaseCount PurchaseCountMsg { get; internal set; }


    /// <summary>
    /// Characters are refreshed before the deploy data, because the deploy refresh rebuilds the
    /// boarding lists from CharacterDatas. Ship stats and the money panels follow.
    /// </summary>
    public void OnRefreshAll()
    {
        OnRefreshCharacterData();
        OnRefreshShipDeployData();
        OnRefreshShipStatData();
        OnRefreshGameMoney();
        OnRefreshCashMoney();
    }
    public void OnRefreshRemoveCharacterData()
    {
        OnRefreshCharacterData();
    }
    public void OnRefreshTrainingSlotData()
    {
        UIManager.Instance.RefreshUI<UI.PirateTrainingPanel>();
    }
    public void OnRefreshCharacterData()
    {
        CharacterManager.Refresh();
    }

    public void OnRefreshItemData()
    {
    }


    public void OnRefreshShipDeployData()
    {
        // When no preset is deployed or its Id is 0, the ship layout saved locally as "myship" is
        // loaded and converted into server preset form.
        if (ShipDeployData == null || ShipDeployData.Id == 0)
        {
            SerialData.Ship shipdata = ShipMap.LoadShipMap("myship");

            ShipDeployData = ShipMap.ConvertShipSerialDataToServer(shipdata);
        }

        // The ship match is created on the first call from the deployed ship Id. Later calls keep
        // the same match object and only switch its Id and refresh its data, so holders of
        // CurrentShipMatchDatas see the change.
        if (CurrentShipMatchDatas == null)
        {
            Data.Ship data = Data.Ship.GenerateDataWithSchemaData(ShipDeployData.Id);
            CurrentShipMatchDatas = new SchemaDataMatch<SchemaData.Ship, Data.Ship>();
            CurrentShipMatchDatas.Data = data;
            CurrentShipMatchDatas.SchemaData = data.SchemaData;
        }
        else 
        {
            CurrentShipMatchDatas.SchemaData.Id = ShipDeployData.Id;
            CurrentShipMatchDatas.Data.Refresh();
        }

        // ShipDeploySerialData must be set before the two rebuilds below, because both read their
        // lists from it.
        ShipDeploySerialData = ShipMap.ConvertShipServerToSerialData(ShipDeployData);

        OnRefreshBordingCharacters();
        OnRefreshBoardingDeco();
    }
    public void AutoRefreshBoardingDataCharacter(ShipMap ship)
    {
		// 자동 탐험할 경우 항해 캐릭터들만 올라가게 만든다.
		List<Character> listCharForRefresh = null;

		// The navigation stage's characters are used when the ship has a stage, otherwise those
		// from GetCharacterInShip. Null objects, characters missing from CharacterDatas and
		// repeated UIDs are skipped.
		if(ship.naviStage == null)
		{
			listCharForRefresh = ship.GetCharacterInShip();
		}else
		{
			listCharForRefresh = ship.naviStage.charactersInNaviStage;
		}

		BoardingCharacterDatas.Clear();

		foreach(Character charObj in listCharForRefresh)
		{
			if(charObj == null)
				continue;
			
			int charUid = charObj.Data.schemadata.UID;
			SchemaDataMatch<Schema.Data.Character, Data.Card> charaterData = GetCharacterData(charUid);

			if(charaterData == null)
				continue;

			//중복 체크
			if(BoardingCharacterDatas.ContainsKey(charUid))
				continue;
			
			BoardingCharacterDatas.Add(charUid, charaterData);
		}
    }

    public void OnRefreshBordingCharacters()
    {
        System.Collections.ArrayList uidList = new System.Collections.ArrayList();
        // UIDs come from the deployed layout. Unknown characters are skipped, and repeats are
        // skipped so each character boards once.
        ShipDeploySerialData.GetCharacterUidList(ref uidList);

        BoardingCharacterDatas.Clear();
        foreach (int uid in uidList)
        {
            SchemaDataMatch<Schema.Data.Character, Data.Card> charaterData = GetCharacterData(uid);
            if (charaterData == null)
            {
                continue;
            }

            //중복 체크
            if (BoardingCharacterDatas.ContainsKey(uid))
            {
                continue;
            }

            BoardingCharacterDatas.Add(uid, charaterData);
        }
    }


    public void OnRefreshBoardingDeco()
    {
        System.Collections.ArrayList decoList = new System.Collections.ArrayList();
        // BoardingDecoDatas is recounted from the layout: deco ids {7, 7, 9} give 7 → 2 and 9 → 1.
        ShipDeploySerialData.GetDecoIdList(ref decoList);

        BoardingDecoDatas.Clear();
        foreach (int decoId in decoList)
        {
            IncBoardingDecoCount(decoId);
        }
    }

    public void OnRefreshShipStatData()
    {
		Controller.CannonController.Refresh();
        UIManager.Instance.RefreshUI<UI.ShipUpgradePopup>();
       
    }

    public void OnRefreshLogbookDatas()
    {
        UIManager.Instance.RefreshUI<UI.LogbookPanel>();
    }

    public void OnRefreshGameMoney()
    {
        // Gold, cash and full currency updates also refresh the training panel's money display;
        // magic beer refreshes only the resource panel.
        UIManager.Instance.RefreshUI<UI.ResourcePanel>();

        UI.PirateTrainingPanel.RefeshMoney();        
    }
    void OnRefreshCashMoney()
    {
        UIManager.Instance.RefreshUI<UI.ResourcePanel>();
        UI.PirateTrainingPanel.RefeshMoney();        
    }
    void OnRefreshMagicBeer()
    {
        UIManager.Instance.RefreshUI<UI.ResourcePanel>();
    }
    void OnrefreshCurrency()
    {
        UIManager.Instance.RefreshUI<UI.ResourcePanel>();
        UI.PirateTrainingPanel.RefeshMoney();
    }
    public void OnRefreshUserName()
    {
        UI.RenamePopup renamePopup;
        // Closes the rename popup if it is open, then repaints the resource panel.
        if (UIManager.Instance.TryGetPanel<UI.RenamePopup>(out renamePopup))
        {
            renamePopup.OnClickClose();
        }

        UIManager.Instance.RefreshUI<UI.ResourcePanel>();
    }
    void Start()
    {
    }

    public void LoadTutorial()
    {
        // 튜토리얼 임시 강제 세이브
        Data.Logbook logBook = Data.Logbook.GenerateDataWithSchemaData(1000);

        // 일단 고유 인덱스 입력 방지.
        logBook.Schemadata.Uid = 0;
        // The logbook generated from table entry 1000, with Uid set to 0, is stored under that Uid
        // and becomes CurrentLogbookMatchDatas.
        UserDataManager.Instance.AddLogbook(logBook.Schemadata);
    }

    public void TutorialStepCheck(int tutorialStep)
    {
        // Both lists are cleared first, so only the state implied by tutorialStep remains.
        this.TutorialCheck.Clear();
        this.AlreadyPopStageEvent.Clear();

        // Step 2 marks 1000, step 3 adds 1002, and step 4 adds 1001, so step 3 gives {1000, 1002}.
        if (tutorialStep >= 2)
        {
            TutorialComplete(1000);
        }
        if (tutorialStep >= 3)
        {
            TutorialComplete(1002);
        }
        if (tutorialStep >= 4)
        {
            TutorialComplete(1001);
        }
        
        // Every tutorial script whose Step is at or below tutorialStep is marked as already shown,
        // so RunPopStageEvent will not load it again.
        System.Collections.ArrayList ptr = TableDataManager.GetMetadatas<Metadata.TutorialStep>();

        foreach (Metadata.TutorialStep item in ptr)
        {
            if (tutorialStep >= item.Step)
            {
                this.AlreadyPopStageEvent.Add(item.Script);
            }
        }

    }
}

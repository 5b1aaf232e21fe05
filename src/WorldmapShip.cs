/*
 * A ship marker on the world map, set up in one of four ways: an enemy from region table data, a
 * PvP opponent, a plunder target or a plunder treasure. Each setup creates a UI.WorldMapShip
 * through UIManager and ties it to this object with SyncPosition. The start methods later read the
 * stored data to open BattleInfoPanel or send a PvP start request. The marker's UI is released
 * through DestroyUI, which OnDestroy also calls.
 */
using static Enums.Ingame;
using Metadata;
using Schema.Data;
using UnityEngine;
using UnityEngine.UI;

public class WorldmapShip : MonoBehaviour
{
    [SerializeField]
    private Sprite ship01;
    [SerializeField]
    private Sprite ship02;
    [SerializeField]
    private Sprite ship03;
    [SerializeField]
    private Sprite ship04;
    [SerializeField]
    private Sprite ship05;
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private SpriteRenderer shipImg;

    /// <summary>
    /// Only the field matching the setup that was called gets filled; StartMap and
    /// StartPlunderTreasure choose their branch by which one is non-null.
    /// </summary>
    private RegionEnemy meta;
    private Metadata.Plunder metaPlunder;
    private Message.Module.Plunder.Search.Info plunderInfo;
    private WorldPvP.Info pvpInfo;
    private bool IsClear;

    private UI.WorldMapShip wsUI;

    public UI.WorldMapShip GetWsUI()
    {
        return wsUI;
    }

    public bool GetIsClear()
    {
        return IsClear;
    }

    public RegionEnemy GetRegionEnemy()
    {
        return meta;
    }



    // Use this for initialization
    void Start()
    {

    }

    public void FadeOut()
    {
        // Plays the fade-out animation only; neither the object nor its UI is removed here.
        animator.Play("Effect_World_Research_R");
    }


    public void InitPlunderTreasure(Metadata.Plunder m)
    {
        this.metaPlunder = m;

        this.wsUI = UIManager.Instance.Create<UI.WorldMapShip>();
        UI.WorldMapShip ws = wsUI;
        Util.SyncPosition sync = ws.gameObject.GetComponent<Util.SyncPosition>();
        ws.InitPlunderTreasure(this.gameObject, m);
        sync.Init(this.gameObject);

        // Integer Random.Range(0, 100) returns 0 to 99, so half of the values mirror the ship by
        // negating its x scale.
        float rand = UnityEngine.Random.Range(0, 100);
        if (rand < 50)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }

    /// <summary>
    /// This setup neither flips the ship nor sets its sprite, and IsClear stays false.
    /// </summary>
    public void InitPlunder(Message.Module.Plunder.Search.Info info)
    {
        this.wsUI = UIManager.Instance.Create<UI.WorldMapShip>();
        UI.WorldMapShip ws = wsUI;
        Util.SyncPosition sync = ws.gameObject.GetComponent<Util.SyncPosition>();
        ws.InitPlunder(this.gameObject, info);
        sync.Init(this.gameObject);

        plunderInfo = info;
    }

    public void InitPvp(WorldPvP.Info info)
    {
        this.pvpInfo = info;

        // Any positive Clear count marks the ship cleared, which makes StartMap ignore it and adds
        // the cleared state to its UI.
        this.IsClear = (info.Clear > 0);

        this.wsUI = UIManager.Instance.Create<UI.WorldMapShip>();
        UI.WorldMapShip ws = wsUI;
        Util.SyncPosition sync = ws.gameObject.GetComponent<Util.SyncPosition>();
        ws.InitPvp(this.gameObject, info);
        sync.Init(this.gameObject);


        float rand = UnityEngine.Random.Range(0, 100);
        if (rand < 50)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (pvpInfo.Clear > 0)
        {
            ws.OnClear();
        }

        shipImg.sprite = ship02;

    }

    public void Init(Metadata.RegionEnemy table, bool isClear)
    {
        this.IsClear = isClear;

        this.meta = table;

        this.wsUI = UIManager.Instance.Create<UI.WorldMapShip>();
        UI.WorldMapShip ws = wsUI;
        Util.SyncPosition sync = ws.gameObject.GetComponent<Util.SyncPosition>();
        ws.Init(this.gameObject, meta);
        sync.Init(this.gameObject);


        float rand = UnityEngine.Random.Range(0, 100);
        if (rand < 50)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        if (isClear)
        {
            ws.OnClear();
        }

        // Each figure type has its own sprite; any other value falls back to ship05, the Island
        // sprite.
        switch (table.Figure)
        {
            case Enums.Region.FigureType.Normal:
                shipImg.sprite = ship01;
                break;
            case Enums.Region.FigureType.Pvp:
                shipImg.sprite = ship02;
                break;
            case Enums.Region.FigureType.Merchant:
                shipImg.sprite = ship03;
                break;
            case Enums.Region.FigureType.Golden:
                shipImg.sprite = ship04;
                break;
            case Enums.Region.FigureType.Island:
                shipImg.sprite = ship05;
                break;

            default:
                shipImg.sprite = ship05;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void DestroyUI()
    {
        // wsUI is cleared afterwards, so a later call, such as the one from OnDestroy, does
        // nothing.
        if (wsUI != null)
        {
            UIManager.Instance.Destory(wsUI);
        }

        wsUI = null;
    }

    void OnDestroy()
    {
        DestroyUI();
    }

    public void OnStartPvp()
    {
        float MyCount = 0;
        float EnemyCount = 0;

        // Fills MyCount and EnemyCount from the opponent preset; when both come back 0, no request
        // is sent.
        ShipMap.GetAtkDefSumNTopCharacterShip(pvpInfo.Preset, ref MyCount, ref EnemyCount);

        if (MyCount == 0 && EnemyCount == 0)
        {
            return;
        }

        Message.Module.Play.WorldPvPStart reqMsg = new Message.Module.Play.WorldPvPStart();

        reqMsg.Idx = pvpInfo.Idx;
        // The region comes from GlobalSave, which StartMap fills, so StartMap must run before
        // this; pvpInfo must have been set by InitPvp.
        reqMsg.Region = GlobalSave.Instance.pvpRegion;
        Galrolio.Network.Write(reqMsg);
    }

    public void StartPlunderTreasure()
    {
        // A treasure target opens the battle panel with its table data; otherwise the plunder
        // search info is used, and its preset and index are stored in GlobalSave for the battle.
        if (metaPlunder != null)
        {
             UIManager.Instance.Show<UI.BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, metaPlunder);
        }
        else
        {
            UIManager.Instance.Show<UI.BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, plunderInfo);
            GlobalSave.Instance.pvpShipData = plunderInfo.Preset;
            GlobalSave.Instance.pvpIdx = plunderInfo.Idx;
        }
    }

    public void StartMap()
    {
        // Cleared ships return at once.
        if (IsClear)
        {
            return;
        }

        int curWorldmapNum = Scene.WorldmapScene.Instance.curWorldmapNum;
        Metadata.WorldMap meta = TableDataManager.GetMetadata<Metadata.WorldMap>(curWorldmapNum);
        GlobalSave.Instance.pvpRegion = meta.Region;


        // PvP data takes precedence over region enemy data; the world map and resource panels are
        // hidden in every case that gets past the clear check, even if neither is set.
        if (this.pvpInfo != null)
        {
            GlobalSave.Instance.pvpEnemyLevel = pvpInfo.Level;
            GlobalSave.Instance.pvpShipData = this.pvpInfo.Preset;
            GlobalSave.Instance.pvpIdx = pvpInfo.Idx;

            UIManager.Instance.Show<UI.BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, pvpInfo);
        }
        else if (this.meta != null)
        {
            UIManager.Instance.Show<UI.BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, this.meta);
        }

        UIManager.Instance.Hide<UI.WorldMapPanel>();
        UIManager.Instance.Hide<UI.ResourcePanel>();
    }
}

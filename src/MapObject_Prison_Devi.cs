/*
 * Variant of the stone prison that holds a pre-spawned character rather than catching one.
 * SetMapObjNumber treats a nonzero map-object number as a card key. It spawns that character at
 * the object's level, puts it in prison state on damegeTeam, and keeps it as PrisionCharacter, so
 * Init must run first because Init sets damegeTeam. Each update the cage bobs between defaultY and
 * defaultY + PrisionLength on a sine wave, and the prisoner follows it. Entering characters cannot
 * break this cage; Dead or Destroy free the prisoner with AI.Search.
 */
using static Enums.CardMeta;
using UnityEngine;
using Metadata;
using Effect;
using Spine.Unity;
using static Enums.Pirate;
using Scene;

public class MapObject_Prison_Devi : MapObject
{
    enum StoneState
    {
        DownState,
        DownWaitState,
        UpState
    }

    StoneState curState = StoneState.UpState;

    [SerializeField]
    float Dmg;

    [SerializeField]
    float PrisionLength;

    [SerializeField]
    float Period;

    float time;

    [SerializeField]
    float defaultY = -3.0f;

    [SerializeField]
    float downWaitTime = 3.0f;

    [SerializeField]
    float downSpeed = 1.0f;

    [SerializeField]
    float upSpeed = 0.08f;

    [SerializeField]
    float ScaleRate = 0.31f;

    Character PrisionCharacter;

    BaseEffect PrisonBody;
    [SerializeField]
    float StoneY;

    float UpMaxTime = 0.0f;
    float PrisionerTime = 0.0f;

    public override void Init()
    {
        base.Init();
        breakableObj = false;
        disposeType = Enums.MapObj.DisposeType.Top;

        if (spineCharcter != null)
        {

        }


        if (Metadata.Values[0] == 0)
            activeTeam = Team.All;
        else if (Metadata.Values[0] == 1)
            activeTeam = Team.Ally;
        else if (Metadata.Values[0] == 2)
            activeTeam = Team.Enemy;

        if (Metadata.Values[1] == 0)
            damegeTeam = Team.All;
        else if (Metadata.Values[1] == 1)
            damegeTeam = Team.Ally;
        else if (Metadata.Values[1] == 2)
            damegeTeam = Team.Enemy;

        Dmg = Metadata.Values[3];
        PrisionLength = Metadata.Values[4] * 0.01f;
        // Here Period is the rate of the sine and PrisionLength the height of the bob, not a catch
        // distance.
        Period = Metadata.Values[2] *0.01f;
        downWaitTime = Metadata.Values[5];
        PrisionerTime = 0.0f;



        PrisonBody = BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);
        PrisonBody.transform.parent = this.gameObject.transform;

        StoneY = defaultY + PrisionLength;

        Vector3 v = spineCharcter.MainSkeleton.transform.localPosition;
        v.y = StoneY;
        PrisonBody.transform.localPosition = v;

        radius = 1.0f;
        time = 0.0f;
    }

    public override void SetMapObjNumber(int m)
    {
        base.SetMapObjNumber(m);

        // Inside the map tool's editor mode, no prisoner is spawned.
        if (MapToolScene.Instance && MapToolScene.RunType == MapToolScene.ApllicationRunType.EditorMode)
            return;

        if (isMaptool == false && GetMapObjNumber() != 0)
        {
            int key = GetMapObjNumber();

            Card card = TableDataManager.GetMetadata<Metadata.Card>(key);
            if (card == null) return;

            ResourceManagerNew.Instance.Load(card, true);

            Character c = CharacterManager.Instance.AddCharacter(key, GetLv(), 0, false);
            c.OnPrisionState();
            c.SetCurTeam(damegeTeam);

            PrisionCharacter = c;

            PrisionerUpdate();
        }
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);
        // Levels the prisoner with the trap by setting its experience to the minimum for lv, then
        // refreshing data, stats and UI. Before SetMapObjNumber has spawned the prisoner, this
        // does nothing.
        if(PrisionCharacter!=null)
        {
            PrisionCharacter.Data.schemadata.Exp = Data.Card.GetMinExpByLevel(lv);

            PrisionCharacter.Data.Refresh();
            PrisionCharacter.CalcStatus();
            PrisionCharacter.RefreshUI();
        }
    }

    void PrisionerUpdate()
    {
        if (PrisionCharacter == null)
            return;

        PrisionerTime += 0.04f;
        if (PrisionerTime > 8.0f)
        {
            PrisionerTime = 0.0f;
            int n = Util.Random.IRange(0, 100);
            if (n < 65) PrisionCharacter.ForcedAnimation("StayAction_Cry", false, 1.0f);
            else if (n < 80) PrisionCharacter.ForcedAnimation("StayAction_Angry", false, 1.0f);
            else if (n < 85) PrisionCharacter.ForcedAnimation("StayAction_Dance1", false, 1.0f);
            else if (n < 90) PrisionCharacter.ForcedAnimation("StayAction_Dance2", false, 1.0f);
            else if (n < 95) PrisionCharacter.ForcedAnimation("StayAction_HaHaHa", false, 1.0f);
            else PrisionCharacter.ForcedAnimation("StayAction_Horay", false, 1.0f);
        }

        // Unlike the breakable prison, this uses the world position and SetWorldPos.
        Vector3 v = this.transform.position;
        v.y += StoneY;

        PrisionCharacter.SetWorldPos(v);
    }

    private void FixedUpdate()
    {
        Refresh();
    }
    protected override void UpdateSector()
    {
        base.UpdateSector();
        time += 0.04f;
        // Example: defaultY −3, PrisionLength 2 and Period 1 (Values[2] 100) make StoneY run
        // between −3 and −1. One full swing takes 2π / 0.04 ≈ 157 updates.
        StoneY =defaultY+((Mathf.Sin(time* Period)+1.0f) * 0.5f)* PrisionLength;
        
        Vector3 v = spineCharcter.MainSkeleton.transform.localPosition;
        v.y = StoneY;
        v.z = -1.0f;
        PrisonBody.transform.localPosition = v;
        PrisionerUpdate();

        spineCharcter.SetSkeletonScale("Rope", new Vector2(1, -(StoneY - defaultY) * ScaleRate));
    }
    /// <summary>
    /// Entering characters have no effect on this cage.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {
        
    }

    public override void Destroy()
    {
        base.Destroy();

        if (PrisionCharacter != null)
        {
            PrisionCharacter.ReleasePrisionState();
            PrisionCharacter.SetCurAi(AI.Search);
            PrisionCharacter = null;
        }
    }

    public override void Dead()
    {
        IsLive = false;
        liveTime = 8.0f;

        // Plays Effect2 once at death; the cage body effect is finished below.
        BaseEffect Effect = BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, gameObject, gameObject);

        if (PrisionCharacter != null)
        {
            PrisionCharacter.ReleasePrisionState();
            PrisionCharacter.SetCurAi(AI.Search);
            PrisionCharacter = null;
        }
        if (PrisonBody != null)
        {
            PrisonBody.Finish();
        }
    }

    /// <summary>
    /// Nothing animates after death here, because the body effect was already finished in Dead.
    /// </summary>
    public override void DeadUpdate()
    {
    }
}

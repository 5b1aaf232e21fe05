/*
 * Hanging stone prison that drops onto a character of the damage team, holds it, and later rises
 * again. The UpdateSector override runs a three-state cycle. UpState raises the stone to defaultY
 * and waits out Period. DownState lowers the stone once a qualifying character stands within
 * PrisionLength of the landing point found below. DownWaitState holds the stone for downWaitTime
 * before it rises. PrisionerUpdate pins a caught character under the stone on each update, and
 * OnEnterCharacter breaks the trap through Dead, which frees the prisoner.
 */
using static Enums.CardMeta;
using UnityEngine;
using Metadata;
using Effect;
using Spine.Unity;
using static Enums.Pirate;

public class MapObject_Prision : MapObject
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

    /// <summary>
    /// Second skeleton drawn for the stone. Its local y follows StoneY, an offset below this
    /// object, and the Rope bone is scaled from the same value.
    /// </summary>
    SpineObject StoneSpine = new SpineObject();
    [SerializeField]
    float StoneY;

    float UpMaxTime = 0.0f;
    float PrisionerTime = 0.0f;

    public override void Init()
    {
        base.Init();
        breakableObj = true;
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
        // Values[4] is scaled by 0.01, so 150 means a catch distance of 1.5 units.
        PrisionLength = Metadata.Values[4]*0.01f;
        Period = Metadata.Values[2];
        downWaitTime = Metadata.Values[5];
        PrisionerTime = 0.0f;

        // The stone skeleton data is loaded once and cached on the shared metadata, so later traps
        // with the same metadata reuse it.
        if (Metadata.SkeletonData2 == null) Metadata.SkeletonData2 = ResourceManagerNew.Instance.Load("spine.unity3d", this.Metadata.Spine2) as SkeletonDataAsset;
        SkeletonAnimation sa = StoneSpine.SetMainSkelleton(this.Metadata.SkeletonData2, this.transform, 1.0f);

        if (spineCharcter != null)
        {
            StoneSpine.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
        }
        StoneY = defaultY;

        Vector3 v = spineCharcter.MainSkeleton.transform.localPosition;
        v.y = StoneY;
        StoneSpine.MainSkeleton.transform.localPosition = v;

        radius = 1.0f;
        time = 0.0f;
    }

    void PrisionerUpdate()
    {
        if (PrisionCharacter == null)
            return;

        // At 0.04 per update, the 8.0 threshold is passed about every 200 updates. The draw then
        // picks an idle animation by the thresholds 65, 80, 85, 90 and 95.
        PrisionerTime += 0.04f;
        if(PrisionerTime>8.0f)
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

        // The prisoner is moved to this object's local position shifted by StoneY on every call,
        // so it follows the stone.
        Vector3 v = this.transform.localPosition;
        v.y += StoneY;

        PrisionCharacter.SetPos(v);
    }

    private void FixedUpdate()
    {
        Refresh();
    }
    protected override void UpdateSector()
    {
        base.UpdateSector();

        Vector3 v = spineCharcter.MainSkeleton.transform.localPosition;
        v.y = StoneY;
        v.z = -1.0f;
        StoneSpine.MainSkeleton.transform.localPosition = v;
        PrisionerUpdate();

        if (curState == StoneState.DownState)
        {
            // While a prisoner is held, the state stays DownState and nothing moves; only Dead or
            // Destroy clear the prisoner.
            if (PrisionCharacter != null)
                return;

            Vector2 outV = new Vector2();
            Vector2 start = Vector2.zero;
            start.y -= 100.0f;
            // outV receives the landing point below the stone. Its distance to each character
            // decides both whether the stone starts falling and who is caught.
            NaviSector ns = GetSmartSector(start, ref outV, StoneY);

             bool IsCanDown = false;
            if(ns==null)
            {
                curState = StoneState.UpState;
            }
            else
            {
                bool IsCharacter = false;
                for (int i = 0; i < ns.listCharcter.Count; i++)
                {
                    Character c = (Character)ns.listCharcter[i];
                    if (c == null)
                        continue;

                    if (damegeTeam != Team.All && damegeTeam != c.GetCurTeam())
                        continue;
                    Vector2 c2 = c.GetWorldPos();

                    Vector2 dist = c2 - outV;
                    if (dist.magnitude < PrisionLength)
                    {
                        IsCharacter = true;
                    }
                }

                // Without a qualifying character the stone does not move and the state stays
                // DownState, so the stone hangs ready until one arrives.
                if (!IsCharacter)
                    return;
            }



            // Example: transform y 0, landing y −5, defaultY −3 and downSpeed 1. StoneY goes −4,
            // −5, −6. At −6 the landing is above the stone, so with a current sector StoneY is
            // clamped back to −5 and the stone lands.
            StoneY -= downSpeed;

            if (curSector == null)
            {
                if (outV.y > StoneY + transform.position.y)
                {
                    IsCanDown = true;
                }
            }
            else
            {
                if (outV.y > StoneY + transform.position.y)
                {
                    StoneY = outV.y - transform.position.y;
                    IsCanDown = true;
                }
            }


            if (IsCanDown)
            {
                curState = StoneState.DownWaitState;

                Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, this.gameObject, this.gameObject);
                if (effect == null)
                    return;


                Vector3 p = StoneSpine.MainSkeleton.transform.position;
                p.y += 0.3f;
                p.z -= 5.0f;

                effect.transform.position = p;

                if (ns == null)
                    return;


                for (int i = 0; i < ns.listCharcter.Count; i++)
                {
                    Character c = (Character)ns.listCharcter[i];
                    if (c == null)
                        continue;

                    if (damegeTeam != Team.All && damegeTeam != c.GetCurTeam())
                        continue;
                    Vector2 c2 = c.GetWorldPos();

                    Vector2 dist = c2 - outV;
                    if (dist.magnitude < PrisionLength)
                    {
                        // Only the first qualifying character is caught. The return also skips the
                        // Rope scale update below for this tick.
                        c.OnPrisionState();
                        PrisionCharacter = c;
                        return;
                    }
                }
            }
        }
        else if (curState == StoneState.DownWaitState)
        {
            // time gains 0.1 per update, so a downWaitTime of 3 (Values[5]) holds the stone for
            // about 30 updates.
            time += 0.1f;
            if (time > downWaitTime)
            {
                time = 0.0f;
                curState = StoneState.UpState;
            }
        }
        else if (curState == StoneState.UpState)
        {

            StoneY += upSpeed;
            // time keeps counting while the stone rises, so Period is measured from the start of
            // the rise, not from reaching the top.
            time += 0.1f;
            if (StoneY > defaultY)
            {
                StoneY = defaultY;
                spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_1_Trap_Stay, false);
                UpMaxTime += 0.1f;
                // About every ninth update at rest, the stone gets a random x offset within ±0.1,
                // giving a slight sway.
                if (UpMaxTime > 0.8f)
                {
                    UpMaxTime = 0.0f;
                    v = spineCharcter.MainSkeleton.transform.localPosition;
                    v.x = Random.Range(-0.1f, 0.1f);
                    v.y = StoneY;
                    v.z = -1.0f;
                    StoneSpine.MainSkeleton.transform.localPosition = v;
                }

                if (time > Period)
                {
                    time = 0.0f;
                    curState = StoneState.DownState;
                    spineCharcter.SetMainSkeletonAnimation("0_Trap_Left", false);
                }
            }
            else
            {
                spineCharcter.SetMainSkeletonAnimation("0_Trap_Right", true);
            }



        }

        // The rope stretches with the drop: StoneY −5 with defaultY −3 gives a y scale of 2 × 0.31
        // = 0.62, and at rest the scale is 0.
        spineCharcter.SetSkeletonScale("Rope", new Vector2(1, -(StoneY - defaultY) * ScaleRate));
    }
    /// <summary>
    /// Any entering character breaks the trap, with no team check, and frees the prisoner through
    /// Dead.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, gameObject, gameObject);


        Dead();
    }

    public override void Destroy()
    {
        base.Destroy();

        if (PrisionCharacter != null)
        {
            PrisionCharacter.ReleasePrisionState();
            PrisionCharacter = null;
        }
    }

    public override void Dead()
    {
        IsLive = false;
        // liveTime 8 is the start of the fade; DeadUpdate sets the stone's alpha to liveTime / 8.
        liveTime = 8.0f;

        if(PrisionCharacter!=null)
        {
            PrisionCharacter.ReleasePrisionState();
            PrisionCharacter = null;
        }
    }

    /// <summary>
    /// Keeps the stone sinking by a tenth of downSpeed per call while it fades, with the rope scale
    /// following.
    /// </summary>
    public override void DeadUpdate()
    {
        Vector3 v = spineCharcter.MainSkeleton.transform.localPosition;
        v.y = StoneY;
        v.z = -0.2f;
        StoneSpine.MainSkeleton.transform.localPosition = v;

        spineCharcter.SetSkeletonScale("Rope", new Vector2(1, -(StoneY - defaultY) * ScaleRate));
        StoneY-=downSpeed*0.1f;
        StoneSpine.SetAlpha(liveTime / 8.0f);
    }
}

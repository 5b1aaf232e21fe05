/*
 * Spring pad that, on contact, overwrites a character's push vector with a configured launch
 * vector mirrored by the pad's facing, with a short cooldown between launches. Uses are counted
 * only when Values[1] is non-zero; otherwise the pad never runs out.
 */
using System;
using UnityEngine;

public class MapObject_Jump : MapObject
{
    public MapObject_Jump()
    {
    }

    [SerializeField]
    Vector2 PushVector = new Vector2();

    /// <summary>
    /// Grows by 0.04 on each UpdateSector call. A launch needs at least 0.3, which is eight calls
    /// (0.32), and the launch resets it.
    /// </summary>
    float cooltime;

    protected override void OnEnterCharacter(Character c)
    {
        if (cooltime < 0.3f)
            return;

        cooltime = 0;

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);

        base.OnEnterCharacter(c);

        Vector2 pushV = c.GetPushVector();

        // The x component follows the facing: PushVector (3, 10) with x scale -1 gives (-3, 10),
        // while y is taken as is.
        pushV.x = PushVector.x * transform.localScale.x;
        pushV.y = PushVector.y;

        c.SetPushVector(pushV);

        c.IsUseSpring = true;


        // 사운드 처리
        GameObject effect = UnityEngine.Object.Instantiate(Scene.InGameScene.EffectAssetBundles.Sound_Jump) as GameObject;
        // If the sound cannot be created, the launch has still happened but no use is counted.
        if (effect == null)
        {
            return;
        }

        effect.transform.position = this.transform.position;

        if (Metadata.Values[1] != 0)
        {
            LiveCnt--;

            UpdateGuage();

            if (LiveCnt <= 0)
            {
                isOnce = true;
                return;
            }
        }
    }

    void FixedUpdate()
    {
        Refresh();
    }

    protected override void UpdateSector()
    {
        base.UpdateSector();

        cooltime += 0.04f;
    }

    public override void Init()
    {
        base.Init();

        if (spineCharcter != null)
        {
            spineCharcter.AnimationComplete(CompleteDelegate);
        }

        if (Metadata.Values[0] == 0)
        {
            activeTeam = Enums.Pirate.Team.All;
        }
        else
        {
            if (Metadata.Values[0] == 1)
            {
                activeTeam = Enums.Pirate.Team.Ally;
            }
            else
            {
                if (Metadata.Values[0] == 2)
                {
                    activeTeam = Enums.Pirate.Team.Enemy;
                }
            }
        }

        radius = 1;
        // Starting at zero means a fresh pad ignores contacts until the cooldown has built up.
        cooltime = 0;

        CalcLv(1);
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        // Values[2] gives the vertical launch and Values[3] the horizontal one, before facing is
        // applied.
        PushVector.y = Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1);
        PushVector.x = Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1);

        if (Metadata.Values[1] == 0)
        {
            isOnce = false;
        }
        else
        {
            MaxLiveCnt = LiveCnt = (int)(Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1));
        }
    }


    /// <summary>
    /// Any finished animation returns the pad to the looping stay animation.
    /// </summary>
    void CompleteDelegate(Spine.TrackEntry te)
    {
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);

        return;
    }
}

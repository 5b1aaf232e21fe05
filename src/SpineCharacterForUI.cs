/*
 * Idle animation driver for a card character in the UI. Refresh picks stance-specific stay, walk
 * and run names, and Update alternates between a looping stay and a random action every 1.8 to 3.5
 * seconds. The SetAnimation methods play a one-off clip and hold it by setting the timer that
 * Update counts down.
 */
using UnityEngine;

public class SpineCharacterForUI : SpineCharacter
{
    /// <summary>
    /// Seconds left before Update picks the next animation.
    /// </summary>
    float timer;
    /// <summary>
    /// Records which phase played last; Update flips it each time the timer runs out.
    /// </summary>
    bool isStay;
    string stayAnimName;
    string walkAnimName;
    string runAnimName;

    /// <summary>
    /// Clip and hold time queued by SetRefreshAnim and consumed once by the next Refresh.
    /// </summary>
    float refreshTimer;
    string refreshAnimName;

    public SpineCharacterForUI()
    {

    }
    public void SetRefreshAnim(float animTime, string animName)
    {
        refreshTimer = animTime;
        refreshAnimName = animName;
    }
    public void SetAnimation(float animTime, string animName)
    {
        timer = animTime;
        SpineCharcter.SetMainSkeletonAnimation(animName,false);
    }
    public void SetFixAnimation(float timer, float refreshTimer, string animName)
    {
        this.timer = timer;

        // When the clip is already playing, the SameAni call is used instead of a plain set.
        if (animName == SpineCharcter.GetCurAnimationName())
        {
            SpineCharcter.SetMainSkeletonAnimationSameAni(animName, false);
        }
        else
        {
            SpineCharcter.SetMainSkeletonAnimation(animName, false);
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        stayAnimName = "Stay";
        runAnimName = "Run";
        walkAnimName = "Walking";

        // A Range stance with HeavyGun or Rifle class swaps in gun-specific names; other cases
        // keep the defaults.
        if(Data.metadata.Stance == Enums.CardMeta.Stance.Range)
        {
            if(Data.metadata.Class == Enums.CardMeta.ClassType.HeavyGun)
            {
                stayAnimName = "Gun_Big_Stay";
                walkAnimName = "Gun_Big_Walking";
                runAnimName = "Gun_Big_Run";
            }
            else if (Data.metadata.Class == Enums.CardMeta.ClassType.Rifle)
            {
                stayAnimName = "Gun_Long_Stay";
                walkAnimName = "Gun_Long_Walking";
                runAnimName = "Gun_Long_Run";
            }
        }


        // A queued clip replaces the stay loop once, and then the queue is cleared.
        if (!string.IsNullOrEmpty(refreshAnimName))
        {
            SetAnimation(refreshTimer, refreshAnimName);
            refreshAnimName = string.Empty;
        }
        else
        {
            SpineCharcter.SetMainSkeletonAnimation(stayAnimName, true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Data == null)
            return;

        if (SpineCharcter == null)
            return;

        timer -= Time.deltaTime;
        if(timer > 0)
            return;
        
        // Float Random.Range returns a value from 1.8 to 3.5 inclusive.
        timer = Random.Range(1.8f, 3.5f);

        // The stay phase also shows the weapon skeleton for Range characters.
        if(isStay == false)
        {
            SpineCharcter.SetMainSkeletonAnimation(stayAnimName, true);
            isStay = !isStay;
            if (Data.metadata.Stance == Enums.CardMeta.Stance.Range && WaephoneSkeleton != null)
            {
                SpineCharcter.EnableSubSkeleton(WaephoneSkeleton);
            }
            return;
        }
        
        isStay = !isStay;

        // Integer Random.Range excludes its max, so rannum is 0 to 8. A 0 runs, a 1 walks, and 2
        // to 8 play a stay action.
        int rannum = Random.Range(0, 9);

        if (Data.metadata.Stance == Enums.CardMeta.Stance.Range && WaephoneSkeleton != null)
        {
            // Range characters keep the weapon only for run and walk; stay actions hide it.
            if (rannum >= 2)
            {
                SpineCharcter.DisableSubSkeleton(WaephoneSkeleton);
            }
            else
            {
                SpineCharcter.EnableSubSkeleton(WaephoneSkeleton);
            }
        }

        switch (rannum)
        {
            case 0:
                SpineCharcter.SetMainSkeletonAnimation(runAnimName, true);
                break;
            case 1:
                SpineCharcter.SetMainSkeletonAnimation(walkAnimName, true);
                break;
            case 2:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_Angry", true);
                break;
            case 3:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_Dance1", true);
                break;
            case 4:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_Dance2", true);
                break;
            case 5:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_HaHaHa", true);
                break;
            case 6:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_Horay", true);
                break;
            case 7:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_Rush", true);
                break;
            case 8:
                SpineCharcter.SetMainSkeletonAnimation("StayAction_Salute", true);
                break;
        }
    }
}

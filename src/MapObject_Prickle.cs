/*
 * Spike trap that, each time its period elapses, damages and pushes every qualifying character
 * within radius in its neighbouring sectors. FixedUpdate adds 0.2 per tick to a timer. Once the
 * timer passes Period, it sets OnActive, and DoDamege runs in the same tick and clears OnActive
 * again, so damage lands once per period. Damage and period come from metadata and grow linearly
 * with level in CalcLv.
 */
using System.Collections.Generic;
using Scene;
using static Enums.CardMeta;
using UnityEngine;
using static Enums.Pirate;

public class MapObject_Prickle : MapObject
{
    [SerializeField]
    Vector2 PushVector = new Vector2();

    [SerializeField]
    float Damege = 10.0f;


    [SerializeField]
    float Period = 2f;

    float time;

    bool OnActive;

    private void FixedUpdate()
    {

        bool IsStop = false;
        if (Scene.InGameScene.Instance != null)
            IsStop = Scene.InGameScene.Instance.StopCombat;

        if (IsStop)
            return;

        if (isMaptool)
        {
            if (guage != null)
                guage.gameObject.SetActive(true);
            return;
        }

        UpdateSector();

        // Period is Values[2] × 0.1, so a Values[2] of 20 gives Period 2 and a hit about every
        // tenth tick.
        time += 0.2f;
        if(time > Period)
        {
            time = 0.0f;
            OnActive = true;
            spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Active, true);
        }


        if (OnActive)
            DoDamege();
    }

    void DoDamege()
    {
        bool IsSound = false;

        for (int i = 0; i < neighborSector.Count; i++)
        {
            NaviSector ns = neighborSector[i];

            // Characters are copied out first so the loop does not walk ns.listCharcter directly
            // while each hit is processed.
            List<Character> temp = new List<Character>();
            for (int j = 0; j < ns.listCharcter.Count; j++)
            {
                Character c = (Character)ns.listCharcter[j];
                temp.Add(c);
            }

            for (int k = 0; k < temp.Count; k++)
            {
                Character c = temp[k];
                if (c == null)
                    continue;

                // Characters with the CROSS move type and characters in mid-jump are never hit.
                if (c.GetMoveType() == Enums.Navi.MoveType.CROSS)
                    continue;
                if (c.GetIsJump() == true)
                    continue;

                if (activeTeam != Team.All && activeTeam != c.GetCurTeam())
                    continue;

                Vector2 distance = GetWorldPos() - c.GetWorldPos();

                if (distance.magnitude < radius)
                {
                    IsSound = true;
                    // The knockback is the character's current push plus PushVector, whose y is
                    // set to 5 in Init.
                    Vector2 v = c.GetPushVector() + PushVector;
                    Character.HPEvent e = c.DecHP(this, Damege);
                    e.IsPushCanceld = false;
                    e.OriPushVector = v;
                    e.IsPushCalcByCharacter = false;
                    e.Process();
                }
            }
        }

        // One spike sound plays per activation, however many characters were hit.
        if (IsSound)
        {
            GameObject obj = GameObject.Instantiate(InGameScene.EffectAssetBundles.Sound_Spike);
            if (obj == null)
                return;
            obj.transform.position = this.transform.position;
        }
       



        OnActive = false;
    }

    void CompleteDelegate(Spine.TrackEntry te)
    {
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
    }

    public override void Init()
    {

        
        base.Init();
        spineCharcter.AnimationComplete(CompleteDelegate);
        OnActive = false;
        time = 0.0f;

        // Values[0] selects the affected team: 0 for all, 1 for ally, 2 for enemy. Any other value
        // leaves activeTeam unchanged.
        if (Metadata.Values[0] == 0)
            activeTeam = Team.All;
        else if (Metadata.Values[0] == 1)
            activeTeam = Team.Ally;
        else if (Metadata.Values[0] == 2)
            activeTeam = Team.Enemy;

        Damege = Metadata.Values[1];
        Period = Metadata.Values[2]*0.1f;
        PushVector.y = 5;

        // At level 1, CalcLv reproduces the values set above, since the ValuesUp terms are
        // multiplied by zero.
        CalcLv(1);
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);
        // Example: Values[1] 10 and ValuesUp[1] 2 at level 3 give 10 + 2 × 2 = 14 damage. Period
        // grows the same way before its 0.1 scaling.
        Damege = Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1);
        Period = (Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1)) * 0.1f;
    }
}

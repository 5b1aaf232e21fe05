/*
 * Damages and knocks back each character passed to OnEnterCharacter, can add a status effect, and
 * counts the hits in LiveCnt. CalcLv derives the hit count, damage, push strength, status id and
 * status damage from Metadata and preloads the status resources. OnEnterCharacter applies these
 * values and sets isOnce when the count runs out. FixedUpdate only calls Refresh.
 */
using UnityEngine;
using Client;
using Metadata;
using Effect;
using NSEnums = Enums;

public class MapObject_Block : MapObject
{
    [SerializeField]
    private float Dmg;
    [SerializeField]
    private float Push;
    
    private int StatusId;
    private float StatusDmg;

    public MapObject_Block()
    {
    }

    protected override void OnEnterCharacter(Character c)
    {
        var effObj = BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Hit01, this.gameObject, this.gameObject);
        // If the hit effect cannot be created, the method returns before any damage, push, status
        // or LiveCnt change.
        if (effObj == null)
        {            
            return;
        }

        Vector3 vPos = GetWorldPos();
        Vector3 vDiff = vPos - (Vector3)c.GetWorldPos();
        // The effect goes halfway between the block and the character. For example, block x 4 and
        // character x 2 give vDiff.x 2 and an effect at x 3, which is then raised 0.5 and shifted
        // 5 on z.
        Vector3 vPos2 = vPos - vDiff * 0.5f;
        vPos2.y += 0.5f;
        vPos2.z -= 5.0f;

        effObj.transform.position = vPos2;
        spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_2_Trap_Active, false);

        // A StatusId of 0 means no status. Only Burn, Electric and Poison have their damage set to
        // StatusDmg; other status types are just added.
        if (StatusId != 0)
        {
            var status = c.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusId), null, null, false);
            if (status != null)
            {
                if (status is StatusEffect.Burn)
                {
                    var burn = status as StatusEffect.Burn;
                    if (burn != null)
                    {
                        burn.damage = StatusDmg;
                    }
                }
                else if (status is StatusEffect.Electric)
                {
                    var electric = status as StatusEffect.Electric;
                    if (electric != null)
                    {
                        electric.damage = StatusDmg;
                    }
                }
                else if (status is StatusEffect.Poison)
                {
                    var poison = status as StatusEffect.Poison;
                    if (poison != null)
                    {
                        poison.damage = StatusDmg;
                    }
                }
            }
        }

        Character.HPEvent eve = c.DecHP(this, Dmg);
        var push = -vDiff;
        // Knockback is a fixed 45° up-and-sideways push away from the block; the sign of -vDiff.x
        // picks the side, and 0 counts as positive.
        push.y = 1.0f;

        if (push.x >= 0.0f)
        {
            push.x = 1.0f;
        }
        else
        {
            push.x = -1.0f;
        }

        push = push.normalized;        
        // The knockback is given directly through PushCalc with strength Push, not through push
        // fields on the HP event.
        c.PushCalc(push, Push);

        eve.IsPushCalcByCharacter = false;
        eve.IsPushCanceld = true;
        eve.Process();

        // Each hit spends one LiveCnt; the gauge is updated, and at 0 or below isOnce is set.
        LiveCnt -= 1;

        UpdateGuage();
        if (0 >= LiveCnt)
        {
            isOnce = true;
        }        
    }

    public override void Init()
    {
        base.Init();

        if (Metadata.Values[0] == 0)
        {
            activeTeam = NSEnums.Pirate.Team.All;
        }
        else if (Metadata.Values[0] == 1)
        {
            activeTeam = NSEnums.Pirate.Team.Ally;
        }
        else if (Metadata.Values[0] == 2)
        {
            activeTeam = NSEnums.Pirate.Team.Enemy;
        }                

        radius = 1.1f;
        CalcLv(1);
    }

    new void FixedUpdate()
    {
        Refresh();
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        // Every stat uses the same level rule: Values[i] + ValuesUp[i] * (lv-1). Push and
        // StatusDmg are stored in hundredths, so Values[3]=150 at lv 1 gives a Push of 1.5. Counts
        // and ids are truncated to int.
        MaxLiveCnt = LiveCnt = (int)(Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1));

        Dmg = Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1);
        Push = ((Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1)) * 0.01f);

        StatusId = (int)(Metadata.Values[8] + Metadata.ValuesUp[8] * (lv - 1));
        StatusDmg = ((Metadata.Values[9] + Metadata.ValuesUp[9] * (lv - 1)) * 0.01f);

        // Loads the status resources during level calculation, ahead of any hit that adds the
        // status.
        if (StatusId != 0)
        {
            var status = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusId);
            if (status != null)
            {
                ResourceManagerNew.Instance.Load(status, true);              
            }
        }
    }

    public override void Destroy()
    {
        base.Destroy();
    }    
}

/*
 * Runs a contact trap that strikes a character: it plays the active animation, applies an optional
 * status effect, deals level-scaled damage and pushes the character away, then sets isOnce. Init
 * sets the team from Values[0] and a 0.8 radius; CalcLv sets damage, push and status values.
 * FixedUpdate only calls Refresh.
 */
using UnityEngine;
using Enums;
using Util;

public class MapObject_Goblin : MapObject
{
    [SerializeField]
    private float Dmg;

    [SerializeField]
    private float Push;

    private float StatusDmg = 0f;
    private int StatusId;

    protected override void OnEnterCharacter(Character c)
    {
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Hit01, gameObject, gameObject);

        // Without a hit effect the method returns early, so the character takes no damage or push.
        if (effect == null)
        {
            return;
        }

        Vector2 targetPos = GetWorldPos();
        Vector2 diff = targetPos - c.GetWorldPos();
        Vector3 pos = targetPos - diff * 0.5f;
        pos.y += 0.5f;
        pos.z -= 5;
        effect.transform.position = pos;

        spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_2_Trap_Active, false);

        // 상태이상
        if (StatusId != 0)
        {
            StatusEffect.StatusEffect newStatus = c.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusId));

            if (newStatus != null)
            {
                if (newStatus is StatusEffect.Burn)
                {
                    StatusEffect.Burn burn = newStatus as StatusEffect.Burn;
                    if (burn != null)
                        burn.damage = StatusDmg;
                }
                else if (newStatus is StatusEffect.Electric)
                {
                    StatusEffect.Electric electric = newStatus as StatusEffect.Electric;
                    if (electric != null)
                        electric.damage = StatusDmg;
                }
                else if (newStatus is StatusEffect.Poison)
                {
                    StatusEffect.Poison poison = newStatus as StatusEffect.Poison;
                    if (poison != null)
                        poison.damage = StatusDmg;
                }
            }


        }

        Character.HPEvent hPEvent = c.DecHP(this, Dmg);

        // The push points away from the trap and up at 45 degrees: a character to the right or
        // level with it (diff.x <= 0) gets (1, 1), normalised to about (0.71, 0.71).
        diff.y = 1.0f;

        if (diff.x <= 0)
        {
            diff.x = 1.0f;
        }
        else
        {
            diff.x = -1.0f;
        }

        diff.Normalize();

        c.PushCalc(diff, Push);
        // The push was already set through c.PushCalc, and the HP event runs with IsPushCanceld
        // set.
        hPEvent.IsPushCalcByCharacter = false;
        hPEvent.IsPushCanceld = true;
        hPEvent.Process();

        isOnce = true;
    }

    public override void Init()
    {
        base.Init();

        // 활성 팀 결정
        if (Metadata.Values[0] == 0)
        {
            activeTeam = Pirate.Team.All;
        }
        else if (Metadata.Values[0] == 1)
        {
            activeTeam = Pirate.Team.Ally;
        }
        else if (Metadata.Values[0] == 2)
        {
            activeTeam = Pirate.Team.Enemy;
        }

        radius = 0.8f;

        CalcLv(1);
    }

    void FixedUpdate()
    {
        Refresh();
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        StatusId = (int)(Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1));
        Dmg = Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1);
        // Push is in hundredths; StatusDmg reads index 9 in hundredths, the same layout the bomb
        // uses.
        Push = (Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1)) * 0.01f;

        StatusDmg = (Metadata.Values[9] + (Metadata.ValuesUp[9] * (lv - 1)))*0.01f;

        var status = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusId);
        if (status != null)
        {
            ResourceManagerNew.Instance.Load(status);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
    }
    public override void Dead()
    {
        IsLive = false;

        liveTime = 12f;
    }
}

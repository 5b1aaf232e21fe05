/*
 * Poison pool trap: a character touching it gets the configured status effect. If that effect is
 * Poison, its damage is set from the level and a fresh visual effect is attached to the character.
 * A ground effect follows the trap and is finished on Destroy, and uses are counted only when
 * Values[3] is non-zero.
 */
using UnityEngine;

public class MapObject_Poision : MapObject
{
    public MapObject_Poision()
    {
    }

    [SerializeField]
    int statusId;
    float dmg;

    Effect.BaseEffect effect;

    protected override void OnEnterCharacter(Character c)
    {
        // The use is counted first, and the poison is still applied on the contact that exhausts
        // it.
        if (Metadata.Values[3] != 0)
        {
            LiveCnt--;

            UpdateGuage();

            if (LiveCnt <= 0)
            {
                isOnce = true;
            }
        }

        // The cast yields null when the configured status is not Poison, and then nothing further
        // happens.
        StatusEffect.Poison poison = c.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(statusId), null) as StatusEffect.Poison;

        if (poison == null)
        {
            return;
        }

        // A still-running effect from an earlier poisoning is finished before the new one replaces
        // it.
        if (poison.BaseEffect != null)
        {
            if (!poison.BaseEffect.CheckEffectFinish())
            {
                poison.BaseEffect.Finish();
                poison.BaseEffect = null;
            }
        }

        poison.damage = dmg;
        poison.BaseEffect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, c.gameObject, c.gameObject, poison);
    }

    public override void Init()
    {
        base.Init();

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

        statusId = Metadata.Values[2];

        radius = 1.1f;

        // The ground effect sits 0.3 below the trap and 5 lower on z, and it is parented to the
        // trap so it moves with it.
        effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);

        Vector3 effectPos = GetWorldPos();
        effectPos.y -= 0.3f;
        effectPos.z = effectPos.z - 5.0f;
        effect.transform.position = effectPos;
        effect.transform.parent = transform;

        CalcLv(1);

        Metadata.StatusEffect se = TableDataManager.GetMetadata<Metadata.StatusEffect>(statusId);
        if (se != null)
        {
            ResourceManagerNew.Instance.Load(se, true);
        }
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        dmg = Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1);

        if (Metadata.Values[3] != 0)
        {
            // When Values[3] is zero, LiveCnt keeps the value set by the base.
            LiveCnt = (int)(Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1));
        }
    }

    void FixedUpdate()
    {
        Refresh();
    }

    public override void Destroy()
    {
        base.Destroy();

        // The ground effect is finished after the base Destroy.
        if (effect != null)
            effect.Finish();
    }

    
}

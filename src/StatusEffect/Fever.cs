/*
 * Raises the owner's stats while the global fever flag is set, and ends the effect as soon as
 * UserDataManager reports FeverBool as 0. Init sets percentage modifiers from base data and card
 * metadata, and preloads the status from values[9]. Each DoShot then gives the shot the Effect2
 * hit effect and places that status on the target.
 */
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit(1)]
    public class Fever : global::StatusEffect.StatusEffect
    {
        float MinRadius;
        int StatusID;

        Character saveTarget;
        public Fever()
        {
        }


        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            if (owner.curStance != Enums.CardMeta.Stance.Range)
            {
                durationTimer = 0;
            }

            base.Init(owner, duration, values, caster, castSkill);

            // Each modifier is a percentage of the base value: base Hp 500 with values[2] = 20
            // gives MaxHp 100.
            Attack = Owner.Data.Attack * values[0] * 0.01f;
            MinRadius = values[1] * 0.01f;
            MaxHp = Owner.Data.Hp * values[2] * 0.01f;
            Speed = Owner.Data.Speed * values[3] * 0.01f;
            Push = Owner.Data.Push * values[4] * 0.01f;
            Weight = Owner.Data.Weight * values[5] * 0.01f;
            // Both range values come from Owner.metadata rather than Owner.Data.
            RangeAttackPeriod = (float)Owner.metadata.RangeAttackPeriod * values[6] * 0.01f;
            RangeAttackRadius = (float)(int)Owner.metadata.RangeAttackRange * values[7] * 0.01f;
            Size = Owner.Data.Size * values[8] * 0.01f;

            StatusID = values[9];
            var tmp = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (tmp != null)
            {
                ResourceManagerNew.Instance.Load(tmp);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            // The flag is checked on every update, so clearing it ends Fever on the next update
            // whatever time remains.
            if (UserDataManager.Instance.FeverBool == 0)
            {
                Destroy();
            }
        }

        public override void DoShot(Character.HPEvent targetHPDecEvent)
        {
            base.DoShot(targetHPDecEvent);
            targetHPDecEvent.Effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);

            // A StatusID of 0 means no status is applied on shots.
            if (StatusID != 0)
            {
                targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
            }
        }

    }
}

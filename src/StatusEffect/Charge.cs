/*
 * Turns the owner's next hit into a skill strike. The first OnHit replaces the damage with this
 * effect's Attack scaled by the class matchup, then throws the owner toward the caster and ends
 * the effect. It then hands out two follow-up statuses, one to the target and one to the owner.
 * Init sets the stats and preloads both statuses; an ID of 0 means no status.
 */
using UnityEngine;
using System;

namespace StatusEffect
{
    public class Charge : global::StatusEffect.StatusEffect
    {
        int StatusID;
        int StatusID_Me;
        public Charge()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            Speed = Owner.Data.Speed + values[0] * 0.01f;
            // Attack here becomes the whole damage of the strike in OnHit: base Attack 120 with
            // values[1] = 150 gives 180.
            Attack = Owner.Data.Attack * values[1] * 0.01f;

            StatusID = values[2];
            StatusID_Me = values[3];
            var tmp = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (tmp != null)
            {
                ResourceManagerNew.Instance.Load(tmp);
            }
            var tmp2 = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Me);
            if (tmp2 != null)
            {
                ResourceManagerNew.Instance.Load(tmp2);
            }
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            var effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);

            if (effect != null)
            {
                var createdEffect = Effect.BaseEffect.CreateEffectFromPrefab(effect, Owner.gameObject, targetHPDecEvent.Target.gameObject, castSkill);
                createdEffect.Flip(Owner.IsFlip);
            }

            targetHPDecEvent.DamageType = Enums.Pirate.DamageType.Skill;
            // FinValue is overwritten rather than scaled, so any damage already on the event is
            // replaced by Attack times the class coefficient.
            var coefficient = Util.Math.CalcAttacRate(targetHPDecEvent.CasterClassType, targetHPDecEvent.TargetClassType);
            targetHPDecEvent.FinValue = Attack * coefficient;
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);
            var v = Caster.GetWorldPos();
            // The vector points from the owner to the caster and is raised by 8 on y. The regular
            // push is cancelled, so only this vector is set on the owner-side event's Target.
            var dir = v - Owner.GetWorldPos();
            dir.y += 8;
            ownerHPDecEvent.IsPushCanceld = true;
            ownerHPDecEvent.Target.SetPushVector(dir);

            // Destroy runs before the statuses are added; the ID fields can still be read after
            // it.
            Destroy();

            if (StatusID != 0)
            {
                targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
            }

            if (StatusID_Me != 0)
            {
                ownerHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Me), Owner, castSkill);
            }
        }
    }
}

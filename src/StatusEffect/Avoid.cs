/*
 * Gives the owner a percentage chance to cancel incoming damage, both from hits (OnHit) and from
 * shots (BeShot). On success an effect prefab is played.
 */
using System;
using UnityEngine;
using Util;

namespace StatusEffect
{
    public class Avoid : StatusEffect
    {
        /// <summary>
        /// Dodge chance in percent: 30 cancels the damage when the random roll is below 30.
        /// </summary>
        int avoidPer;
        public Avoid()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values,caster,castSkill);
            avoidPer = values[0];
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent,
                                   Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);
            if (ownerHPDecEvent == null)
            {
                return;
            }
            if (Util.Random.IRange(0,100) < avoidPer)
            {
                ownerHPDecEvent.CancleDamage();

                GameObject effectObj = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
                if (effectObj != null)
                {
                    // The damage is already cancelled at this point. When owner, target or caster
                    // is missing, only the effect is skipped.
                    if (Owner == null || Owner.Target == null || Caster == null)
                    {
                        return;
                    }
                    GameObject targetObj = Owner.Target.gameObject;
                    if (Owner.Target == null)
                    {
                        targetObj = Caster.gameObject;
                    }
                    // In OnHit the effect runs from the caster to the owner's current target.
                    Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(
                               effectObj,
                               Caster.gameObject,
                               targetObj,
                               this,
                               null);
                }
            }
        }

        public override void BeShot(Character.HPEvent ownerHPDecEvent)
        {
            base.BeShot(ownerHPDecEvent);
            if (ownerHPDecEvent == null)
            {
                return;
            }
            if (Util.Random.IRange(0, 100) < avoidPer)
            {
                ownerHPDecEvent.CancleDamage();

                GameObject effectObj = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
                if (effectObj != null && Caster != null)
                {
                    // In BeShot the effect plays on the caster alone.
                    Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(
                               effectObj,
                               Caster.gameObject,
                               Caster.gameObject,
                               this,
                               null);
                }
            }
        }
    }
}

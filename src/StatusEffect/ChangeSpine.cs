/*
 * Turns the owner into another card's Spine skeleton for the effect's duration and raises its
 * stats meanwhile. Init loads the card named by values[0], adds its skeleton as main skeleton 1
 * and switches to it. Destroy switches back to skeleton 0 and removes the animation-complete
 * delegate that Init registered, so the two calls must stay paired. While the effect is active,
 * each kill resets durationTimer to the starting duration, and each hit places the status from
 * values[1] on the target.
 */
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit(1)]
    public class ChangeSpine : global::StatusEffect.StatusEffect
    {
        Metadata.Card ChangeTarger;
        int StatusID;
        int StatusID_Me;
        public ChangeSpine()
        {

        }

        int killCnt = 0;
        private float saveDuration;
        private float coolTime;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // Kept so that OnKill can put durationTimer back to the starting duration.
            saveDuration = duration;

            ChangeTarger = TableDataManager.GetMetadata<Metadata.Card>(values[0]);

            // The card's resources are loaded before its Spine data is read for the added
            // skeleton.
            ResourceManagerNew.Instance.Load(ChangeTarger);
            Owner.spineCharcter.AddMainSkeletons(ChangeTarger.GetCharacterSpineData(), Owner.transform,1.0f);
            // Index 1 is the skeleton just added; Destroy returns to index 0.
            Owner.spineCharcter.ChangeMainSkeleton(1);
            Owner.spineCharcter.AnimationComplete(Owner.CompleteDelegate);
            Owner.ResetForcedAnimation();


            // The status in values[1] is only preloaded here; OnHit applies it to each target the
            // owner hits.
            StatusID = values[1];
            var tmp = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (tmp != null)
            {
                ResourceManagerNew.Instance.Load(tmp);
            }
            // Each bonus adds a percentage of the base stat: with base Attack 200 and values[3] =
            // 50, Attack grows by 200 × 50 × 0.01 = 100.
            Attack += Owner.Data.Attack * values[3] * 0.01f;
            Speed += Owner.Data.Speed * values[4] * 0.01f;
            Push += Owner.Data.Push * values[5] * 0.01f;
            Weight += Owner.Data.Weight * values[6] * 0.01f;

            // Unlike values[1], the status in values[7] goes onto the owner at once, and only when
            // its metadata exists.
            StatusID_Me = values[7];
            var tmp2 = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Me);
            if (tmp2 != null)
            {
                ResourceManagerNew.Instance.Load(tmp2);
                Owner.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Me), Owner, castSkill);
            }

            if (values[2] == 1)
            {
                SkillDisable = true;
            }
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
        }


        public override void OnKill(Character.HPEvent hpEvent)
        {
            base.OnKill(hpEvent);

            ++killCnt;

            // Each kill restores the full duration, so the transformation lasts while the owner
            // keeps killing within that window.
            durationTimer = saveDuration;

            var effectPrefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
            Effect.BaseEffect.CreateEffectFromPrefab(effectPrefab, Caster.gameObject, Caster.gameObject, this);
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // A StatusID of 0 means there is no on-hit status.
            if (StatusID != 0)
            {
                targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
            }

        }

        public override void Destroy()
        {
            base.Destroy();

            // Removes the delegate Init added, so the owner's callback does not stay registered on
            // the skeleton.
            Owner.spineCharcter.DeleteAnimationComplete(Owner.CompleteDelegate);
            var effectPrefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
            Effect.BaseEffect.CreateEffectFromPrefab(effectPrefab, Caster.gameObject, Caster.gameObject, this);

            Owner.spineCharcter.ChangeMainSkeleton(0);
        }


    }

}

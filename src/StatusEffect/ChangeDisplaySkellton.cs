/*
 * Swaps the owner's displayed Spine skeleton to a card's skeleton. Init adds the card skeleton as
 * another main skeleton and selects index 1, and OnEnable and OnDisable switch between index 1 and
 * the original index 0. AddMainSkeletons returns an existing skeleton when it uses the same data
 * asset, so applying this again adds no duplicate.
 */
using UnityEngine;

namespace StatusEffect
{
    public class ChangeDisplaySkellton : StatusEffect
    {
        Metadata.Card ChangeTarger;
        public ChangeDisplaySkellton()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            ChangeTarger = TableDataManager.GetMetadata<Metadata.Card>(values[0]);
            ResourceManagerNew.Instance.Load(ChangeTarger, true);
            Owner.spineCharcter.AddMainSkeletons(ChangeTarger.GetCharacterSpineData(), Owner.transform, 1.0f);
            // Index 1 is the card skeleton only when the owner had exactly one main skeleton
            // before. ChangeMainSkeleton ignores an index that is out of range or holds null.
            Owner.spineCharcter.ChangeMainSkeleton(1);
        }

        void OnEnable()
        {
            if(Owner == null || Owner.spineCharcter == null)
            {
                return;
            }
            // The guard covers an enable that happens before Init has set the owner.
            Owner.spineCharcter.ChangeMainSkeleton(1);
        }
        void OnDisable()
        {
            // Switches back to the first main skeleton.
            Owner.spineCharcter.ChangeMainSkeleton(0);
        }
    }
}

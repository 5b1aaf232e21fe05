/*
 * Keeps the owner out of combat until it has entered a navigation sector. Init sets EngageDisable,
 * and each update checks the owner's sector, ending the effect once one is found. Destroy then
 * sets the owner's AI to Search and turns its caution state on.
 */
using UnityEngine;
using static Enums.CardMeta;

namespace StatusEffect
{
    public class ColosseumReady : global::StatusEffect.StatusEffect
    {

        public ColosseumReady()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            EngageDisable = true;
        }


        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            if (Owner.GetCurSector() != null)
            {
                Destroy();
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            Owner.SetCurAi(AI.Search);
            Owner.SetCautionState(true);
        }

    }
}

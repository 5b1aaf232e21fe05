/*
 * Grants gunpowder once. On Init, only for an ally-team owner, it plays an effect from the caster
 * to the owner and adds values[0] to the user's gunpowder total. The first update call destroys
 * the effect unconditionally, so it never lasts beyond a single tick.
 */
using UnityEngine;

namespace StatusEffect
{
    /// <summary>
    /// 화약
    /// </summary>

    public class Gunpowder : global::StatusEffect.StatusEffect
    {
		public Gunpowder() : base() { }

        private int Cost;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);


            Cost = values[0];

            if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
            {
                // 이펙트.
                GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
                Effect.BaseEffect.CreateEffectFromPrefab(prefab, Caster.gameObject, Owner.gameObject, this);

                UserDataManager.Instance.IncGunpowder(Cost);
            }
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
            // Destroying on the first update makes this a one-shot grant.
            Destroy();
        }
    }
}

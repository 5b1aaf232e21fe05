/*
 * Delayed poison burst. Init sets damage to caster.Attack × values[2]%, which stays 0 without a
 * caster. When this effect is destroyed and the owner carried Poison, it plays an explosion effect
 * and deals that damage once, with push and the default hit effect turned off.
 */
using UnityEngine;

namespace StatusEffect
{
    /// <summary>
    /// 독 폭발 타이머가 다되거나 죽었을때 처리
    /// </summary>

    public class PoisonExplosion : global::StatusEffect.StatusEffect
    {
        public PoisonExplosion() : base() { }


        private float timeGap;
        public float damage;
        private float timer;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // For example, Attack 30 and values[2] = 200 give 60.
            if (caster != null)
                damage = caster.Attack * values[2] * 0.01f;
        }

        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);
        }

        public override void Destroy()
        {
            base.Destroy();
            // The burst happens only if a Poison effect was present. The same call removes it, so
            // the poison is consumed.
            if (Owner.RemoveStatusEffectType(typeof(Poison)) == true)
            {
                GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);   // 폭발
                Effect.BaseEffect.CreateEffectFromPrefab(prefab, Owner.gameObject, Owner.gameObject, this);

                Character.HPEvent hpEvent = Owner.DecHP(Caster, damage, this);
                hpEvent.IsPushCanceld = true;           //비워
                hpEvent.CrateDefaultEffect = false;     //이펙트 나오지마
                hpEvent.ClassResistanceApply = classResistanceApplyType;
                hpEvent.Process();
            }
        }
    }

}

/*
 * Delayed ice burst. Init sets damage to caster.Attack × values[2]%, which stays 0 without a
 * caster. When this effect is destroyed, the burst plays an explosion effect and deals that damage
 * once, with push and the default hit effect turned off.
 */
using UnityEngine;


namespace StatusEffect
{
    /// <summary>
    /// 얼음 폭발
    /// </summary>

    public class IceExplosion : global::StatusEffect.StatusEffect
    {
        public IceExplosion() : base() { }


        private float timeGap;
        public float damage;
        private float timer;

		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // For example, Attack 40 and values[2] = 250 give 100.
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
            // The burst requires an Ice effect on the owner. RemoveStatusEffectType's true result
            // gates it, and the same call consumes the Ice.
            if (Owner.RemoveStatusEffectType(typeof(Ice)) == true)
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

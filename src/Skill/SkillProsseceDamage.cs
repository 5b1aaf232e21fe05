/*
 * Applies a skill's hit to one character: the HP change, the skill's target buff and its target
 * effect. These run either together through ProcessDamage or one part at a time. Owner and
 * Metadata are read from the skill once, in the constructor.
 */
using UnityEngine;

namespace Skill
{
    public class SkillProsseceDamage
    {
        Metadata.Skill Metadata;
        Character Owner;
        BaseSkill skill;

        /// <summary>
        /// Later reassignments of skill.Owner or skill.Metadata are not seen, because both are
        /// copied into fields here.
        /// </summary>
        public SkillProsseceDamage(BaseSkill skill)
        {
            this.skill = skill;
            this.Owner = skill.Owner;
            this.Metadata = skill.Metadata;
        }

        public void ProcessDamage(Character target, int damage, Enums.Skill.DamageCancelType DamageType = Enums.Skill.DamageCancelType.ApplyAllDamage,
            Enums.Skill.ClassResistanceApplyType damageCompatibility = Enums.Skill.ClassResistanceApplyType.Mix)
        {
            // The buff and effect still apply when the damage step returns early.
            ProcessDamageOnly(target, damage, DamageType, damageCompatibility);
            AddStatusEffectOnly(target);
            AddEffectOnly(target);
        }

        public void ProcessDamageOnly(Character target, int damage, Enums.Skill.DamageCancelType DamageType = Enums.Skill.DamageCancelType.ApplyAllDamage,
            Enums.Skill.ClassResistanceApplyType damageCompatibility = Enums.Skill.ClassResistanceApplyType.Mix)
        {
            // The two cancel types skip only the HP change, and a Damage of 0 in metadata skips it
            // too.
            if (DamageType != Enums.Skill.DamageCancelType.CancelSkillDamage && DamageType != Enums.Skill.DamageCancelType.CancelAllDamage)
            {
                if (Metadata.Damage == 0)
                    return;

                // Mix defers to the skill's own Compatibility setting.
                if (damageCompatibility == Enums.Skill.ClassResistanceApplyType.Mix)
                    damageCompatibility = Metadata.Compatibility;

                bool ignoreStatusEvent = false;
                if (this.Metadata.Active == Enums.Skill.ActiveType.IncHP
                    || this.Metadata.Active == Enums.Skill.ActiveType.DecTargetHP
                    || this.Metadata.Active == Enums.Skill.ActiveType.DecOwnerHP)
                {
                    ignoreStatusEvent = true;
                }

                Character.HPEvent evt = null;

                // Negative damage is passed as its magnitude with the extra false flag. For
                // example, -30 becomes DecHP(Owner, 30, skill, false).
                if (damage < 0)
                {
                    evt = target.DecHP(Owner, -damage, skill, false);
                }
                else if (damage >= 0)
                {
                    evt = target.DecHP(Owner, damage, skill);
                }
                

                evt.IsIgnorSkillStatusEvent = ignoreStatusEvent;
                evt.ClassResistanceApply = damageCompatibility;

                // A PushRate of 0 cancels knockback. Otherwise push power is Owner.Push times
                // PushRate, so 10 and 2 give 20.
                if(Metadata.PushRate == 0)
                {
                    evt.IsPushCanceld = true;
                }
                else
                {
                    evt.IsPushCanceld = false;
                    evt.IsPushCalcByCharacter = true;
                    evt.OriPushPower = Owner.Push * Metadata.PushRate;
                }

                // Process comes last, so it runs with every flag above already set.
                evt.Process();
            }
        }

        public void AddStatusEffectOnly(Character target)
        {
            if (Metadata.TargetBuff == null)
                return;

            target.AddStatusEffect(Metadata.TargetBuff, Owner, skill);
        }

        public void AddEffectOnly(Character target)
        {
            // The target effect is loaded from effect.unity3d, spawned from the owner toward the
            // target, and started at the prefab's stored position.
            GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.TargetEffect);

            if (prefab != null)
            {
                Effect.BaseEffect baseE = Effect.BaseEffect.CreateEffectFromPrefab(prefab, Owner.gameObject, target.gameObject);

                if (baseE != null)
                {
                    baseE.Init(prefab.transform.position, Owner.gameObject, target.gameObject, skill);
                }
            }
        }
    }

}

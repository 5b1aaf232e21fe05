/*
 * A base attack skill that picks a main target while checking activation, marks that target with
 * an effect and damages every character GetTargerList returns around its position. SubCheckActive
 * stores the target through an out field that OnActived reads, so it must run first.
 * OnEffectReachedEventTime handles effect events named "ProcessDamage" by applying this skill's
 * damage or healing to the effect's target. The HPEvent for that carries resistance and push
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;
using Effect;


namespace Skill
{
    /// <summary>
    /// 모든 공격의 대한 상위 스킬.
    /// </summary>
    public class Passive : BaseSkill
    {
        /// <summary>
        /// mainTargetPos holds the main target's position, or -Vector3.one when there is none.
        /// mainTargetPosCharacter is written by SubCheckActive and read in OnActived. targetList
        /// keeps the last activation's victims.
        /// </summary>
        protected Vector3 mainTargetPos;
        private Character mainTargetPosCharacter;
        protected List<Character> targetList;

        /* constructors */
        public Passive()
        {
        }

        protected override bool SubCheckActive()
        {
            if (base.SubCheckActive() == false)
            {
                return false;
            }

            // The out argument writes the field even when the lookup fails.
            if (GetTargetPosCharacter(out mainTargetPosCharacter) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        { 
            if (mainTargetPosCharacter == null)
            {
                // 처리 없이 왔다는 것은, Target 을 지명하지 않았다는 것. 범위 공격이다.
                mainTargetPos = -Vector3.one;
            }
            else
            {
                // 이펙트 활성화. (들어가는 즉시 이펙트 사라지므로, 대상을 인수로 넘겨주는 방식으로 처리.)

                GameObject particle = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.MainTargetEffect);
                if (particle != null)
                {
                    BaseEffect effect = BaseEffect.CreateEffectFromPrefab(particle, this.gameObject, mainTargetPosCharacter.gameObject, this);
                    if (effect != null)
                    {
                        effect.Flip(Owner.IsFlip);
                    }
                }

                // The position is taken after the effect is created and is the centre passed to
                // GetTargerList below.
                this.mainTargetPos = mainTargetPosCharacter.GetWorldPos();
            }

            // base.OnActived runs only after mainTargetPos is settled, so the target list is built
            // afterwards.
            base.OnActived();

            int teamResult = GetTargetTeam();

            targetList = GetTargerList(mainTargetPos, teamResult);
            if (targetList == null)
            {
                return;
            }

            for (int i = 0; i < targetList.Count; ++i)
            {
                Character child = targetList[i];
                if (child == null)
                {
                    continue;
                }

                // The cancel type comes from metadata here, whereas the move skills pass
                // ApplyAllDamage.
                this.ProcessDamage(child, this.Metadata.DamageCancel, Enums.Skill.ClassResistanceApplyType.Mix);
            }
        }
        

        public override void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
        {
            base.OnEffectReachedEventTime(effect, eventIndex, timeEvent);

            // Only the "ProcessDamage" event is handled after the base call; other names have no
            // further effect here.
            switch (timeEvent.Name)
            {
                case "ProcessDamage":
                    {
                        EffectEventProcessDamage(effect, timeEvent);
                    }
                    break;
            }
        }
        
        
        public void EffectEventProcessDamage(BaseEffect effect, BaseEffect.TimeEvent timeEvent = null)
        {
            // The victim is the effect's Target, so this works only for effects created with a
            // character as target.
            Character attackedCharacter = effect.Target.GetComponent<Character>();
            if (attackedCharacter == null)
            {
                return;
            }

            // A skill with zero metadata damage skips this event entirely.
            if (this.Metadata.Damage == 0f)
            {
                return;
            }

            int damageValue = GetDamageValue(attackedCharacter);

            bool ignorSkillStatusLogic = false;
            // Direct HP skills (IncHP, DecTargetHP, DecOwnerHP) mark their HPEvent to ignore the
            // skill status logic.
            if ((this.Metadata.Active == Enums.Skill.ActiveType.IncHP)
                || (this.Metadata.Active == Enums.Skill.ActiveType.DecTargetHP)
                || (this.Metadata.Active == Enums.Skill.ActiveType.DecOwnerHP))
            {
                ignorSkillStatusLogic = true;
            }

            Character.HPEvent hpEvent = null;
            // A negative damage value is applied as a positive amount with the flag false (a heal).
            // Any other value passes the flag as true.
            if (damageValue < 0)
            {
                hpEvent = attackedCharacter.DecHP(this.Owner, -damageValue, this, false);
            }
            else if (damageValue >= 0)
            {
                hpEvent = attackedCharacter.DecHP(this.Owner, damageValue, this, true);
            }

            hpEvent.IsIgnorSkillStatusEvent = ignorSkillStatusLogic;
            hpEvent.ClassResistanceApply = this.Metadata.Compatibility;

            // A PushRate of 0 cancels the push. Otherwise the push power is the owner's Push times
            // PushRate; for example, Push 10 with PushRate 0.5 gives 5, computed per character.
            if (this.Metadata.PushRate == 0f)
            {
                hpEvent.IsPushCanceld = true;
            }
            else
            {
                hpEvent.IsPushCanceld = false;
                hpEvent.IsPushCalcByCharacter = true;
                hpEvent.OriPushPower = this.Owner.Push * this.Metadata.PushRate;
            }

            // Process runs only after every flag on the event has been set.
            hpEvent.Process();
        }
    }
}

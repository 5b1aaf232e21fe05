/*
 * A move skill that keeps damaging eligible characters just ahead of the owner while it is active,
 * with a cooldown per target. OnActived resets the timer and hit table and spawns the effect pack
 * on the owner, flipped to match its facing. While IsSkillActive, UpdateSkill advances the timer
 * by 0.04 and damages characters within 2 units ahead and 1.2 vertically. A character hit less
 * than damageCoolTime ago is skipped. The effect is finished when the animation ends or the owner
 * dies.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Skill
{
    /// <summary>
    /// 31번 스킬, 구울 폰 물어 뜯기.
    /// </summary>
    public class MoveShove : BaseMoveSkill
    {
        /// <summary>
        /// damageCoolTime and skillActiveTimer use the same 0.04-per-update scale.
        /// attackedTargetList maps a character's hash code to the timer value of its last hit.
        /// </summary>
        private float damageCoolTime;
        private float skillActiveTimer;
        private SortedList<int, float> attackedTargetList = new SortedList<int, float>();

        private Effect.BaseEffect effect;
        
        /* constructors */
        public MoveShove()
        {
        }
        
        /* public - [abstract], [override] methods */
        #region inherited

        public override void Init(Character owner, Metadata.Skill metadata)
        {
            base.Init(owner, metadata);

            // Example: Values[0] = 50 gives 0.5, so a target can be hit again about 13 updates
            // after its previous hit.
            damageCoolTime = metadata.Values[0] * 0.01f;
        }
        
        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();

            // Each activation starts with an empty hit table, so the first contact in a new shove
            // always deals damage.
            attackedTargetList.Clear();
            skillActiveTimer = 0f;

            GameObject effectPrefap = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.EffectPack);
            if (effectPrefap != null)
            {
                effect = Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap, this.Owner.gameObject, this.Owner.gameObject, this);
                if (effect != null)
                {
                    effect.Flip(this.Owner.IsFlip);
                }
            }
        }

        public override void OnAnimFinish(CharacterMoveAnimator caster)
        {
            base.OnAnimFinish(caster);

            if (effect != null)
            {
                effect.Finish();
            }
        }
        
        public override void UpdateSkill()
        {
            base.UpdateSkill();

            if (IsSkillActive == false)
            {
                return;
            }

            skillActiveTimer += 0.04f;

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                {
                    continue;
                }

                if (character.EngageDisable > 0)
                {
                    continue;
                }

                if (character.gameObject.activeSelf == false)
                {
                    continue;
                }

                if (character.IsLive == false)
                {
                    continue;
                }

                if (IsTargetGroup(character, BaseSkill.GroupCheckType.TargetCheck) == false)
                {
                    continue;
                }

                if (IsTargetTeam(character) == false)
                {
                    continue;
                }

                // Unlike a box fixed at the move's start, this box follows the owner's current
                // position every update.
                if (Mathf.Abs(character.GetWorldPos().y - Owner.GetWorldPos().y) > 1.2f)
                {
                    continue;
                }

                if (Owner.IsFlip == true)
                {
                    if ((character.GetWorldPos().x > Owner.GetWorldPos().x)
                        || (character.GetWorldPos().x < Owner.GetWorldPos().x - 2f))
                    {
                        continue;
                    }
                }

                if (Owner.IsFlip == false)
                {
                    if ((character.GetWorldPos().x < Owner.GetWorldPos().x)
                        || (character.GetWorldPos().x > Owner.GetWorldPos().x + 2f))
                    {
                        continue;
                    }
                }

                
                // Example with a cooldown of 0.5 and a hit at 0.2. At 0.6 the elapsed 0.4 is below
                // 0.5, so the target is skipped. At 0.72 the elapsed 0.52 allows a hit, and the
                // stored time moves to 0.72.
                if (attackedTargetList.ContainsKey(character.GetHashCode()))
                {
                    if (damageCoolTime > skillActiveTimer - attackedTargetList[character.GetHashCode()])
                    {
                        continue;
                    }

                    attackedTargetList[character.GetHashCode()] = skillActiveTimer;
                }
                else
                {
                    // A character met for the first time is recorded and damaged at once.
                    attackedTargetList.Add(character.GetHashCode(), skillActiveTimer);
                }
                

                ProcessDamage(character, Enums.Skill.DamageCancelType.ApplyAllDamage, Enums.Skill.ClassResistanceApplyType.Mix);
            }
        }

        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);
            // The owner's death ends the effect, just as the end of the animation does.
            if (effect != null)
            {
                effect.Finish();
            }
        }
        #endregion
    }
}

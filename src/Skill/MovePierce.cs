/*
 * A move skill that grabs and damages characters inside a box in front of where the owner's move
 * started. Init sets the box size: Values[0] is the width in the facing direction and Values[1]
 * the vertical reach, both in hundredths, defaulting to 2 and 1.2 when zero. The "Grap" animation
 * event adds a Graped status to each live target, and DamageAniEvent damages them. Both use
 * targetList, which is filled once per move. OnAnimFinish clears the list and destroys the Graped
 * effects, and DoDie also destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using Enums.Skill;
using StatusEffect;


namespace Skill
{
    /// <summary>
    /// 방패파도스킬.
    /// </summary>
    public class MovePierce : BaseMoveSkill
    {
        /* members and properties */
        private float xMagnitude;   // x편차.
        private float yMagnitude;   // y편차.

        /// <summary>
        /// targetList caches this move's victims so that grabbing and damage hit the same set.
        /// grapedList keeps the added Graped effects so they can be destroyed later.
        /// </summary>
        private List<Character> targetList = new List<Character>();
        private List<Graped> grapedList = new List<Graped>();
        
        /* constructors */
        public MovePierce()
        {
        }
        
        /* public - [abstract], [override] methods */
        #region inherited

        public override void Init(Character owner, Metadata.Skill metadata)
        {
            base.Init(owner, metadata);

            // Example: Values[0] = 300 gives a box 3 units wide, and 0 falls back to 2.
            if (metadata.Values[0] == 0)
            { 
                this.xMagnitude = 2f;
            }
            else
            {
                this.xMagnitude = metadata.Values[0] * 0.01f;
            }
            
            if (metadata.Values[1] == 0)
            { 
                this.yMagnitude = 1.2f;
            }
            else
            {
                this.yMagnitude = metadata.Values[1] * 0.01f;
            }
        }

        public override bool OnAnimEvent(CharacterMoveAnimator caster, string eventName)
        {
            // The base class gets the first chance at an event. Only events it does not consume
            // reach this switch, and the return value reports whether the event was handled.
            if (base.OnAnimEvent(caster, eventName))
            {
                return true;
            }

            switch (eventName)
            {
                case "Grap":
                    this.GrapAniEvent();

                    return true;

                default:
                    return false;
            }
        }

        protected override void DamageAniEvent()
        {
            GetTargetListForMoveSkill();

            for (int i = 0; i < targetList.Count; i++ )
            {
                Character targetCharacter = targetList[i];
                if (targetCharacter == null)
                {
                    continue;
                }

                if (targetCharacter.IsLive == false )
                {
                    continue;
                }
                 
                this.ProcessDamage(targetCharacter, DamageCancelType.ApplyAllDamage, Enums.Skill.ClassResistanceApplyType.Mix);
            }
        }

        private void GrapAniEvent()
        {
            GetTargetListForMoveSkill();

            for (int i = 0; i < targetList.Count; i++)
            {
                Character targetCharacter = targetList[i];
                if (targetCharacter == null)
                {
                    continue;
                }

                if (targetCharacter.IsLive == false)
                {
                    continue;
                }

                // The added effect is cast with as and stored even if null; the release loops skip
                // null entries.
                grapedList.Add(targetCharacter.AddStatusEffect(typeof(Graped)) as Graped);
            }
        }

        protected void GetTargetListForMoveSkill()
        {
            // A non-empty list is reused, so the victims are fixed by whichever event scans first
            // in a move. An empty result is scanned again on the next event.
            if (targetList.Count > 0)
            {
                return;
            }

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];
                if (character == null)
                {
                    continue;
                }

                if (character.gameObject.activeSelf == false)
                {
                    continue;
                }

                if (character.EngageDisable > 0)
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

                // The box is measured from OwnerMoveStartedWorldPos, not the current position, so
                // it stays where the move began. Example: start at (0,0), facing right, width 2,
                // height 1.2. (1.5, 1) is inside, (-0.5, 0) is behind, and (1, 1.5) is too high.
                if (Mathf.Abs(character.GetWorldPos().y - moveAnimator.OwnerMoveStartedWorldPos.y) > yMagnitude)
                {
                    continue;
                }

                if (Owner.IsFlip == false)
                {
                    if ((character.GetWorldPos().x < moveAnimator.OwnerMoveStartedWorldPos.x)
                        || (character.GetWorldPos().x > moveAnimator.OwnerMoveStartedWorldPos.x + this.xMagnitude))
                    {
                        continue;
                    }
                }

                // When flipped, the box is mirrored to the left of the start point.
                if (Owner.IsFlip == true)
                {
                    if ((character.GetWorldPos().x > moveAnimator.OwnerMoveStartedWorldPos.x)
                        || (character.GetWorldPos().x < moveAnimator.OwnerMoveStartedWorldPos.x - this.xMagnitude))
                    {
                        continue;
                    }
                }

                targetList.Add(character);
            }
        }

        public override void OnAnimFinish(CharacterMoveAnimator caster)
        {
            base.OnAnimFinish(caster);

            // Clearing the list makes the next move scan for targets again.
            this.targetList.Clear();

            for (int i = 0; i < this.grapedList.Count; i++)
            {
                Graped graped = this.grapedList[i];
                if (graped == null)
                {
                    continue;
                }

                graped.Destroy();
            }

            this.grapedList.Clear();
        }

        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);

            // Dying releases grabbed characters in the same way the end of the animation does.
            for (int i = 0; i < this.grapedList.Count; i++)
            {
                Graped graped = this.grapedList[i];
                if (graped == null)
                {
                    continue;
                }

                graped.Destroy();
            }

            this.grapedList.Clear();
        }

        #endregion
    }
}

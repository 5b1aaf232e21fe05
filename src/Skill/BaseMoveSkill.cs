/*
 * Moves the owner through a loaded move animation and, when a target-move prefab exists, drags a
 * grabbed target through a second animator. Init builds both animators from the skill prefab
 * bundle. SubCheckActive gates use, then OnActived adds a DoMove status effect and starts the
 * animations. Move-animator events spawn effects, call a damage hook or flip the owner's display,
 * and an effect time event named ProcessGrapDamage damages the grabbed target. In this class
 * IsSkillActive is cleared only when the move animation finishes, which blocks re-activation until
 * then.
 */
using UnityEngine;
using Enums.Skill;
using Effect;

namespace Skill
{
    public class BaseMoveSkill : BaseSkill, CharacterGrapedAnimEventReciver, CharacterAnimEventReciver
    {
        #region Members
        protected CharacterMoveAnimator moveAnimator;
        protected CharacterGrapAnimator grapAnimator;
        /// <summary>
        /// DoMove effect kept on the owner while the move plays; replaced on each activation and
        /// destroyed when the move animation finishes.
        /// </summary>
        protected StatusEffect.DoMove moveStatusEffect;
        public bool ForcedActive = false;

        // active flag

        protected bool IsSkillActive = false;
        #endregion

        #region Methods
        public override void Init(Character owner, Metadata.Skill metadata)
        {
            base.Init(owner, metadata);

            GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("skill_prefab.unity3d", metadata.MoveAni);
            moveAnimator = GameObject.Instantiate(prefab).GetComponent<CharacterMoveAnimator>();
            moveAnimator.Init(owner, this);

            // The target-move prefab is optional: when it is absent grapAnimator stays null, and
            // every grab path below skips or falls back to the owner.
            prefab = ResourceManagerNew.Instance.Load<GameObject>("skill_prefab.unity3d", metadata.TargetMoveAni);
            if (prefab != null)
            {
                grapAnimator = GameObject.Instantiate(prefab).GetComponent<CharacterGrapAnimator>();
                grapAnimator.Init(owner, this);
            }
        }

        protected override bool SubCheckActive()
        {
            if (Owner == null)
                return false;

            var ownerSector = Owner.GetCurSector();
            // An ally standing in a sector of the stage the player's ship is navigating cannot use
            // the skill.
            if(ownerSector != null && Owner.GetCurTeam() == Enums.Pirate.Team.Ally && Scene.InGameScene.Instance != null && Scene.InGameScene.Instance.myShip != null && Scene.InGameScene.Instance.myShip.naviStage == ownerSector.parentStage)
                return false;
            // Firing blocks the skill unless its active type is ButtonWhenFire.
            if (Metadata.Active != ActiveType.ButtonWhenFire && Owner.GetIsFiring())
                return false;

            if (moveAnimator.CheckNavi() == false)
                return false;

            // Stops a second activation while the previous move animation is still running.
            if (IsSkillActive == true)
                return false;

            return true;
        }

        public override void OnActived()
        {
            base.OnActived();

            IsSkillActive = true;

            // A leftover DoMove from an earlier activation is destroyed first, so only one is
            // tracked at a time.
            if (moveStatusEffect != null)
                moveStatusEffect.Destroy();
            moveStatusEffect = Owner.AddStatusEffect(typeof(StatusEffect.DoMove), 0, null, null, null, false) as StatusEffect.DoMove;

            var animClip = ResourceManagerNew.Instance.Load<AnimationClip>("skill_animation.unity3d", Metadata.MoveAni);
            moveAnimator.PlayAnim(animClip);

            // The grab animation needs both a grab animator and a target in the activation data.
            if (grapAnimator != null && ActiveInfoData != null && ActiveInfoData.Target != null)
            {
                animClip = ResourceManagerNew.Instance.Load<AnimationClip>("skill_animation.unity3d", Metadata.TargetMoveAni);
                grapAnimator.PlayAnim(ActiveInfoData.Target, animClip);
            }
        }
        

        public override void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
        {
            base.OnEffectReachedEventTime(effect, eventIndex, timeEvent);
            // Only named time events are dispatched; unknown names are ignored.
            if (timeEvent == null)
                return;
            switch (timeEvent.Name)
            {
                case "ProcessGrapDamage":
                    ProcessGrapDamageEffEvent();
                    break;
            }
        }

        protected virtual void ProcessGrapDamageEffEvent()
        {
            // Does nothing without a grab animator or a grabbed target.
            if (grapAnimator == null)
                return;
            if (grapAnimator.TargetCharacter == null)
                return;
            ProcessDamage(grapAnimator.TargetCharacter, DamageCancelType.ApplyAllDamage, ClassResistanceApplyType.Mix);
        }
        #endregion

        #region CharacterMoveAnimator Callback Methods
        public virtual void OnAnimFinish(CharacterMoveAnimator caster)
        {
            // Clearing the flag here is what lets SubCheckActive pass again.
            IsSkillActive = false;
            if (moveStatusEffect == null)
                return;
            moveStatusEffect.Destroy();
        }
        #endregion

        #region CharacterGrapAnimator Callback Methods

        public virtual void OnAnimEvent(CharacterGrapAnimator caster, string eventName)
        {
        }

        public virtual void OnAnimFinish(CharacterGrapAnimator caster)
        {
        }
        #endregion

        #region CharacterMoveAnimator Event Methods
        /// <summary>
        /// Returns true when the event name was handled and false otherwise.
        /// </summary>
        public virtual bool OnAnimEvent(CharacterMoveAnimator caster, string eventName)
        {
            switch (eventName)
            {
                case "Effect":
                    EffectAniEvent();
                    return true;
                case "Damage":
                    DamageAniEvent();
                    return true;
            }

            // Matched by substring, with "true" checked before "false", so a name containing both
            // flips. A DisplayFlip name with neither still returns false.
            if (eventName.Contains("DisplayFlip"))
            {
                if (eventName.Contains("true"))
                {
                    DisplayFlipAniEvent(true);
                    return true;
                }
                else if (eventName.Contains("false"))
                {
                    DisplayFlipAniEvent(false);
                    return true;
                }
            }

            return false;
        }

        protected virtual void EffectAniEvent()
        {
            GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.EffectPack);
            if (prefab == null)
                return;

            var offset = Vector3.zero;
            // Mirrors the prefab's local x offset for a flipped owner: a prefab at x = 1.5 gives
            // offset.x = -3. An unflipped owner uses no offset.
            offset.x = -prefab.transform.position.x * 2f;
            if (Owner.IsFlip == false)
                offset.x = 0;

            BaseEffect effect = null;
            // The effect attaches to the grabbed target when one exists, otherwise to the owner.
            if (grapAnimator == null || grapAnimator.TargetCharacter == null)
                effect = BaseEffect.CreateEffectFromPrefab(prefab, Owner.gameObject, Owner.gameObject, offset, this, null);
            else
                effect = BaseEffect.CreateEffectFromPrefab(prefab, Owner.gameObject, grapAnimator.TargetCharacter.gameObject, offset, this, null);

            if (effect != null)
                effect.Flip(Owner.IsFlip);
        }

        protected virtual void DamageAniEvent()
        {
            
        }

        protected virtual void DisplayFlipAniEvent(bool flip)
        {
            // Flipping is relative to the owner's facing when the animation started: true inverts
            // it and false restores it.
            if(flip)
                Owner.SetFlip(!moveAnimator.AniStartedOwnerFlip);
            else
                Owner.SetFlip(moveAnimator.AniStartedOwnerFlip);
        }
        #endregion
    }
}

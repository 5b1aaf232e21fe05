/*
 * A stomp move skill that damages characters within 1.5 units of the owner when its animation
 * ends, with two variations. Variation 0 stomps once. Variation 1 replays the move animation
 * Values[0] times and changes facing in groups of Values[1] jumps. After the last stomp,
 * UpdateSkill counts afterDelay (0.5 after Init) in 0.04 steps and then destroys moveStatusEffect.
 * For variation 1, SubCheckActive also requires moveAnimator.CheckNavi to pass.
 */
using UnityEngine;


namespace Skill
{
    /// <summary>
    /// 스텀프 공격.
    /// </summary>
    public class MoveStump : BaseMoveSkill
    {
        /// <summary>
        /// afterDelayTimer counts toward afterDelay once isAnimFinished is set. jumpCounter counts
        /// the stomps in variation 1. startedFlip remembers the facing at the first jump.
        /// </summary>
        private float afterDelayTimer;
        [SerializeField]
        private float afterDelay;

        private bool isAnimFinished;
        
        private int jumpCounter;

        private bool startedFlip;
        
        /* constructors */
        public MoveStump()
        {
        }
        
        /* public - [abstract], [override] methods */
        #region inherited

        public override void Init(Character owner, Metadata.Skill metadata)
        {
            base.Init(owner, metadata);

            afterDelay = metadata.Values[0] * 0.01f;
            afterDelay = 0.5f;
        }

        public override void UpdateSkill()
        {
            base.UpdateSkill();

            if (isAnimFinished == true)
            {
                // With afterDelay at 0.5, the timer reaches 0.48 after 12 updates and 0.52 after
                // 13, so the status effect is destroyed on the 13th update.
                afterDelayTimer += 0.04f;
                
                if (afterDelayTimer >= afterDelay)
                {
                    // Without a move status effect, the method returns before resetting, so this
                    // branch runs again on every update.
                    if (moveStatusEffect == null)
                    {
                        return;
                    }

                    moveStatusEffect.Destroy();
                    
                    isAnimFinished = false;
                    afterDelayTimer = 0f;
                }
            }
        }

        public override void OnAnimFinish(CharacterMoveAnimator caster)
        {
            switch (this.Metadata.VariationType)
            {
                case 0:
                    {
                        this.isAnimFinished = true;
                        this.DamageAniEvent();
                    }
                    break;

                case 1:
                    {
                        this.DamageAniEvent();
                        jumpCounter++;
                        
                        // Damage comes before counting, so Values[0] = 3 gives three replays and
                        // four damage passes. Example with Values[1] = 2: jumps 1 and 2 keep the
                        // starting facing, and jump 3 is flipped; the fourth end resets the
                        // counter and starts the after-delay.
                        if (this.jumpCounter <= this.Metadata.Values[0])
                        {
                            if (this.jumpCounter == 1)
                            { 
                                // The facing is read from the animator's first run, so later flips
                                // alternate around it.
                                this.startedFlip = moveAnimator.AniStartedOwnerFlip;
                            }

                            if ((this.jumpCounter % ( this.Metadata.Values[1] * 2) ) < this.Metadata.Values[1])
                            {
                                this.Owner.SetFlip(startedFlip);
                            }
                            else
                            {
                                this.Owner.SetFlip(!startedFlip);
                            }

                            AnimationClip aniClip = ResourceManagerNew.Instance.Load<AnimationClip>("skill_animation.unity3d", this.Metadata.MoveAni);
                            moveAnimator.PlayAnim(aniClip);
                        }
                        else
                        {
                            this.jumpCounter = 0;
                            this.isAnimFinished = true;
                        }
                    }
                    break;
            }

            
            // The base handler runs after both variations, once the replay or finish state is set.
            base.OnAnimFinish(caster);
        }
        protected override bool SubCheckActive()
        {
            if (base.SubCheckActive() == false)
            {
                return false;
            }

            // Values[1] scales Vector2.one, so a value of 2 checks (2,2).
            if ( (this.Metadata.VariationType == 1) && (moveAnimator.CheckNavi(Vector2.one * this.Metadata.Values[1]) == false))
            {
                return false;
            }

            return true;
        }

        protected override void DamageAniEvent()
        {
            // Each stomp spawns its own effect from the effect pack.
            GameObject particle = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.EffectPack);
            if (particle != null)
            {
                Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(particle, this.gameObject, this.gameObject, this);
            }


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

                // The hit area here is a circle of radius 1.5 around the owner's current position,
                // not a box.
                if ((character.GetWorldPos() - Owner.GetWorldPos()).magnitude > 1.5f)
                {
                    continue;
                }

                ProcessDamage(character, Enums.Skill.DamageCancelType.ApplyAllDamage, Enums.Skill.ClassResistanceApplyType.Mix);
            }
        }
        #endregion
    }
}

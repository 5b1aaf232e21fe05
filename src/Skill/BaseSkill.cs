/*
 * Runs a character's skill: the game calls trigger handlers, each decides whether the skill fires,
 * and a shared activation path then applies buffs, damage cancelling, animation and effects. A
 * handler whose trigger matches Metadata.Active fills ActiveInfoData, calls CheckActive, and
 * clears ActiveInfoData again, so that context lives only for that one call. CheckActive gates on
 * the activation limit, the cooldown, the invoke groups, a subclass hook and a percentage roll
 * before OnActived runs. Effect time events drive area damage and area pulls, and UpdateSkill
 * rebuilds the pulls' per-character PullState entries on every tick. Targeting and damage helpers
 * turn metadata into target lists and HP events.
 */
namespace Skill
{
	using System;
	using System.Collections.Generic;
	using Comparers;
	using Effect;
	using Scene;
	using StatusEffect;
	using UI;
	using UnityEngine;
	using Util;
	using Enums.Skill;

	/// <summary>
	/// Gets effect callbacks through EffectEventReceiver. The skill types built in NewSkill are
	/// returned as BaseSkill and can change behaviour by overriding the virtual handlers and
	/// SubCheckActive.
	/// </summary>
	public class BaseSkill : EffectEventReceiver
	{
		/// <summary>
		/// Context for one trigger. CheckActive reads Target for the invoke group check, OnActived
		/// reads TargetHpDecEvent to cancel damage or push, and the targeting helpers read Target.
		/// Handlers set it just before CheckActive and clear it right after.
		/// </summary>
		public class ActiveInfo
		{
			public ActiveType ActiveType;

			public Character Target;

			public BaseSkill ActivedSkill;

			/// <summary>
			/// The target's HP event from the triggering hit, shot, kill or death; OnActived may
			/// cancel it or only its push.
			/// </summary>
			public Character.HPEvent TargetHpDecEvent;

			/// <summary>
			/// The HP event on the owner itself, set by the hit, shot-received, die, HP-decrease
			/// and HP-increase triggers.
			/// </summary>
			public Character.HPEvent OwnerHpDecEvent;

			/// <summary>
			/// Resets every field so that one trigger's target or HP events cannot reach the next
			/// activation check.
			/// </summary>
			public void Clear()
			{
				this.ActiveType = ActiveType.None;
				this.Target = null;
				this.TargetHpDecEvent = null;
				this.OwnerHpDecEvent = null;
				this.ActivedSkill = null;
			}
		}

		/// <summary>
		/// Chooses which pair of group lists IsTargetGroup reads. The Invoke lists gate activation
		/// against the trigger's target; the plain lists filter the characters that damage or
		/// targeting may reach.
		/// </summary>
		public enum GroupCheckType
		{
			InvokeCheck,
			TargetCheck
		}

		public bool enabled;

		public GameObject gameObject;

		/// <summary>
		/// Set by Destroy after the owner has dropped the skill.
		/// </summary>
		public bool Destroyed;

		public Metadata.Skill Metadata;

		public Character Owner;

		/// <summary>
		/// Multiplier on how much cooldown one UpdateSkill tick recovers; starts at 1.
		/// </summary>
		public float SkillTimeRate;

		/// <summary>
		/// Counts successful activations; CheckActive compares it with Metadata.ActiveLimit.
		/// </summary>
		public int ActiveCounter;

		/// <summary>
		/// Remaining cooldown, counted down by UpdateSkill; while it is above zero CheckActive
		/// refuses to fire.
		/// </summary>
		public float CooltimeTimer;

		/// <summary>
		/// Records that OnFired showed the skill button, so landing or death hides a panel only
		/// when this skill opened one.
		/// </summary>
		public bool buttonCreated;

		public ActiveInfo ActiveInfoData;

		/// <summary>
		/// Active area pulls, keyed by the first string value of their StartAriaPull time event.
		/// The stored event is kept so the same instance can later be taken off each PullState.
		/// </summary>
		private Util.SortedList<string, BaseEffect.TimeEvent> eventAriaPullList;

		/// <summary>
		/// Uses the same keys as eventAriaPullList. Each list holds the PullState entries that got
		/// the pull on the latest update, so the next update or a finish can remove it again.
		/// </summary>
		private Util.SortedList<string, List<PullState>> lastCharactersInAria;

		public BaseSkill()
		{
			this.eventAriaPullList = new Util.SortedList<string, BaseEffect.TimeEvent>();
			this.lastCharactersInAria = new Util.SortedList<string, List<PullState>>();
			this.enabled = true;
			this.SkillTimeRate = 1f;
			this.ActiveInfoData = new ActiveInfo();
		}

		/// <summary>
		/// Removes itself from the owner before marking Destroyed; Owner must already be set, so
		/// Init has to have run.
		/// </summary>
		public virtual void Destroy()
		{
			this.Owner.RemoveSkill(this);
			this.Destroyed = true;
		}

		/// <summary>
		/// An Init-triggered skill gets its single activation check here. Owner and Metadata are
		/// assigned first because CheckActive reads both. gameObject is the owner's object and
		/// serves as source and target of caster effects.
		/// </summary>
		public virtual void Init(Character _Ownner, Metadata.Skill metadata)
		{
			this.Owner = _Ownner;
			this.gameObject = this.Owner.gameObject;
			this.Metadata = metadata;

			if (this.Metadata.Active == ActiveType.Init)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Init;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
            }
		}

        /// <summary>
        /// Extra activation condition for derived skills. Returning false stops CheckActive before
        /// the roll, so a refusal neither starts the cooldown nor counts as an activation.
        /// </summary>
        protected virtual bool SubCheckActive()
        {
            return true;
        }

        /// <summary>
        /// Checks run in order, and any failure returns without touching the cooldown. ActiveLimit
        /// 0 means unlimited. With ActiveLimit 2, calls stop passing once ActiveCounter reaches 2.
        /// </summary>
        public virtual void CheckActive(ActiveType type)
		{
			// check counter
			if (this.Metadata.ActiveLimit != 0)
			{
				if (this.Metadata.ActiveLimit <= this.ActiveCounter)
				{
					return;
				}
			}

			// check cooltime
			if (this.CooltimeTimer > 0.0f)
			{
				return;
			}

			// Only triggers that supply a target are group-checked; a null target, such as a
			// BeShot from a caster that is not a Character, passes this step.
			if (this.ActiveInfoData.Target != null)
			{
				if (this.IsTargetGroup(this.ActiveInfoData.Target, GroupCheckType.InvokeCheck) == false)
				{
					return;
				}
			}

			if (SubCheckActive() == false)
			{
				return;
			}

			// The skill fires only when the roll is strictly below Per, and the cooldown starts
			// only after OnActived has run.
			if (Util.Random.IRange(0, 100) < this.Metadata.Per)
			{
				this.Owner.StopFiring();
				this.OnActived();
				this.CooltimeTimer = this.Metadata.CoolTime;
			}
			else if (this.Metadata.Active == ActiveType.Update)
			{
				// A failed roll on an Update skill still starts the cooldown, so per-tick skills
				// retry once per cooldown rather than on every tick; other triggers retry at their
				// next event.
				this.CooltimeTimer = this.Metadata.CoolTime;
			}
		}

		/// <summary>
		/// ActiveCounter is raised before Owner.OnSkillActived runs; the caster buff, damage
		/// cancelling, animation and effect follow after that notification.
		/// </summary>
		public virtual void OnActived()
		{
			// Dial 0 means no speech popup.
			if (this.Metadata.Dial != 0)
			{
				StageEvent.DialCloud.TalkPopup(this.Owner.metadata.Id, this.Metadata.Dial);
			}

			this.ActiveCounter++;
			this.Owner.OnSkillActived(this);

			if (this.Metadata.CasterBuff != null)
			{
				this.Owner.AddStatusEffect(this.Metadata.CasterBuff, this.Owner, this);
			}

			// Only the hit, shot, kill and death triggers put an HP event here.
			if (this.ActiveInfoData.TargetHpDecEvent != null)
			{
				// CancelNormalDamage and CancelAllDamage cancel the target's pending HP event.
				// CancelSkillDamage leaves the event untouched. Every other value cancels only its
				// push.
				if (this.Metadata.DamageCancel == DamageCancelType.CancelNormalDamage || this.Metadata.DamageCancel == DamageCancelType.CancelAllDamage)
				{
					this.ActiveInfoData.TargetHpDecEvent.Cancle();
				}
				else if (this.Metadata.DamageCancel == DamageCancelType.CancelSkillDamage || this.Metadata.DamageCancel == DamageCancelType.CancelAllDamage)
				{
				}
				else
				{
					this.ActiveInfoData.TargetHpDecEvent.CanclePush();
				}
			}

			// The string "0" in SpineAni means no forced animation; any other name is played on
			// the owner.
			if (0 != this.Metadata.SpineAni.CompareTo("0"))
			{
				this.Owner.ForcedAnimation(this.Metadata.SpineAni);
			}

			// Loads the caster effect prefab from the effect bundle and creates it with the owner
			// object at both ends; a null result skips the flip.
			GameObject effectObj = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.CasterEffect);
			BaseEffect baseEffect = BaseEffect.CreateEffectFromPrefab(effectObj, this.gameObject, this.gameObject, this);

			if (baseEffect != null)
			{
				baseEffect.Flip(this.Owner.IsFlip);
			}
		}

		/// <summary>
		/// One tick of the skill: pull areas refresh first, then the cooldown runs down, and only
		/// after that are the per-tick triggers checked.
		/// </summary>
		public virtual void UpdateSkill()
		{
			this.UpdateEvent();

			if (this.CooltimeTimer > 0)
			{
				// The cooldown drops by 0.04 times SkillTimeRate per tick, so CoolTime 2 at rate 1
				// takes 50 ticks. This happens before the SkillDisable check, so the cooldown
				// keeps running while skills are locked.
				this.CooltimeTimer -= 0.04f * this.SkillTimeRate;
			}

            // From here on only per-tick triggers are checked, and only while skills are not
            // locked.
            if (this.Owner.SkillDisable > 0)
            {//noskill
                return;
            }

			if (this.Metadata.Active == ActiveType.Update)
			{
				this.CheckActive(this.Metadata.Active);
			}

			if (this.Metadata.Active == ActiveType.FeverUpdate)
			{
                // FeverUpdate skills check each tick only while FeverBool is positive.
                if( UserDataManager.Instance.FeverBool <= 0 )
                {
                    return;
                }

				this.CheckActive(this.Metadata.Active);
			}

			if (this.Metadata.Active == ActiveType.HPMoreRateUpdate)
			{
                // The HP percentage must be strictly above ActiveValue. At 60 of 100 HP with
                // ActiveValue 50, 60 is above 50 and the check runs; at exactly 50 it does not.
                if (((Owner.CurHp / Owner.MaxHp) * 100f) <= this.Metadata.ActiveValue)
                {
                    return;
                }

				this.CheckActive(this.Metadata.Active);
			}
		}

		/// <summary>
		/// Reacts to another skill's activation. Copying that skill's target lets the invoke group
		/// check and the target lists work against the same character.
		/// </summary>
		public virtual void OnOrtherSkillActived(BaseSkill skill)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.OtherSkillActived)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.OtherSkillActived;
				this.ActiveInfoData.ActivedSkill = skill;

                if (skill != null && skill.ActiveInfoData != null)
                {
					this.ActiveInfoData.Target = skill.ActiveInfoData.Target;
                }

                this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnEnter()
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.Enter)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Enter;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnFired()
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			// The button trigger takes two steps: firing only shows the panel for the owner, and
			// the activation check waits for OnSkillButtonClick.
			if (this.Metadata.Active == ActiveType.ButtonWhenFire)
			{
				SkillActiveButton panel = UIManager.Instance.Show<SkillActiveButton>();
				panel.Init(this.Owner);

				buttonCreated = true;
			}

			if (this.Metadata.Active == ActiveType.Fire)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Fire;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnSkillButtonClick()
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.ButtonWhenFire)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.ButtonWhenFire;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnLanding()
		{
			// The button is hidden before the SkillDisable check, so the panel closes on landing
			// even while skills are locked; a panel belonging to another owner stays open.
			if (this.Metadata.Active == ActiveType.ButtonWhenFire)
			{
				SkillActiveButton panel;

				if (this.buttonCreated && UIManager.Instance.TryGetPanel(out panel))
				{
					if (panel.Owner == this.Owner)
					{
						UIManager.Instance.Hide<SkillActiveButton>();
					}
				}
			}

			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.Landing)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Landing;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnAnybodyLanding(Character landingCharacter)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.OnAnybodyLanding)
			{
				// ActiveValue 0 reacts to any landing character; otherwise the lander's metadata
				// Id must equal ActiveValue.
				if (this.Metadata.ActiveValue == 0 || this.Metadata.ActiveValue == landingCharacter.metadata.Id)
				{
					this.ActiveInfoData.Clear();
					this.ActiveInfoData.ActiveType = ActiveType.OnAnybodyLanding;
					this.ActiveInfoData.Target = landingCharacter;
					this.CheckActive(this.Metadata.Active);
					this.ActiveInfoData.Clear();
				}
			}
		}

		public virtual void OnEngageed(Character target)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.Engage)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Engage;
				this.ActiveInfoData.Target = target;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		/// <summary>
		/// Active matches at most one of the branches below. An HP-ratio branch returns early when
		/// its threshold fails, which also skips the later branches.
		/// </summary>
		public virtual void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.Hit)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Hit;
				this.ActiveInfoData.Target = targetHPDecEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
				this.ActiveInfoData.OwnerHpDecEvent = ownerHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}

            if (this.Metadata.Active == ActiveType.HPMoreRateHit)
            {
                if (((Owner.CurHp / Owner.MaxHp) * 100f) <= this.Metadata.ActiveValue)
                {
                    return;
                }

                this.ActiveInfoData.Clear();
                this.ActiveInfoData.ActiveType = ActiveType.HPMoreRateHit;
                this.ActiveInfoData.Target = targetHPDecEvent.Target;
                this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
                this.ActiveInfoData.OwnerHpDecEvent = ownerHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
            }

            if (this.Metadata.Active == ActiveType.HPLessRateHit)
            {
                // Below-threshold variant: at 30 of 100 HP with ActiveValue 50, 30 is below 50 and
                // the check runs; at 50 or more it returns.
                if (((Owner.CurHp / Owner.MaxHp) * 100f) >= this.Metadata.ActiveValue)
                {
                    return;
                }

                this.ActiveInfoData.Clear();
                this.ActiveInfoData.ActiveType = ActiveType.HPLessRateHit;
                this.ActiveInfoData.Target = targetHPDecEvent.Target;
                this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
                this.ActiveInfoData.OwnerHpDecEvent = ownerHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
            }

			if (this.Metadata.Active == ActiveType.FeverHit)
			{
                // FeverHit fires only while FeverBool is positive.
                if( UserDataManager.Instance.FeverBool <= 0 )
                {
                    return;
                }

                this.ActiveInfoData.Clear();
                this.ActiveInfoData.ActiveType = Metadata.Active;
                this.ActiveInfoData.Target = targetHPDecEvent.Target;
                this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
                this.ActiveInfoData.OwnerHpDecEvent = ownerHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		/// <summary>
		/// A shot trigger fills only the target's HP event; no owner event is involved.
		/// </summary>
		public virtual void DoShot(Character.HPEvent targetHPDecEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.DoShot)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.DoShot;
				this.ActiveInfoData.Target = targetHPDecEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}

			if (this.Metadata.Active == ActiveType.HPMoreRateDoShot)
			{
				if (((Owner.CurHp / Owner.MaxHp) * 100f) <= this.Metadata.ActiveValue)
				{
					return;
				}

				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.HPMoreRateDoShot;
				this.ActiveInfoData.Target = targetHPDecEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}

			if (this.Metadata.Active == ActiveType.HPLessRateDoShot)
			{
				if (((Owner.CurHp / Owner.MaxHp) * 100f) >= this.Metadata.ActiveValue)
				{
					return;
				}

				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.HPLessRateDoShot;
				this.ActiveInfoData.Target = targetHPDecEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = targetHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void BeShot(Character.HPEvent ownerHPDecEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.BeShot)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.BeShot;
				// The caster is cast to Character. If it is another kind of caster, Target stays
				// null and CheckActive skips the invoke group check.
				this.ActiveInfoData.Target = ownerHPDecEvent.Caster as Character;
				this.ActiveInfoData.OwnerHpDecEvent = ownerHPDecEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		/// <summary>
		/// Pulls are released first and the button is hidden before the SkillDisable check, so a
		/// dead owner leaves no pull or button behind even while skills are locked.
		/// </summary>
		public virtual void DoDie(Character.HPEvent hpEvent)
		{
			this.ClearAriaPull();

			if (this.Metadata.Active == ActiveType.ButtonWhenFire)
			{
				SkillActiveButton panel;

				if (this.buttonCreated && UIManager.Instance.TryGetPanel(out panel))
				{
					if (panel.Owner == this.Owner)
					{
						UIManager.Instance.Hide<SkillActiveButton>();
					}
				}
			}

			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.Die)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Die;
				this.ActiveInfoData.Target = hpEvent.Caster as Character;
				this.ActiveInfoData.OwnerHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnKill(Character.HPEvent hpEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.Kill)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.Kill;
				this.ActiveInfoData.Target = hpEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnAnybodyDead(Character.HPEvent hpEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.OnAnybodyDeath)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.OnAnybodyDeath;
				this.ActiveInfoData.Target = hpEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}

			if (this.Metadata.Active == ActiveType.OnFriendlyDeath)
			{
				// Friendly and enemy are decided here by comparing team values for equality, while
				// IsTargetTeam uses Enums.Pirate.IsEnemy.
				if (this.Owner.GetCurTeam() == hpEvent.Target.GetCurTeam())
				{
					this.ActiveInfoData.Clear();
					this.ActiveInfoData.ActiveType = ActiveType.OnFriendlyDeath;
					this.ActiveInfoData.Target = hpEvent.Target;
					this.ActiveInfoData.TargetHpDecEvent = hpEvent;
					this.CheckActive(this.Metadata.Active);
					this.ActiveInfoData.Clear();
				}
			}

			if (this.Metadata.Active == ActiveType.OnEnemyDeath)
			{
				if (this.Owner.GetCurTeam() != hpEvent.Target.GetCurTeam())
				{
					this.ActiveInfoData.Clear();
					this.ActiveInfoData.ActiveType = ActiveType.OnEnemyDeath;
					this.ActiveInfoData.Target = hpEvent.Target;
					this.ActiveInfoData.TargetHpDecEvent = hpEvent;
					this.CheckActive(this.Metadata.Active);
					this.ActiveInfoData.Clear();
				}
			}
		}

		public virtual void OnDecOwnerHP(Character.HPEvent hpEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.DecOwnerHP)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.DecOwnerHP;
				this.ActiveInfoData.Target = hpEvent.Caster as Character;
				this.ActiveInfoData.OwnerHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}

            if (this.Metadata.Active == ActiveType.HPLessRateDec)
            {
                if (((Owner.CurHp / Owner.MaxHp) * 100f) >= this.Metadata.ActiveValue)
                {
                    return;
                }

                this.ActiveInfoData.Clear();
                this.ActiveInfoData.ActiveType = ActiveType.HPLessRateDec;
                this.ActiveInfoData.Target = hpEvent.Caster as Character;
                this.ActiveInfoData.OwnerHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
            }
		}

		public virtual void OnDecEnemyHP(Character.HPEvent hpEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			if (this.Metadata.Active == ActiveType.DecTargetHP)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.DecTargetHP;
				this.ActiveInfoData.Target = hpEvent.Target;
				this.ActiveInfoData.TargetHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

		public virtual void OnIncHP(Character.HPEvent hpEvent)
		{
			if (this.Owner.SkillDisable > 0)
			{//noskill
				return;
			}

			// The IncHP trigger stores its event in OwnerHpDecEvent and sets no target.
			if (this.Metadata.Active == ActiveType.IncHP)
			{
				this.ActiveInfoData.Clear();
				this.ActiveInfoData.ActiveType = ActiveType.IncHP;
				this.ActiveInfoData.OwnerHpDecEvent = hpEvent;
				this.CheckActive(this.Metadata.Active);
				this.ActiveInfoData.Clear();
			}
		}

        /// <summary>
        /// The fever start and end triggers do not check SkillDisable.
        /// </summary>
        public virtual void OnStartFever()
        {
            if (this.Metadata.Active == ActiveType.OnStartFeverInEnemyShip)
            {
                this.ActiveInfoData.Clear();
                this.ActiveInfoData.ActiveType = Metadata.Active;
                this.CheckActive(this.Metadata.Active);
                this.ActiveInfoData.Clear();
            }
        }

        public virtual void OnFinishFever()
        {
            if (this.Metadata.Active == ActiveType.OnFinishFeverInEnemyShip)
            {
                this.ActiveInfoData.Clear();
                this.ActiveInfoData.ActiveType = Metadata.Active;
                this.CheckActive(this.Metadata.Active);
                this.ActiveInfoData.Clear();
            }
        }

		public bool IsNull()
		{
			if (this == null)
				return true;

			return false;
		}

		public virtual void OnEffectEvent()
		{
		}

		public virtual void OnEffectReachedTargetObject(BaseEffect effect, GameObject targer)
		{
		}

		/// <summary>
		/// UpdateSkill calls this every tick; the pull refresh is skipped while the owner is
		/// missing or dead.
		/// </summary>
		public virtual void UpdateEvent()
		{
			if (this.Owner == null )
			{
				return;
			}

			if (this.Owner.IsLive == false )
			{
				return;
			}

			this.UpdateAriaPull();
		}

		/// <summary>
		/// Dispatches effect time events by name and ignores unknown names. timeEvent must not be
		/// null because its Name is read.
		/// </summary>
		public virtual void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
		{
			if (this.Owner == null)
			{
				return;
			}

			switch (timeEvent.Name)
			{
			case "ProcessDamageInAria":
				this.EffectEventProcessDamageInAria(effect, timeEvent);
				break;
			case "StartAriaPull":
				this.StartAriaPull(effect, timeEvent);
				break;
			case "FinishAriaPull":
				this.FinishAriaPull(effect, timeEvent);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Area damage. The first object value must be an ObjectValueAria. Each character passed to
		/// its callback is filtered by target groups, EngageDisable and team before ProcessDamage
		/// runs.
		/// </summary>
		public void EffectEventProcessDamageInAria(BaseEffect effect, BaseEffect.TimeEvent timeEvent = null)
		{
			ObjectValueAria ariaValue;

			if ((timeEvent.ObjectValus == null) || (timeEvent.ObjectValus.Length == 0))
			{
				return;
			}

			ariaValue = timeEvent.ObjectValus[0] as ObjectValueAria;

			if (ariaValue == null)
			{
				return;
			}

			BaseSkill self = this;

			ariaValue.AriaCharactersProcess(CharacterManager.Instance.CharacterList, delegate(Character target)
			{
				if (self.IsTargetGroup(target, GroupCheckType.TargetCheck) == false)
				{
					return;
				}

                if (target.EngageDisable > 0)
                {
                    return;
                }

				if (self.IsTargetTeam(target) == false)
				{
					return;
				}

				self.ProcessDamage(target);
			});
		}

		public virtual void OnEffectStarted(BaseEffect effect)
		{
		}

		/// <summary>
		/// Any finishing effect releases every pull through OnEffectFinishedAriaPull.
		/// </summary>
		public virtual void OnEffectFinished(BaseEffect effect)
		{
			this.OnEffectFinishedAriaPull(effect);
		}

		/// <summary>
		/// Needs at least one float, two strings and two non-null objects, and the first object
		/// must be the area. The first string keys the pull; a key that is already active is
		/// ignored, so a running pull is never registered twice. The tracking list starts empty and
		/// fills on the next UpdateAriaPull.
		/// </summary>
		private void StartAriaPull(BaseEffect effect, BaseEffect.TimeEvent timeEvent = null)
		{
			if (timeEvent == null)
			{
				return;
			}

			if ((timeEvent.FloatValus.Length < 1) || (timeEvent.StringValus.Length < 2) || (timeEvent.ObjectValus.Length < 2) || (timeEvent.ObjectValus[0] == null) || (timeEvent.ObjectValus[1] == null))
			{
				return;
			}

			ObjectValueAria ariaValue;

			ariaValue = timeEvent.ObjectValus[0] as ObjectValueAria;

			if (ariaValue == null)
			{
				return;
			}

			var check = this.eventAriaPullList.ContainsKey(timeEvent.StringValus[0]);

			if (check != false)
			{
				return;
			}

			this.eventAriaPullList.Add(timeEvent.StringValus[0], timeEvent);
			this.lastCharactersInAria.Add(timeEvent.StringValus[0], new List<PullState>());
		}

		/// <summary>
		/// Releases one pull by key. The parameter is replaced by the event stored at start because
		/// PullState.Remove is given the same instance that UpdateAriaPull added. Entries whose
		/// state or owner is null are skipped. Both keyed lists drop the key afterwards, so the
		/// same key can start again.
		/// </summary>
		private void FinishAriaPull(BaseEffect effect, BaseEffect.TimeEvent timeEvent = null)
		{
			if (timeEvent == null)
			{
				return;
			}

			if (timeEvent.StringValus.Length < 1)
			{
				return;
			}

			List<PullState> stateEffectList = null;

			if (!this.lastCharactersInAria.TryGetValue(timeEvent.StringValus[0], out stateEffectList))
			{
				return;
			}

			if (!this.eventAriaPullList.TryGetValue(timeEvent.StringValus[0], out timeEvent))
			{
				return;
			}

			for (int i = 0; i < stateEffectList.Count; ++i)
			{
				var state = stateEffectList[i];

				if (state == null || state.Owner == null)
				{
					continue;
				}

				state.Remove(timeEvent);
			}

			stateEffectList.Clear();
			this.eventAriaPullList.Remove(timeEvent.StringValus[0]);
			this.lastCharactersInAria.Remove(timeEvent.StringValus[0]);
		}

		/// <summary>
		/// When any effect of this skill finishes, every active pull is released, not only that
		/// effect's pull. Both keyed lists are then emptied.
		/// </summary>
		private void OnEffectFinishedAriaPull(BaseEffect effect)
		{
			for(int i = 0; i < this.lastCharactersInAria.List.Count; ++i)
			{
				BaseEffect.TimeEvent timeEvent = null;

				if (!this.eventAriaPullList.TryGetValue(lastCharactersInAria.List[i].key, out timeEvent))
				{
					continue;
				}

				if (timeEvent == null)
				{
					continue;
				}

				List<PullState> stateEffectList = this.lastCharactersInAria.List[i].value;

				if (stateEffectList == null)
				{
					continue;
				}

				for(int effectListIndex = 0; effectListIndex < stateEffectList.Count; ++effectListIndex)
				{
					var state = stateEffectList[effectListIndex];

					if (state == null || state.Owner == null)
					{
						continue;
					}

					state.Remove(timeEvent);
				}
				stateEffectList.Clear();
			}

			this.eventAriaPullList.Clear();
			this.lastCharactersInAria.Clear();
		}

		/// <summary>
		/// Release on death: each tracked PullState loses its pull and eventAriaPullList empties,
		/// so UpdateAriaPull stops re-adding them. lastCharactersInAria keeps its keys, each with
		/// an emptied list.
		/// </summary>
		private void ClearAriaPull()
		{
			for(int i = 0; i < this.lastCharactersInAria.List.Count; ++i)
			{
				BaseEffect.TimeEvent timeEvent = null;

				if (!this.eventAriaPullList.TryGetValue(lastCharactersInAria.List[i].key, out timeEvent))
				{
					continue;
				}

				if (timeEvent == null)
				{
					continue;
				}

				List<PullState> stateEffectList = this.lastCharactersInAria.List[i].value;

				if (stateEffectList == null)
				{
					continue;
				}

				for(int effectListIndex = 0; effectListIndex < stateEffectList.Count; ++effectListIndex)
				{
					var state = stateEffectList[effectListIndex];

					if (state == null || state.Owner == null)
					{
						continue;
					}

					state.Remove(timeEvent);
				}
				stateEffectList.Clear();
			}

			this.eventAriaPullList.Clear();
		}

		/// <summary>
		/// Pulls are rebuilt from scratch on every tick in two phases. The first loop takes each
		/// pull event off the PullState entries it was added to last tick and empties that list;
		/// the second finds who is in the area now and adds the event again. A character who left
		/// the area loses the pull within one tick.
		/// </summary>
		private void UpdateAriaPull()
		{
			// remove last coordinates
			for (int eventListIndex = 0; eventListIndex < this.lastCharactersInAria.List.Count; ++eventListIndex)
			{
				BaseEffect.TimeEvent timeEvent = null;

				if (!this.eventAriaPullList.TryGetValue(lastCharactersInAria.List[eventListIndex].key, out timeEvent))
				{
					continue;
				}

				if (timeEvent == null)
				{
					continue;
				}

				List<PullState> stateEffectList = this.lastCharactersInAria.List[eventListIndex].value;

				if (stateEffectList == null)
				{
					continue;
				}

				for(int effectListIndex = 0; effectListIndex < stateEffectList.Count; ++effectListIndex)
				{
					var state = stateEffectList[effectListIndex];

					if (state == null || state.Owner == null)
					{
						continue;
					}

					state.Remove(timeEvent);
				}

				stateEffectList.Clear();
			}

			// update current coordinates
			for (int eventListIndex = 0; eventListIndex < this.eventAriaPullList.List.Count; ++eventListIndex)
			{
				var timeEvent = this.eventAriaPullList.List[eventListIndex].value;

				if (timeEvent == null)
				{
					continue;
				}

				// Reads the area at object index 0 and the key at string index 0, both of which
				// StartAriaPull checked.
				var ariaValue = timeEvent.ObjectValus[0] as ObjectValueAria;

				string eventName = timeEvent.StringValus[0];

				List<PullState> stateEffectList = null;

				if (ariaValue == null)
				{
					continue;
				}

				if (!this.lastCharactersInAria.TryGetValue(eventName, out stateEffectList))
				{
					continue;
				}

				ariaValue.AriaCharactersProcess(CharacterManager.Instance.CharacterList, delegate(Character target)
				{
					if (IsTargetGroup(target, GroupCheckType.TargetCheck) == false)
					{
						return;
					}

                    if (target.EngageDisable > 0)
                    {
                        return;
                    }

					if (this.IsTargetTeam(target) == false)
					{
						return;
					}

					// The area test uses a point 0.8 above the character's position and passes 1f
					// as the second argument.
					if (ariaValue.IsTargetInArea(target.transform.position + new Vector3(0, 0.8f, 0), 1f) == false)
					{
						return;
					}

					// Characters already under DoMove or Graped status are not pulled.
					var dummy = target.GetStatusEffect(typeof(DoMove));

					if (dummy != null)
					{
						return;
					}

					dummy = target.GetStatusEffect(typeof(Graped));

					if (dummy != null)
					{
						return;
					}

					// An existing PullState is reused, otherwise one is added; if neither gives
					// one, the character is skipped.
					var pullState = target.GetStatusEffect(typeof(PullState)) as PullState;

					if (pullState == null)
					{
						pullState = target.AddStatusEffect(typeof(PullState)) as PullState;
					}

					if (pullState == null)
					{
						return;
					}

					// Recorded so that the next tick's first loop removes exactly this addition.
					stateEffectList.Add(pullState);
					pullState.Add(timeEvent);
				});
			}
		}

		/// <summary>
		/// Except lists are checked first, and any match rejects. If an inclusion list is active,
		/// at least one match is then required. A list is inactive when it is null, empty or starts
		/// with "0". Matching is by substring, so an except entry "Boss" also rejects a character
		/// whose group is "MiniBoss".
		/// </summary>
		protected bool IsTargetGroup(Character checkCharacter, GroupCheckType groupCheckType)
		{
			string[] InclusionGroups = null;
			string[] ExceptGroups = null;

			switch (groupCheckType)
			{
			case GroupCheckType.InvokeCheck:
				ExceptGroups = this.Metadata.InvokeExGroups;
				InclusionGroups = this.Metadata.InvokeInGroups;
				break;
			case GroupCheckType.TargetCheck:
				ExceptGroups = this.Metadata.ExceptGroups;
				InclusionGroups = this.Metadata.InclusionGroups;
				break;
			}

			if (ExceptGroups != null && ExceptGroups.Length > 0 && ExceptGroups[0] != "0")
			{
				for (int i = 0; i < ExceptGroups.Length; ++i)
				{
					for (int j = 0; j < checkCharacter.metadata.Groups.Length; ++j)
					{
						if (checkCharacter.metadata.Groups[j].Contains(ExceptGroups[i]))
						{
							return false;
						}
					}
				}
			}

			if (InclusionGroups != null && InclusionGroups.Length > 0 && InclusionGroups[0] != "0")
			{
				bool findInclusionGroup = false;

				for (int i = 0; i < InclusionGroups.Length; ++i)
				{
					for (int j = 0; j < checkCharacter.metadata.Groups.Length; ++j)
					{
						if (checkCharacter.metadata.Groups[j].Contains(InclusionGroups[i]))
						{
							findInclusionGroup = true;
							// break leaves only the inner loop; the outer loop goes on, but the
							// result is already settled.
							break;
						}
					}
				}

				if (!findInclusionGroup)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Maps Metadata.Target to a team test; unlisted target types return false, so no character
		/// passes this filter for them. The friendly variants differ only in FriendlyWithOutOwner
		/// rejecting the owner itself.
		/// </summary>
		protected bool IsTargetTeam(Character checkCharacter)
		{
			Enums.Pirate.Team myTeam = Owner.GetCurTeam();

			switch (this.Metadata.Target)
			{
			case TargetType.Everyone:
				return true;
			case TargetType.EnemyWithTarget:
                return Enums.Pirate.IsEnemy(myTeam, checkCharacter.GetCurTeam());
			case TargetType.Enemy:
                return Enums.Pirate.IsEnemy(myTeam, checkCharacter.GetCurTeam());
			case TargetType.FriendlyWithOutOwner:
				if (this.Owner == checkCharacter)
				{
					return false;
				}

                return !Enums.Pirate.IsEnemy(myTeam, checkCharacter.GetCurTeam());
			case TargetType.FriendlyWithOwner:
                return !Enums.Pirate.IsEnemy(myTeam, checkCharacter.GetCurTeam());
			case TargetType.Friendly:
                return !Enums.Pirate.IsEnemy(myTeam, checkCharacter.GetCurTeam());
			default:
				break;
			}
			return false;
		}

		/// <summary>
		/// Picks the character at the centre of targeting: the owner for owner ranges, the
		/// trigger's target for target ranges. Everyone returns true with a null character because
		/// no centre is needed. Unlisted range types return false, as does a target range with no
		/// trigger target.
		/// </summary>
		public bool GetTargetPosCharacter(out Character mainTargetPosCharacter)
		{
			mainTargetPosCharacter = null;

			switch (this.Metadata.TargetRange)
			{
			case RangeType.Everyone:
				return true;

			case RangeType.OwnerRandom:
				mainTargetPosCharacter = this.Owner;
				break;

			case RangeType.OwnerRange:
				mainTargetPosCharacter = this.Owner;
				break;

			case RangeType.OwnerRangeOnBattle:
				mainTargetPosCharacter = this.Owner;
				break;

			case RangeType.TargetRandom:
				mainTargetPosCharacter = this.ActiveInfoData.Target;
				break;

			case RangeType.TargetRange:
				mainTargetPosCharacter = this.ActiveInfoData.Target;
				break;
			}
			return mainTargetPosCharacter != null;
		}

		/// <summary>
		/// Team mask. Enemy targeting, or Target 0, gives the bitwise complement of the owner's
		/// team value; friendly targeting gives the team value itself; any other type gives 0. For
		/// team value 1 the enemy mask is -2, with every bit set except the lowest.
		/// </summary>
		public virtual int GetTargetTeam()
		{
			int result = 0;

			if (this.Metadata.Target == TargetType.Enemy || this.Metadata.Target == 0)
			{
				result = (int)this.Owner.GetCurTeam();

				// '~' (bitwise NOT) 수행
				result = ~result;
			}
			else if (this.Metadata.Target == TargetType.Friendly || this.Metadata.Target == TargetType.FriendlyWithOutOwner ||
				this.Metadata.Target == TargetType.FriendlyWithOwner)
			{
				result = (int)this.Owner.GetCurTeam();
			}

			return result;
		}

		/// <summary>
		/// Builds the target list in three stages: gather filtered candidates, trim them to
		/// Metadata.Targetea, then adjust for the owner or the trigger's target. Returns null,
		/// after logging, when the candidate source is missing.
		/// </summary>
		public virtual List<Character> GetTargerList(Vector3 mainTargetPos, int targetTeam)
		{
            List<Character> result = null;
			List<Character> target = null;
			List<Character> charactersInRange = null;

            // OwnerRangeOnBattle takes candidates from the enemy ship's navi stage; every other
            // range uses all characters.
            if (this.Metadata.TargetRange == RangeType.OwnerRangeOnBattle)
            {
				if(InGameScene.Instance == null)
				{
					Util.Debug.LogError("Could not found GetTargerList");
					return null;
				}

				if(InGameScene.Instance.enemyShip == null)
				{
					Util.Debug.LogError("Could not found GetTargerList");
					return null;
				}

				if(InGameScene.Instance.enemyShip.naviStage == null)
				{
					Util.Debug.LogError("Could not found GetTargerList");
					return null;
				}

				charactersInRange = InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
            }
            else
            {
				charactersInRange = CharacterManager.Instance.CharacterList; 
            }

			if(charactersInRange == null)
			{
				Util.Debug.LogError("GetTargerList is null");
				return null;
			}

			// 전체이면서 좌표가 정해지지 않았을 경우만 예외처리
			if (this.Metadata.TargetRange == RangeType.Everyone && mainTargetPos == -Vector3.one)
			{
				target = new List<Character>();

				for (int i = 0; i < charactersInRange.Count; ++i)
				{
					Character characterInRange = charactersInRange[i];

					if (characterInRange == null)
					{
						continue;
					}

                    if (characterInRange.EngageDisable > 0)
                    {
                        continue;
                    }

                    if (characterInRange.gameObject.activeSelf == false)
                    {
                        continue;
                    }

					if (IsTargetGroup(characterInRange, GroupCheckType.TargetCheck) == false)
					{
						continue;
					}

					if (!this.IsTargetTeam(characterInRange))
					{
						continue;
					}

					target.Add(characterInRange);
				}
			}
			else
			{
				target = new List<Character>();

				// The radius is squared to compare against sqrMagnitude, and 0 turns the distance
				// test off. Radius 3 gives 9, so a character 2.5 away (6.25) is kept and one 3.5
				// away (12.25) is dropped.
				float radius2 = Mathf.Pow(this.Metadata.Radius, 2);

				for (int i = 0; i < charactersInRange.Count; ++i)
				{
					Character characterInRange = charactersInRange[i];

					if (characterInRange == null)
					{
						continue;
					}

                    if (characterInRange.EngageDisable > 0)
                    {
                        continue;
                    }

                    if (characterInRange.gameObject.activeSelf == false)
                    {
                        continue;
                    }

					if (IsTargetGroup(characterInRange, GroupCheckType.TargetCheck) == false)
					{
						continue;
					}

					if (!this.IsTargetTeam(characterInRange))
					{
						continue;
					}

					if (radius2 != 0)
					{
						if ((mainTargetPos - (Vector3)characterInRange.GetWorldPos()).sqrMagnitude > radius2)
						{
							continue;
						}
					}

					target.Add(characterInRange);
				}
			}

			// Targetea 0, or more than the number of candidates, keeps them all. result is then
			// the same list object as target, which the final switch relies on.
			if (this.Metadata.Targetea == 0 || this.Metadata.Targetea > target.Count)
			{
                result = target;
			}
			else
			{
				int num = this.Metadata.Targetea;

				switch (this.Metadata.Target)
				{
				// The trigger's target leaves the pool and one slot is reserved for it; the final
				// switch adds it back.
				case TargetType.EnemyWithTarget:
					if (this.ActiveInfoData.Target != null)
					{
						target.Remove(this.ActiveInfoData.Target);
						--num;
					}
					break;
				case TargetType.FriendlyWithOutOwner:
					if (target.Contains(this.Owner))
					{
						target.Remove(this.Owner);
						// Without the owner fewer may be left than the number asked for.
						num = Mathf.Min(num, target.Count);
					}
					break;
				// The owner leaves the pool and one slot is reserved; the final switch adds the
				// owner back.
				case TargetType.FriendlyWithOwner:
					if (target.Contains(this.Owner))
					{
						target.Remove(this.Owner);
						--num;
					}
					break;
				}

                result = new List<Character>();
				// Random ranges draw num distinct characters, removing each pick from the pool.
				if (this.Metadata.TargetRange == RangeType.OwnerRandom || this.Metadata.TargetRange == RangeType.TargetRandom)
				{
					for (int i = 0; i < num; ++i)
					{
						int idx = Util.Random.IRange(0, target.Count);

						Character addChar = target[idx];
						result.Add(addChar);
						target.Remove(addChar);
					}
				}
				else if (this.Metadata.TargetRange == RangeType.OwnerRange || this.Metadata.TargetRange == 0 || this.Metadata.TargetRange == RangeType.OwnerRangeOnBattle)
				{
					// Owner ranges and TargetRange 0 sort the pool with a CharDistansComparer
					// built on mainTargetPos and take the first num. Any other TargetRange leaves
					// result empty at this point.
					CharDistansComparer distancComparer = new CharDistansComparer(mainTargetPos);
					target.Sort(distancComparer);

					for (int i = 0; i < num; ++i)
					{
						result.Add(target[i]);
					}
				}
			}

			// With EnemyWithTarget, Targetea 3 and five candidates including the trigger's target,
			// that target is removed, two others are drawn, and it is added back here, giving
			// three. When all candidates are kept, it is still in the shared list, so it is not
			// added twice.
			switch (this.Metadata.Target)
			{
			case TargetType.EnemyWithTarget:
				if (this.ActiveInfoData.Target != null && target.Contains(this.ActiveInfoData.Target) == false)
				{
					result.Add(this.ActiveInfoData.Target);
				}
				break;
			case TargetType.FriendlyWithOutOwner:
                if (target.Contains(this.Owner))
				{
                    // Removes the owner only while the pool still holds it, which in the keep-all
                    // case is the same list as result.
                    result.Remove(this.Owner);
				}
				break;
			// FriendlyWithOwner adds the owner whenever the pool lacks it, even when the owner was
			// outside the radius.
			case TargetType.FriendlyWithOwner:
				if (!target.Contains(this.Owner))
				{
                    result.Add(this.Owner);
				}
				break;
			}

			return result;
		}

		/// <summary>
		/// Factory that matches the exact type; any type not listed here returns null.
		/// </summary>
		public static BaseSkill NewSkill(System.Type type)
		{
			if (type == typeof(BaseSkill)) return new Skill.BaseSkill();
			if (type == typeof(AbsorbBullet)) return new Skill.AbsorbBullet();
			if (type == typeof(AddCharacter)) return new Skill.AddCharacter();
			if (type == typeof(AnybodyDead)) return new Skill.AnybodyDead();
			if (type == typeof(AutoShot)) return new Skill.AutoShot();
			if (type == typeof(AxeThrowing)) return new Skill.AxeThrowing();
			if (type == typeof(BaseMoveSkill)) return new Skill.BaseMoveSkill();
			if (type == typeof(BombThrowing)) return new Skill.BombThrowing();
			if (type == typeof(ChainLightning)) return new Skill.ChainLightning();
			if (type == typeof(DestroyYard)) return new Skill.DestroyYard();
			if (type == typeof(Hook)) return new Skill.Hook();
			if (type == typeof(Illusion)) return new Skill.Illusion();
			if (type == typeof(LineCheck)) return new Skill.LineCheck();
			if (type == typeof(Meteor)) return new Skill.Meteor();
			if (type == typeof(MovePierce)) return new Skill.MovePierce();
			if (type == typeof(MoveShove)) return new Skill.MoveShove();
			if (type == typeof(MoveStump)) return new Skill.MoveStump();
			if (type == typeof(Passive)) return new Skill.Passive();
			if (type == typeof(Resurrection)) return new Skill.Resurrection();
			if (type == typeof(SampleSkill)) return new Skill.SampleSkill();
			if (type == typeof(ShadowStep)) return new Skill.ShadowStep();
			if (type == typeof(ShotBullet)) return new Skill.ShotBullet();
			if (type == typeof(AxeThrowingBomb)) return new Skill.AxeThrowingBomb();
			return null;
		}

		/// <summary>
		/// Metadata.Damage acts as a multiplier for every type except FixedValue. The float is cast
		/// to int, dropping the fraction: Damage 1.5 with Attack 101 gives 151.5, returned as 151.
		/// Unlisted types return 0, and so do the target-based types when target is null.
		/// </summary>
		public virtual int GetDamageValue(Character target)
		{
			float damageValue = 0f;

			switch (this.Metadata.DamageType)
			{
			case DamageType.FixedValue:
				damageValue = this.Metadata.Damage;
				break;
			case DamageType.Attack:
				damageValue = this.Metadata.Damage * this.Owner.Attack;
				break;
			case DamageType.Shot:
				damageValue = this.Metadata.Damage * this.Owner.Attack * Config.RangeAttack.DefRange;

				// Shot damage uses AtkRange instead of DefRange when the owner's team value is 0
				// or the match is PVP.
				if (this.Owner.GetCurTeam() == 0 || InGameScene.Instance.IsPVPMode())
				{
					damageValue = this.Metadata.Damage * this.Owner.Attack * Config.RangeAttack.AtkRange;
				}

				break;
			case DamageType.Level:
				damageValue = this.Metadata.Damage * this.Owner.Level;
				break;
			case DamageType.TargetHP:
				if (target != null)
				{
					damageValue = this.Metadata.Damage * target.CurHp;
				}
				break;
			case DamageType.TargetLossHP:
				if (target != null)
				{
					damageValue = this.Metadata.Damage * (target.MaxHp - target.CurHp);
				}
				break;
			case DamageType.TargetHPRatio:
				if (target != null)
				{
					damageValue = this.Metadata.Damage * (target.CurHp / target.MaxHp);
				}
				break;
			case DamageType.TargetLossHPRatio:
				if (target != null)
				{
					damageValue = this.Metadata.Damage * ((target.MaxHp - target.CurHp) / target.MaxHp);
				}
				break;
			case DamageType.TargetMaxHP:
				if (target != null)
				{
					damageValue = this.Metadata.Damage * target.MaxHp;
				}
				break;
			case DamageType.OwnerHP:
				damageValue = this.Metadata.Damage * this.Owner.CurHp;
				break;
			case DamageType.OwnerLossHP:
				damageValue = this.Metadata.Damage * (this.Owner.MaxHp - this.Owner.CurHp);
				break;
			case DamageType.OwnerHPRatio:
				damageValue = this.Metadata.Damage * (this.Owner.CurHp / this.Owner.MaxHp);
				break;
			case DamageType.OwnerLossHPRatio:
				damageValue = this.Metadata.Damage * ((this.Owner.MaxHp - this.Owner.CurHp) / this.Owner.MaxHp);
				break;
			case DamageType.OwnerMaxHP:
				damageValue = this.Metadata.Damage * this.Owner.MaxHp;
				break;
			}

			return (int)damageValue;
		}

		public float GetPush()
		{
			return this.Owner.Push * this.Metadata.PushRate;
		}

		/// <summary>
		/// The buff and visual effect are applied before the damage branch, so they still happen
		/// when damage is cancelled or Metadata.Damage is 0.
		/// </summary>
		public virtual void ProcessDamage(
			Character target, 
			DamageCancelType DamageType = DamageCancelType.ApplyAllDamage, 
			ClassResistanceApplyType damageCompatibility = ClassResistanceApplyType.Mix)
		{
			if (this.Metadata.TargetBuff != null)
			{
				target.AddStatusEffect(this.Metadata.TargetBuff, this.Owner, this);
			}

			GameObject effectObj = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.TargetEffect);

			if (effectObj != null)
			{
				// The effect is instantiated at the prefab's own position and initialized with the
				// owner and target objects; a prefab without a BaseEffect is skipped.
				BaseEffect prefab = GameObject.Instantiate(effectObj).GetComponent<BaseEffect>();

				if (prefab != null)
				{
					prefab.Init(effectObj.transform.position, this.gameObject, target.gameObject, this);
					prefab.Flip(this.Owner.IsFlip);
				}
			}

			if (DamageType != DamageCancelType.CancelSkillDamage && DamageType != DamageCancelType.CancelAllDamage)
			{
				if (this.Metadata.Damage == 0)
				{
					return;
				}

				// Mix as the argument means the skill's own Compatibility is used.
				if (damageCompatibility == ClassResistanceApplyType.Mix)
				{
					damageCompatibility = this.Metadata.Compatibility;
				}

				int damage = this.GetDamageValue(target);

				bool IsIgnorSkillStatus = false;

				// Skills triggered by IncHP, DecTargetHP or DecOwnerHP mark their HP event with
				// IsIgnorSkillStatusEvent.
				if (this.Metadata.Active == ActiveType.IncHP || this.Metadata.Active == ActiveType.DecTargetHP ||
					this.Metadata.Active == ActiveType.DecOwnerHP)
				{
					IsIgnorSkillStatus = true;
				}

				Character.HPEvent hpDecEvent = null;

				// Negative damage goes to DecHP as a positive amount with false as the last
				// argument, so -40 becomes DecHP(owner, 40, this, false).
				if (damage < 0)
				{
					hpDecEvent = target.DecHP(this.Owner, (float)(-damage), this, false);
				}
				else if (damage >= 0)
				{
					hpDecEvent = target.DecHP(this.Owner, (float)damage, this, true);
				}

				hpDecEvent.IsIgnorSkillStatusEvent = IsIgnorSkillStatus;
				hpDecEvent.ClassResistanceApply = damageCompatibility;

				// PushRate 0 cancels the push. Otherwise the push power is Owner.Push times
				// PushRate, the value GetPush returns. Process runs only after every flag is set.
				if (this.Metadata.PushRate == 0f)
				{
					hpDecEvent.IsPushCanceld = true;
				}
				else
				{
					hpDecEvent.IsPushCanceld = false;
					hpDecEvent.IsPushCalcByCharacter = true;
					hpDecEvent.OriPushPower = this.Owner.Push * this.Metadata.PushRate;
				}
				hpDecEvent.Process();
			}
		}
	}
}

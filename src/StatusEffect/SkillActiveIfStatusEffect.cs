/*
 * Defines the base status effect a Character carries and several subclasses built on it. A status
 * is created by NewStatusEffect from its Type and set up through Init(metadata, ...). That method
 * runs the virtual Init that subclasses override, then attaches the metadata's visual effect to
 * the owner. Afterwards each UpdateStatusEffect call counts as 0.04 of time against the duration,
 * and the owner reaches the status through the event hooks, most of which are empty in the base
 * class. Every flag or stat property writes its field and marks the owner's RefreshState or
 * RefreshStatus so the owner recomputes, and Destroy raises the same marks before removing the
 * status from the owner. The static limit checks read the StatusEffectTypeLimit attribute and the
 * metadata's IdLimitCount.
 */
using System;
using System.Collections.Generic;
using Client;
using Enums;
using UnityEngine;
using Util;

namespace StatusEffect
{
    /// <summary>
    /// One-shot status that checks whether the owner already carries a status of the checked type.
    /// If it does, it may strip matching statuses and hits the owner with the cast skill's damage
    /// and added effects. In every branch it destroys itself inside Init.
    /// </summary>
    public class SkillActiveIfStatusEffect : StatusEffect
    {
        /// <summary>
        /// Cap on how many matching statuses RmoveStatusEffect destroys; 0 means every match is
        /// destroyed.
        /// </summary>
        private int removeCount;

        /// <summary>
        /// Set from values[2]: 0 strips matching statuses and 1 keeps them; any other value leaves
        /// the default false.
        /// </summary>
        private bool isRmoveStatusEffect;

        /// <summary>
        /// Metadata whose Type is the status type looked for on the owner and, when stripping,
        /// removed from it.
        /// </summary>
        private Metadata.StatusEffect checkTable;

        private Metadata.StatusEffect castTable;

        /// <summary>
        /// Damage computed once in Init from the cast skill against the owner, then applied by
        /// SkillActive.
        /// </summary>
        private int damage;

        private Skill.SkillProsseceDamage prosseceDamage;

        public SkillActiveIfStatusEffect()
        {
        }

        /// <summary>
        /// Reads at least four entries: values[0] is the id of the status to look for, values[1] is
        /// loaded into castTable, values[2] is the strip mode and values[3] the strip cap.
        /// </summary>
        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            this.checkTable = TableDataManager.GetMetadata<Metadata.StatusEffect>(values[0]);
            this.castTable = TableDataManager.GetMetadata<Metadata.StatusEffect>(values[1]);
            if (values[2] == 0)
            {
                this.isRmoveStatusEffect = true;
            }
            else if (values[2] == 1)
            {
                this.isRmoveStatusEffect = false;
            }
            this.removeCount = values[3];
            // An unknown check id ends the status at once, before castSkill is touched.
            if (this.checkTable == null)
            {
                this.Destroy();
            }
            else
            {
                // castSkill is dereferenced here, so this status needs a cast skill whenever the
                // check table exists.
                this.damage = castSkill.GetDamageValue(owner);
                this.prosseceDamage = new Skill.SkillProsseceDamage(castSkill);
                // Only the first match triggers; the break makes the damage land once even when
                // several statuses of the type are present.
                for (int i = 0; i < this.Owner.StatusEffectList.Count; i++)
                {
                    StatusEffect status = this.Owner.StatusEffectList[i];
                    if (status.GetType() == this.checkTable.Type)
                    {
                        // Stripping runs before SkillActive, and the break below stops this outer
                        // loop, whose indices the removals would otherwise have shifted.
                        this.RmoveStatusEffect();
                        this.SkillActive();
                        break;
                    }
                }
                // Reached whether or not a match was found, so the status never outlives Init.
                this.Destroy();
            }
        }

        /// <summary>
        /// Example: with removeCount 2 and three matching statuses, the first two are destroyed and
        /// the loop stops. With removeCount 0 the nonzero test never passes, so all three are
        /// destroyed.
        /// </summary>
        private void RmoveStatusEffect()
        {
            if (this.isRmoveStatusEffect)
            {
                // Destroy removes the status from Owner.StatusEffectList while this loop walks it
                // by index, so the index steps back over each removed one.
                for (int i = 0; i < this.Owner.StatusEffectList.Count; i++)
                {
                    StatusEffect status = this.Owner.StatusEffectList[i];
                    if (status.GetType() == this.checkTable.Type)
                    {
                        status.Destroy();
                        i--;
                        if (this.removeCount != 0)
                        {
                            this.removeCount--;
                            if (this.removeCount == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both steps target the owner, not the caster; the precomputed damage goes in first, then
        /// the skill's added effects.
        /// </summary>
        private void SkillActive()
        {
            this.prosseceDamage.ProcessDamageOnly(this.Owner, this.damage, Enums.Skill.DamageCancelType.ApplyAllDamage, Enums.Skill.ClassResistanceApplyType.Mix);
            this.prosseceDamage.AddEffectOnly(this.Owner);
        }
    }
	/// <summary>
	/// values[0] picks a mode. Mode 1 disables AI and fixes a random dance animation; mode 2
	/// disables AI and skills, fixes the Stay animation and cancels damage in OnHit. Mode 3
	/// disables team search and sets stats as percentages of the owner's base data. Any other mode
	/// changes nothing beyond the base Init.
	/// </summary>
	public class Slave : StatusEffect
	{
		public Slave()
		{
		}

		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
		{
			base.Init(owner, duration, values, caster, castSkill);

			if (values[0] == 1)
			{
				this.AIDisable = true;

				// Rolls under 50 pick the first dance and the rest pick the second.
				int rand = Util.Random.IRange(0, 100);
				if (rand < 50)
				{
				    this.FixSpineAnim = "StayAction_Dance1";
				}
				else
				{
				    this.FixSpineAnim = "StayAction_Dance2";
				}
			}
			else if(values[0] == 2)
			{
				this.AIDisable = true;
				this.SkillDisable = true;
				this.FixSpineAnim = "Stay";
			}
			else if (values[0] == 3)
			{
				this.TeamSearchDisable = true;
				// Each stat is a percentage of the owner's base data: values[1] = 150 with a base
				// Attack of 200 gives 200 * 150 * 0.01 = 300. Each setter also marks the owner's
				// RefreshStatus.
				this.Attack = this.Owner.Data.Attack * values[1] * 0.01f;
				this.MaxHp = this.Owner.Data.Hp * values[2] * 0.01f;
				this.Speed = this.Owner.Data.Speed * values[3] * 0.01f;
				this.Push = this.Owner.Data.Push * values[4] * 0.01f;
				this.Weight = this.Owner.Data.Weight * values[5] * 0.01f;
			}
		}

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // Only mode 2 cancels the damage carried by targetHPDecEvent; other modes let it
            // through.
            if (this.values[0] == 2)
            {
                targetHPDecEvent.CancleDamage();
            }
        }
	}

    /// <summary>
    /// Switches the owner between melee and ranged stance depending on how near its target is,
    /// waiting a cooldown after each switch before checking again.
    /// </summary>
    public class SmartChangeMeleeRange : StatusEffect
    {
        /// <summary>
        /// Time since the last stance switch, advanced 0.04 per update and reset only when the
        /// stance actually changes.
        /// </summary>
        private float curTime = 0;
        /// <summary>
        /// At 0.04 per update, 2 is about 50 updates before the first check and after each switch.
        /// </summary>
        private const float coolTime = 2;

        public SmartChangeMeleeRange()
        {
        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // Removes any RangeAttack status from the owner as this status starts.
            this.Owner.RemoveStatusEffectType(typeof(RangeAttack));
        }

        /// <summary>
        /// Once the cooldown has passed, it checks on every update until a switch happens. Melee is
        /// chosen only when the target stands in a sector around the owner's sector and is closer
        /// than 3 units. Anything else, including having no target, means ranged.
        /// </summary>
        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
            this.curTime += 0.04f;

            if (this.curTime < coolTime)
                return;

            bool isChangeMelle = false;

            if (this.Owner.Target != null)
            {
                bool myState = false;

                List<NaviSector> list = new List<NaviSector>();
                // The neighbor list is rebuilt on every check from the owner's current sector.
                NaviSector.GetNeighborSector(this.Owner.GetCurSector(), ref list);

                for (int i = 0; i < list.Count; i++)
                {
                    NaviSector sector = list[i];

                    if (this.Owner.Target.GetCurSector() == sector)
                    {
                        myState = true;
                    }
                }

                if (myState)
                {
                    // Example: a target 2.5 units away in a neighbor sector chooses melee; at 3.0
                    // or more the owner goes ranged.
                    if ((this.Owner.GetWorldPos() - this.Owner.Target.GetWorldPos()).magnitude < 3f)
                    {
                        isChangeMelle = true;
                    }
                }
            }

            if(isChangeMelle)
            {
                // When the owner is already melee nothing happens and curTime keeps running, so
                // the next update checks again.
                if (Owner.curStance != Enums.CardMeta.Stance.Melee)
                {
                    curTime = 0;
                    this.Owner.curStance = Enums.CardMeta.Stance.Melee;

                    // A tool is equipped only when the scene has options. A class other than
                    // HeavyGun, Pistol or Rifle changes stance without a tool.
                    if (Scene.InGameScene.SceneOption != null)
                    {
                        switch (this.Owner.metadata.Class)
                        {
                            case Enums.CardMeta.ClassType.HeavyGun:
                                this.Owner.EqipTool(Scene.InGameScene.EffectAssetBundles.HammerSkeletonData);
                                break;
                            case Enums.CardMeta.ClassType.Pistol:
                                this.Owner.EqipTool(Scene.InGameScene.EffectAssetBundles.SwordSkeletonData);
                                break;
                            case Enums.CardMeta.ClassType.Rifle:
                                this.Owner.EqipTool(Scene.InGameScene.EffectAssetBundles.LanceSkeletonData);
                                break;
                        }
                    }

                    // rangeAttacking is cleared only on the switch to melee.
                    this.Owner.rangeAttacking = false;
                    this.Owner.ForcedAnimation("StayAction_Horay", false, 1f);

                    // Effect2 plays from the caster to the owner on every switch, in either
                    // direction.
                    Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.Effect2,
                        this.Caster.gameObject, this.Owner.gameObject, this);
                }
            }
            else
            {
                if (Owner.curStance != Enums.CardMeta.Stance.Range)
                {
                    curTime = 0;
                    this.Owner.curStance = Enums.CardMeta.Stance.Range;

                    // Going back to ranged unequips whatever tool is held, regardless of class.
                    this.Owner.UnEqipTool();
                    this.Owner.ForcedAnimation("StayAction_Horay", false, 1f);

                    Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.Effect2,
                        this.Caster.gameObject, this.Owner.gameObject, this);
                }
            }

        }
    }

    /// <summary>
    /// Only raises the SmartRangeAI flag, whose setter marks the owner's RefreshState; Destroy
    /// marks it again on removal.
    /// </summary>
    public class SmartRangeAI : StatusEffect
    {
        public SmartRangeAI()
        {
        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            this.SmartRangeAI = true;
        }
    }

	/// <summary>
	/// Limit 0 means CheckTypeLimit never caps how many Sniper statuses a character holds. Sniper
	/// scales stats, keeps a marker effect on the current target and fires Effect2 on each shot.
	/// </summary>
	[StatusEffectTypeLimit(0)]
	public class Sniper : StatusEffect
	{
		/// <summary>
		/// Marker effect on the current target, rebuilt only when the target changes.
		/// </summary>
		public Effect.BaseEffect targetEffect;
		/// <summary>
		/// Distance under which the marker is removed; values[1] = 250 gives 2.5.
		/// </summary>
		private float MinRadius;
		/// <summary>
		/// Target seen at the last update that had one, used to detect a target change.
		/// </summary>
		private Character saveTarget;
		/// <summary>
		/// Status id added to each shot target; 0 means none.
		/// </summary>
		private int StatusID;

		public Sniper()
		{
		}

		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
		{
			base.Init(owner, duration, values, caster, castSkill);
			// An owner not in ranged stance loses the effect at its next update.
			if(owner.curStance != Enums.CardMeta.Stance.Range)
            {
                durationTimer = 0;
            }
			// Stats use the owner's base data times a percentage, e.g. values[0] = 120 with base
			// Attack 50 gives 60. values[6] and values[7] scale the ranged attack period and range
			// from the owner's metadata, and values[8] scales size.
			this.Attack = this.Owner.Data.Attack*values[0]*0.01f;
			this.MinRadius = values[1]*0.01f;
			this.MaxHp = this.Owner.Data.Hp*values[2]*0.01f;
			this.Speed = this.Owner.Data.Speed*values[3]*0.01f;
			this.Push = this.Owner.Data.Push*values[4]*0.01f;
			this.Weight = this.Owner.Data.Weight*values[5]*0.01f;
			this.RangeAttackPeriod = (float)this.Owner.metadata.RangeAttackPeriod*values[6]*0.01f;
			this.RangeAttackRadius = (float)(int)this.Owner.metadata.RangeAttackRange*values[7]*0.01f;
			this.Size = this.Owner.Data.Size*values[8]*0.01f;
			this.StatusID = values[9];
			// The on-shot status is looked up here only so ResourceManagerNew loads its resources
			// before the first shot.
			var table = TableDataManager.GetMetadata<Metadata.StatusEffect>(this.StatusID);
			if (table != null)
            {
                ResourceManagerNew.Instance.Load(table);
            }

        }

		public override void UpdateStatusEffect()
		{
			base.UpdateStatusEffect();
			// The owner-attached effect made by Init(metadata, ...) is finished at the first
			// update, leaving the target marker as this status's visible effect.
			if (this.BaseEffect != null && !this.BaseEffect.CheckEffectFinish())
			{
				this.BaseEffect.Finish();
				this.BaseEffect = null;
			}
			if (this.Owner.Target != null)
			{
				// A new marker is built only when the target differs from the last one, and the
				// old marker is destroyed first.
				if (this.saveTarget != this.Owner.Target)
				{
					GameObject effectObject = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.Effect);
					if (effectObject != null)
					{
						if (this.targetEffect != null)
						{
							UnityEngine.Object.Destroy(this.targetEffect.gameObject);
						}

						this.targetEffect = Effect.BaseEffect.CreateEffectFromPrefab(effectObject, this.Caster.gameObject, this.Owner.Target.gameObject, this);
					}
				}
				// Removing the marker for being too close leaves saveTarget unchanged, so the
				// marker stays gone until the owner picks a different target.
				if (((this.Owner.Target.GetWorldPos() - this.Owner.GetWorldPos()).magnitude < this.MinRadius) && this.targetEffect != null)
				{
					UnityEngine.Object.Destroy(this.targetEffect.gameObject);
				}
				this.saveTarget = this.Owner.Target;
				return;
			}
			// saveTarget is not updated while there is no target, so a marker is rebuilt only if
			// the next target differs from the last one.
			if (this.targetEffect != null)
			{
				UnityEngine.Object.Destroy(this.targetEffect.gameObject);
			}
		}

		/// <summary>
		/// Removes the marker before the base teardown detaches the status from the owner.
		/// </summary>
		public override void Destroy()
		{
			if (this.targetEffect != null)
			{
				UnityEngine.Object.Destroy(this.targetEffect.gameObject);
			}
			base.Destroy();
		}

		/// <summary>
		/// Applies the on-shot status to the hit target with the owner as caster, then spawns
		/// Effect2 aimed at Owner.Target. Owner.Target is read here, so it must be set. Nothing
		/// spawns if Effect2 fails to load or the tool has no Effect_B point.
		/// </summary>
		public override void DoShot(Character.HPEvent targetHPDecEvent)
		{
			base.DoShot(targetHPDecEvent);
            if (this.StatusID != 0)
            {
				targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(this.StatusID), this.Owner, this.castSkill);
			}
			GameObject effectObject = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.Effect2);
			if (effectObject == null)
			{
				return;
			}
			Vector3 vec = new Vector3();
			float z = 0f;
			if (this.Owner.GetToolSkeletonPos("Effect_B", ref vec, ref z))
			{
				Effect.BaseEffect baseEffect = Effect.BaseEffect.CreateEffectFromPrefab(effectObject, this.Caster.gameObject, this.Owner.Target.gameObject, null);
				if (baseEffect != null)
				{
					// vec from GetToolSkeletonPos shifts the spawned effect to the tool's Effect_B
					// point.
					baseEffect.transform.localPosition += vec;
					Bullet component = baseEffect.GetComponent<Bullet>();
					if (component != null)
					{
						component.Init();
						Vector3 vector = this.Owner.Target.GetWorldPos();
						// The aim point is 0.5 above the target's position, and the direction is
						// taken from the effect's shifted world position.
						vector.y += 0.5f;
						Vector3 normalized = (vector - baseEffect.transform.position).normalized;
						component.Direction = normalized;
					}
				}
			}
		}
	}

	public class StatusEffect : Effect.EffectEventReceiver
	{
		public GameObject gameObject;
		public int id;
		public Metadata.StatusEffect Metadata;
		/// <summary>
		/// Set last in Destroy, after the owner has removed this status.
		/// </summary>
		public bool Destroyed;
		public Effect.BaseEffect BaseEffect;
		protected Enums.Skill.ClassResistanceApplyType classResistanceApplyType;
		public bool enabled = true;
		/// <summary>
		/// Types added through AddReflections; every change to the list marks the owner's
		/// RefreshState.
		/// </summary>
		public List<Type> StatusReflections = new List<Type>();

        public StatusEffect()
		{
		}

        /// <summary>
        /// Each flag setter below marks the owner's RefreshState and each stat setter marks
        /// RefreshStatus. Both read Owner, so they must not run before Init assigns it.
        /// </summary>
        public bool SmartRangeAIEnableField;
        public bool SmartRangeAI
        {
            get { return this.SmartRangeAIEnableField; }
            set { this.SmartRangeAIEnableField = value; this.Owner.RefreshState = true; }
        }

        public bool AIDisableField;
        public bool AIDisable
        {
            get { return this.AIDisableField; }
            set { this.AIDisableField = value; this.Owner.RefreshState = true; }
        }

        public bool SkillDisableField;
        public bool SkillDisable
        {
            get { return this.SkillDisableField; }
            set { this.SkillDisableField = value; this.Owner.RefreshState = true; }
        }

        public bool MoveDisableField;
        public bool MoveDisable
        {
            get { return this.MoveDisableField; }
            set { this.MoveDisableField = value; this.Owner.RefreshState = true; }
        }

        public bool SpineAnimDisableField;
        public bool SpineAnimDisable
        {
            get { return this.SpineAnimDisableField; }
            set { this.SpineAnimDisableField = value; this.Owner.RefreshState = true; }
        }

        public string FixSpineAnimField;
        public string FixSpineAnim
        {
            get { return this.FixSpineAnimField; }
            set { this.FixSpineAnimField = value; this.Owner.RefreshState = true; }
        }

        public bool DiableUpdateFaceField;
        public bool DiableUpdateFace
        {
            get { return this.DiableUpdateFaceField; }
            set { this.DiableUpdateFaceField = value; this.Owner.RefreshState = true; }
        }
        public bool DiableBeHitField;
        public bool DiableBeHit
        {
            get { return this.DiableBeHitField; }
            set { this.DiableBeHitField = value; this.Owner.RefreshState = true; }
        }
        public bool DiableDoHitField;
        public bool DiableDoHit
        {
            get { return this.DiableDoHitField; }
            set { this.DiableDoHitField = value; this.Owner.RefreshState = true; }
        }
        public bool EngageDisableField;
        public bool EngageDisable
        {
            get { return this.EngageDisableField; }
            set { this.EngageDisableField = value; this.Owner.RefreshState = true; }
        }
        public bool TeamSearchDisableField;
        public bool TeamSearchDisable
        {
            get { return this.TeamSearchDisableField; }
            set { this.TeamSearchDisableField = value; this.Owner.RefreshState = true; }
        }
        public bool DisplayDisableField;
        public bool DisplayDisable
        {
            get { return this.DisplayDisableField; }
            set { this.DisplayDisableField = value; this.Owner.RefreshState = true; }
        }
        public void AddReflections(Type type)
        {
            this.Owner.RefreshState = true;
            this.StatusReflections.Add(type);
        }
        public void RemoveReflection(Type type)
        {
            this.Owner.RefreshState = true;
            this.StatusReflections.Remove(type);
        }
        public void ClearReflection()
        {
            this.Owner.RefreshState = true;
            this.StatusReflections.Clear();
        }
        public bool JumpDisableField;
        public bool JumpDisable
        {
            get { return this.JumpDisableField; }
            set { this.JumpDisableField = value; this.Owner.RefreshState = true; }
        }

        /// <summary>
        /// Stat values that subclasses fill in Init; Destroy tests most of them to decide whether
        /// the owner's stats need recomputing.
        /// </summary>
        private float MaxHpField;
        public float MaxHp
        {
            get { return this.MaxHpField; }
            set { this.MaxHpField = value; this.Owner.RefreshStatus = true; }
        }
        private float AttackField;
        public float Attack
        {
            get { return this.AttackField; }
            set { this.AttackField = value; this.Owner.RefreshStatus = true; }
        }
        private float DefenceField;
        public float Defence
        {
            get { return this.DefenceField; }
            set { this.DefenceField = value; this.Owner.RefreshStatus = true; }
        }
        private float SizeField;
        public float Size
        {
            get { return this.SizeField; }
            set { this.SizeField = value; this.Owner.RefreshStatus = true; }
        }
        private float SpeedField;
        public float Speed
        {
            get { return this.SpeedField; }
            set { this.SpeedField = value; this.Owner.RefreshStatus = true; }
        }
        private float PushField;
        public float Push
        {
            get { return this.PushField; }
            set { this.PushField = value; this.Owner.RefreshStatus = true; }
        }
        private float WeightField;
        public float Weight
        {
            get { return this.WeightField; }
            set { this.WeightField = value; this.Owner.RefreshStatus = true; }
        }

        private float LandingImpactRangeField;
        public float LandingImpactRange
        {
            get { return this.LandingImpactRangeField; }
            set { this.LandingImpactRangeField = value; this.Owner.RefreshStatus = true; }
        }

        private float LandingImpactToHightField;
        public float LandingImpactToHight
        {
            get { return this.LandingImpactToHightField; }
            set { this.LandingImpactToHightField = value; this.Owner.RefreshStatus = true; }
        }

        private float LandingImpactToSameField;
        public float LandingImpactToSame
        {
            get { return this.LandingImpactToSameField; }
            set { this.LandingImpactToSameField = value; this.Owner.RefreshStatus = true; }
        }

        private float LandingImpactToLowField;
        public float LandingImpactToLow
        {
            get { return this.LandingImpactToLowField; }
            set { this.LandingImpactToLowField = value; this.Owner.RefreshStatus = true; }
        }
        private float RangeAttackPeriodField;
        public float RangeAttackPeriod
        {
            get { return this.RangeAttackPeriodField; }
            set { this.RangeAttackPeriodField = value; this.Owner.RefreshStatus = true; }
        }
        private float RangeAttackRadiusField;
        public float RangeAttackRadius
        {
            get { return this.RangeAttackRadiusField; }
            set { this.RangeAttackRadiusField = value; this.Owner.RefreshStatus = true; }
        }

        private float DecHpRateField;
        public float DecHpRate
        {
            get { return this.DecHpRateField; }
            set { this.DecHpRateField = value; this.Owner.RefreshStatus = true; }
        }

        private float InHpRateField;
        public float InHpRate
        {
            get { return this.InHpRateField; }
            set { this.InHpRateField = value; this.Owner.RefreshStatus = true; }
        }

		public Character Owner;
		public Character Caster;
		protected Skill.BaseSkill castSkill;
		protected int[] values;
		/// <summary>
		/// Remaining time after the owner's duration reduction, lowered by 0.04 on each update.
		/// </summary>
		protected float durationTimer;
        /// <summary>
        /// Unreduced duration; 0 marks a status that never expires by time.
        /// </summary>
        private float orignDurationTimer;

		/// <summary>
		/// Overwrites only the remaining time, so setting 0 on a timed status ends it at the next
		/// update.
		/// </summary>
		public void SetDurationTimer(float t)
		{
			this.durationTimer = t;
		}

		public float GetDurationTimer()
		{
			return this.durationTimer;
		}

		/// <summary>
		/// Refresh marks are set while the status still sits on the owner; only then is it removed
		/// and flagged Destroyed.
		/// </summary>
		public virtual void Destroy()
		{
			if (this.BaseEffect != null && !this.BaseEffect.CheckEffectFinish())
			{
				this.BaseEffect.Finish();
				this.BaseEffect = null;
			}
			// A nonzero value among these stats means the owner must recompute its stats without
			// this status.
			if (this.MaxHp != 0 || this.Attack != 0 ||
				this.Defence != 0 || this.Speed != 0 || this.Push != 0 ||
				this.Weight != 0 || this.LandingImpactRange != 0 ||
				this.LandingImpactToHight != 0 || this.LandingImpactToSame != 0 ||
				this.LandingImpactToLow != 0 || this.Size != 0)
			{
				this.Owner.RefreshStatus = true;
			}
			// Likewise, a raised behavior flag or a fixed animation means the owner must refresh
			// its state.
			if (this.AIDisable || this.SkillDisable || this.MoveDisable || !string.IsNullOrEmpty(this.FixSpineAnim)
			    || this.SpineAnimDisable || this.EngageDisable || this.DiableUpdateFace || this.TeamSearchDisable 
                || this.DisplayDisable || this.SmartRangeAI || this.JumpDisable || this.DiableBeHit || this.DiableDoHit)
			{
				this.Owner.RefreshState = true;
			}
			this.Owner.RemoveStatusEffectByStatusEffect(this);
			this.Destroyed = true;
		}

		/// <summary>
		/// Owner is assigned first, so property setters in a subclass Init are valid after
		/// base.Init. A null castSkill keeps the default classResistanceApplyType.
		/// </summary>
		public virtual void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
		{
			this.Owner = owner;
			this.gameObject = this.Owner.gameObject;
			this.Caster = caster;
			this.castSkill = castSkill;
			this.values = values;
            this.orignDurationTimer = duration;
			// The reduction is looked up by the runtime type, so each subclass gets its own
			// reduction.
			this.durationTimer = owner.GetDurationReduce(this.GetType(), duration);
			if (castSkill != null)
			{
				this.classResistanceApplyType = castSkill.Metadata.Compatibility;
			}
		}

		/// <summary>
		/// Entry point from table data: copies id and duration from metadata, then runs the virtual
		/// Init with the metadata's Values. Afterwards it attaches Metadata.Effect to the owner as
		/// BaseEffect if the prefab loads.
		/// </summary>
		public void Init(Metadata.StatusEffect metadata, Character owner, Character caster, Skill.BaseSkill castSkill)
		{
			this.Metadata = metadata;
			this.id = this.Metadata.Id;
            this.orignDurationTimer = Metadata.Duration;
			// The virtual Init applies the owner's duration reduction.
			float duration = this.Metadata.Duration;
			this.Init(owner, duration, this.Metadata.Values, caster, castSkill);
			// The effect is created after the subclass Init has already run.
			GameObject effectObject = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.Effect);
			if (effectObject != null)
			{
				this.BaseEffect = Effect.BaseEffect.CreateEffectFromPrefab(effectObject, owner.gameObject, owner.gameObject, this);
			}
		}

		/// <summary>
		/// Example: a duration of 1 needs about 25 updates (1 / 0.04) before Destroy runs. The test
		/// uses the unreduced duration, so an orignDurationTimer of 0 skips the countdown and the
		/// status lasts until something else destroys it.
		/// </summary>
		public virtual void UpdateStatusEffect()
		{
            if(orignDurationTimer == 0)
            {
                return;
            }

			this.durationTimer -= 0.04f;
			if (this.durationTimer <= 0f)
			{
				this.Destroy();
			}
		}

		public virtual void OnOrtherSkillActived(Skill.BaseSkill skill)
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnFired()
		{
		}

		public virtual void OnLanding()
		{
		}

		public virtual void OnDecHp(float dmg)
		{
		}

		public virtual void OnEngaged(Character target)
		{
		}

		public virtual void OnAnybodyLanding(Character target)
		{
		}

		public virtual void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
		{
		}

		public virtual void DoShot(Character.HPEvent targetHPDecEvent)
		{
		}

		public virtual void BeShot(Character.HPEvent ownerHPDecEvent)
		{
		}

		/// <summary>
		/// Stops the owner-attached effect when the owner dies; the status itself is not destroyed
		/// here.
		/// </summary>
		public virtual void DoDie(Character.HPEvent hpEvent)
		{
			if (this.BaseEffect != null && !this.BaseEffect.CheckEffectFinish())
			{
				this.BaseEffect.Finish();
				this.BaseEffect = null;
			}
		}

		public virtual void OnKill(Character.HPEvent hpEvent)
		{
		}

		public virtual void OnDecTargetHP(Character.HPEvent hpEvent)
		{
		}

		public virtual void OnDecOwnerHP(Character.HPEvent hpEvent)
		{
		}

		public virtual void OnIncHP(Character.HPEvent hpEvent)
		{
		}

		public virtual void OnEffectReachedTargetObject(Effect.BaseEffect effect, UnityEngine.GameObject targer)
		{
		}

		/// <summary>
		/// Forwards effect timing events to the cast skill; statuses without a skill ignore them.
		/// </summary>
		public virtual void OnEffectReachedEventTime(Effect.BaseEffect effect, int eventIndex, Effect.BaseEffect.TimeEvent timeEvent = null)
		{
			if (this.castSkill == null)
			{
				return;
			}
			this.castSkill.OnEffectReachedEventTime(effect, eventIndex, timeEvent);
		}

		public virtual void OnEffectStarted(Effect.BaseEffect effect)
		{
		}

		public virtual void OnEffectFinished(Effect.BaseEffect effect)
		{
		}

		public virtual void StartFeverInEnemyShip()
		{
		}

		public virtual void FinishFeverInEnemyShip()
		{
		}

		public bool IsNull()
		{
			return this == null;
		}

		/// <summary>
		/// Reads the attribute declared directly on the type; inherit is false, so a subclass does
		/// not pick up its parent's limit. Returns null when there is none.
		/// </summary>
		public static StatusEffectTypeLimit GetTypeLimit(Type type)
		{
			object[] attrbutes = type.GetCustomAttributes(typeof(StatusEffectTypeLimit), false);
			if (attrbutes == null)
			{
				return null;
			}
			if (attrbutes.Length == 0)
			{
				return null;
			}
			return attrbutes[0]as StatusEffectTypeLimit;
		}

		/// <summary>
		/// True when another status of the type may be added. No attribute or Limit 0 means
		/// unlimited; otherwise typeCount must be below Limit, e.g. Limit 3 allows counts 0 to 2
		/// and refuses 3.
		/// </summary>
		public static bool CheckTypeLimit(Int32 typeCount, StatusEffectTypeLimit att)
		{
			if (att == null)
			{
				return true;
			}
			if (att.Limit == 0)
			{
				return true;
			}
			if (att.Limit > typeCount)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rule keyed on the metadata's IdLimitCount: 0 means unlimited, otherwise metaCount
		/// must be below it. metadata must not be null.
		/// </summary>
		public static bool CheckMetaLimit(Metadata.StatusEffect metadata, Int32 metaCount)
		{
			if (metadata.IdLimitCount == 0)
			{
				return true;
			}
			if (metadata.IdLimitCount > metaCount)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps a type to a new instance. Types not listed here return null, so a new subclass must
		/// be added to this list.
		/// </summary>
		public static StatusEffect NewStatusEffect(Type type)
		{
			// Types are compared exactly, so a subclass matches only its own entry, never its
			// parent's.
			if (type == typeof(StatusEffect))
			{
				return new StatusEffect();
			}
			if (type == typeof(AddedStatusBuff))
			{
				return new AddedStatusBuff();
			}
			if (type == typeof(AddMapObject))
			{
				return new AddMapObject();
			}
			if (type == typeof(AddSkill))
			{
				return new AddSkill();
			}
			if (type == typeof(AddStatusEffect))
			{
				return new AddStatusEffect();
			}
			if (type == typeof(Avoid))
			{
				return new Avoid();
			}
			if (type == typeof(BackJump))
			{
				return new BackJump();
			}
			if (type == typeof(BladeDance))
			{
				return new BladeDance();
			}
			if (type == typeof(Burn))
			{
				return new Burn();
			}
			if (type == typeof(ChangeDisplaySkellton))
			{
				return new ChangeDisplaySkellton();
			}
			if (type == typeof(ChangeSpine))
			{
				return new ChangeSpine();
			}
			if (type == typeof(Charge))
			{
				return new Charge();
			}
			if (type == typeof(ChargeBullet))
			{
				return new ChargeBullet();
			}
			if (type == typeof(ChargeShot))
			{
				return new ChargeShot();
			}
			if (type == typeof(Charmed))
			{
				return new Charmed();
			}
			if (type == typeof(ColosseumReady))
			{
				return new ColosseumReady();
			}
			if (type == typeof(Confusion))
			{
				return new Confusion();
			}
			if (type == typeof(Cursed))
			{
				return new Cursed();
			}
			if (type == typeof(Dance))
			{
				return new Dance();
			}
			if (type == typeof(DoMove))
			{
				return new DoMove();
			}
			if (type == typeof(DurationReduce))
			{
				return new DurationReduce();
			}
			if (type == typeof(Electric))
			{
				return new Electric();
			}
			if (type == typeof(FirstHit))
			{
				return new FirstHit();
			}
			if (type == typeof(GoblinBuff))
			{
				return new GoblinBuff();
			}
			if (type == typeof(Graped))
			{
				return new Graped();
			}
			if (type == typeof(Gunpowder))
			{
				return new Gunpowder();
			}
			if (type == typeof(HookMove))
			{
				return new HookMove();
			}
			if (type == typeof(Horror))
			{
				return new Horror();
			}
			if (type == typeof(Ice))
			{
				return new Ice();
			}
			if (type == typeof(Mamama))
			{
				return new Mamama();
			}
			if (type == typeof(Mermaid))
			{
				return new Mermaid();
			}
			if (type == typeof(MoveToBullet))
			{
				return new MoveToBullet();
			}
			if (type == typeof(MultiHited))
			{
				return new MultiHited();
			}
			if (type == typeof(MultiplyedStatusBuff))
			{
				return new MultiplyedStatusBuff();
			}
			if (type == typeof(Poison))
			{
				return new Poison();
			}
			if (type == typeof(PrisionState))
			{
				return new PrisionState();
			}
			if (type == typeof(Push))
			{
				return new Push();
			}
			if (type == typeof(RangeAttack))
			{
				return new RangeAttack();
			}
			if (type == typeof(RangeBuff))
			{
				return new RangeBuff();
			}
			if (type == typeof(RegisterPoision))
			{
				return new RegisterPoision();
			}
			if (type == typeof(Silent))
			{
				return new Silent();
			}
			if (type == typeof(SkillActiveIfStatusEffect))
			{
				return new SkillActiveIfStatusEffect();
			}
			if (type == typeof(Slave))
			{
				return new Slave();
			}
            if (type == typeof(SmartChangeMeleeRange))
            {
                return new SmartChangeMeleeRange();
            }
            if (type == typeof(SmartRangeAI))
            {
                return new SmartRangeAI();
            }
			if (type == typeof(Sniper))
			{
				return new Sniper();
			}
			if (type == typeof(Stay))
			{
				return new Stay();
			}
			if (type == typeof(Stealth))
			{
				return new Stealth();
			}
			if (type == typeof(StickyBoomb))
			{
				return new StickyBoomb();
			}
			if (type == typeof(Stun))
			{
				return new Stun();
			}
			if (type == typeof(Tornado))
			{
				return new Tornado();
			}
			if (type == typeof(Healing))
			{
				return new Healing();
			}
			if (type == typeof(Fever))
			{
				return new Fever();
			}
			if (type == typeof(DestroyMapObjectWithOwner))
			{
				return new DestroyMapObjectWithOwner();
			}
			if (type == typeof(Polymorph))
			{
				return new Polymorph();
			}
			if (type == typeof(PoisonExplosion))
			{
				return new PoisonExplosion();
			}
			if (type == typeof(PullState))
			{
				return new PullState();
			}
			if (type == typeof(IceExplosion))
			{
				return new IceExplosion();
			}
			if (type == typeof(StatusExplosion))
			{
				return new StatusExplosion();
			}
			if (type == typeof(CmdShadowStep))
			{
				return new CmdShadowStep();
			}
			if (type == typeof(CmdShotBullet))
			{
				return new CmdShotBullet();
			}
			if (type == typeof(Bubble))
			{
				return new Bubble();
            }
            if (type == typeof(StatusReflection))
            {
                return new StatusReflection();
            }
            if (type == typeof(ArenaScore))
            {
                return new ArenaScore();
            }
            if (type == typeof(StatusEffectSet))
            {
                return new StatusEffectSet();
            }

			return null;
		}
	}

	/// <summary>
	/// Placed on a status type to cap how many instances CheckTypeLimit allows; 0 means no cap.
	/// IsOverride is stored alongside the limit.
	/// </summary>
	public class StatusEffectTypeLimit : System.Attribute
	{
		public int Limit;
        public bool IsOverride;

		public StatusEffectTypeLimit(int limit, bool isOverride = false)
		{
			this.Limit = limit;
            IsOverride = isOverride;
		}
	}

	/// <summary>
	/// Container status: each nonzero id in values adds that table status to the owner with this
	/// status's caster and skill. It then destroys itself, so only the added statuses remain.
	/// </summary>
	public class StatusEffectSet : StatusEffect
	{
		public StatusEffectSet()
		{
		}

		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
		{
			base.Init(owner, duration, values, caster, castSkill);
			foreach (int id in values)
			{
				// Zero ids are skipped, and a repeated id is passed to AddStatusEffect once per
				// occurrence.
				if (id != 0)
				{
					Metadata.StatusEffect metadata = TableDataManager.GetMetadata<Metadata.StatusEffect>(id);
					this.Owner.AddStatusEffect(metadata, this.Caster, castSkill, false);
				}
			}
			this.Destroy();
		}
	}
}

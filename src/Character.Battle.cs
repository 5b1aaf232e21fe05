using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damage and the fight: HP changes go through an HPEvent that the caller fills and then
/// processes, so status effects and skills can change or cancel it on the way. Melee hits are
/// exchanged both ways, shots go one way.
/// </summary>
public partial class Character
{
	/// <summary>
	/// One change of the target's HP. OriValue is the asked amount and FinValue the amount applied;
	/// IsDecrease false makes it a heal. A push is either worked out from OriPushVector and
	/// OriPushPower against the target's weight, or given whole in FinPushVector.
	/// </summary>
	public class HPEvent
	{
		public Character Target;
		public ObjInterface Caster;
		public Enums.Pirate.DamageType DamageType;
		public Enums.CardMeta.ClassType CasterClassType = Enums.CardMeta.ClassType.None;
		public Enums.CardMeta.ClassType TargetClassType;
		public Enums.Skill.ClassResistanceApplyType ClassResistanceApply = Enums.Skill.ClassResistanceApplyType.Ignore;
		public float FinValue;
		public bool IsDecrease = true;
		public bool IsIgnorSkillStatusEvent = false;
		public bool CrateDefaultEffect = true;
		public GameObject Effect;
		public bool IsPushCanceld = false;
		public bool IsPushCalcByCharacter = false;
		public Vector2 OriPushVector;
		public float OriPushPower;
		public Vector2 FinPushVector;
		bool isCancled;
		bool isDamageCancled;
		bool isProcessed;
		float oriValue;

		public float OriValue
		{
			get { return oriValue; }
			set { oriValue = value; FinValue = value; }
		}

		public HPEvent(Character target, ObjInterface caster, float value, Enums.Pirate.DamageType damageType)
		{
			Target = target;
			Caster = caster;
			OriValue = value;
			DamageType = damageType;
			TargetClassType = target.metadata.Class;
			Character c = caster as Character;
			if (c != null && c.metadata != null)
			{
				CasterClassType = c.metadata.Class;
			}
		}

		/// <summary>
		/// Nothing of the event happens: no HP change and no push.
		/// </summary>
		public void Cancle()
		{
			isCancled = true;
		}

		/// <summary>
		/// The HP is kept but the push still happens.
		/// </summary>
		public void CancleDamage()
		{
			isDamageCancled = true;
			FinValue = 0;
		}

		public void CanclePush()
		{
			IsPushCanceld = true;
		}

		public void Process()
		{
			if (isProcessed)
				return;
			isProcessed = true;
			Target.ProcessHPEvent(this);
		}

		internal bool Cancled
		{
			get { return isCancled; }
		}

		internal bool DamageCancled
		{
			get { return isDamageCancled; }
		}
	}

	public HPEvent DecHP(ObjInterface caster, float value)
	{
		Enums.Pirate.DamageType type = caster is MapObject ? Enums.Pirate.DamageType.MapObject : Enums.Pirate.DamageType.Hit;
		return new HPEvent(this, caster, value, type);
	}

	public HPEvent DecHP(ObjInterface caster, float value, StatusEffect.StatusEffect status)
	{
		return new HPEvent(this, caster, value, Enums.Pirate.DamageType.StatusEffect);
	}

	public HPEvent DecHP(Character caster, float value, Skill.BaseSkill skill, bool isDecrease = true)
	{
		HPEvent hpEvent = new HPEvent(this, caster, value, Enums.Pirate.DamageType.Skill);
		hpEvent.IsDecrease = isDecrease;
		return hpEvent;
	}

	/// <summary>
	/// The steps run in order: class resistance and the target's rates, the HP events of the
	/// status effects and skills (which may still cancel), the HP change, the effects, the push,
	/// then death.
	/// </summary>
	void ProcessHPEvent(HPEvent hpEvent)
	{
		if (hpEvent.Cancled || !IsLive)
			return;

		Character caster = hpEvent.Caster as Character;
		if (hpEvent.ClassResistanceApply == Enums.Skill.ClassResistanceApplyType.Compatible && caster != null)
		{
			hpEvent.FinValue *= Util.Math.CalcAttacRate(hpEvent.CasterClassType, hpEvent.TargetClassType);
		}
		if (hpEvent.IsDecrease)
		{
			hpEvent.FinValue = Mathf.Max(0, hpEvent.FinValue - Defence) * (1 + DecHpRate);
		}
		else
		{
			hpEvent.FinValue *= 1 + InHpRate;
		}

		if (!hpEvent.IsIgnorSkillStatusEvent)
		{
			if (hpEvent.IsDecrease)
			{
				foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
				{
					if (!status.Destroyed)
						status.OnDecOwnerHP(hpEvent);
				}
				foreach (Skill.BaseSkill skill in skillList.ToArray())
				{
					skill.OnDecOwnerHP(hpEvent);
				}
				if (caster != null && caster != this)
				{
					caster.OnDecTargetHP(hpEvent);
				}
			}
			else
			{
				foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
				{
					if (!status.Destroyed)
						status.OnIncHP(hpEvent);
				}
				foreach (Skill.BaseSkill skill in skillList.ToArray())
				{
					skill.OnIncHP(hpEvent);
				}
			}
		}
		if (hpEvent.Cancled || !IsLive)
			return;

		float value = hpEvent.FinValue;
		if (hpEvent.IsDecrease)
		{
			if (value > 0)
			{
				CurHp = Mathf.Max(0, CurHp - value);
				foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
				{
					if (!status.Destroyed)
						status.OnDecHp(value);
				}
			}
		}
		else
		{
			CurHp = Mathf.Min(MaxHp, CurHp + value);
		}

		if (hpEvent.CrateDefaultEffect)
		{
			CreateHitEffect(hpEvent, hpEvent.DamageCancled);
		}

		if (!hpEvent.IsPushCanceld)
		{
			if (hpEvent.IsPushCalcByCharacter)
			{
				Vector2 dir = hpEvent.OriPushVector;
				if (dir == Vector2.zero && hpEvent.Caster != null)
				{
					dir = GetWorldPos() - hpEvent.Caster.GetWorldPos();
				}
				hpEvent.FinPushVector = CalcPushVector(dir, hpEvent.OriPushPower);
			}
			else if (hpEvent.FinPushVector == Vector2.zero)
			{
				hpEvent.FinPushVector = hpEvent.OriPushVector;
			}
			if (hpEvent.FinPushVector != Vector2.zero)
			{
				SetPushVector(hpEvent.FinPushVector);
			}
		}

		UpdateGuage();
		if (hpEvent.IsDecrease && CurHp <= 0)
		{
			Die(hpEvent);
		}
	}

	void OnDecTargetHP(HPEvent hpEvent)
	{
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnDecTargetHP(hpEvent);
		}
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnDecEnemyHP(hpEvent);
		}
	}

	/// <summary>
	/// The hit effect of the event, or the default one for hits; a guard for a cancelled hit; and
	/// the damage figure, critical when the caster's class has the advantage.
	/// </summary>
	void CreateHitEffect(HPEvent hpEvent, bool damageCancled)
	{
		if (Scene.InGameScene.Instance == null)
			return;
		Scene.InGameScene.AssetBundle bundles = Scene.InGameScene.EffectAssetBundles;
		GameObject prefab = hpEvent.Effect;
		if (damageCancled)
		{
			prefab = bundles.FX_Guard01;
		}
		else if (prefab == null && (hpEvent.DamageType == Enums.Pirate.DamageType.Hit || hpEvent.DamageType == Enums.Pirate.DamageType.RangeHit))
		{
			prefab = bundles.FX_Hit01;
		}
		Effect.BaseEffect.CreateEffectFromPrefab(prefab, gameObject, gameObject);

		if (damageCancled || hpEvent.FinValue < 1)
			return;
		bool critical = Util.Math.CalcAttacRate(hpEvent.CasterClassType, hpEvent.TargetClassType) > 1f;
		Effect.BaseEffect damage = Effect.BaseEffect.CreateEffectFromPrefab(critical ? bundles.FX_DamageCri : bundles.FX_Damage, gameObject, gameObject);
		if (damage == null)
			return;
		ObjSpriteText text = damage.GetComponentInChildren<ObjSpriteText>();
		if (text != null)
		{
			text.FontColor = hpEvent.IsDecrease ? Color.white : Color.green;
			text.SetNum((int)hpEvent.FinValue);
		}
	}

	/// <summary>
	/// A push always throws a little upward; heavier characters fly less. Example: power 0.07 at
	/// weight 1 along (1, 0) gives about (5.7, 4).
	/// </summary>
	Vector2 CalcPushVector(Vector2 dir, float power)
	{
		dir.Normalize();
		if (dir.y < 0.7f)
		{
			dir.y = 0.7f;
			dir.Normalize();
		}
		return dir * power * PushScale / Weight;
	}

	const float PushScale = 100f;

	/// <summary>
	/// Pushes by a direction and a power, as traps do, adding to the push already running.
	/// </summary>
	public void PushCalc(Vector2 dir, float power)
	{
		SetPushVector(pushVector + dir.normalized * power * PushScale / Weight);
	}

	#region Fight
	float hitCoolTime = 0;
	float rangeAttackTimer = 0;
	public bool rangeAttacking = false;
	const float HitCoolTime = 0.5f;
	const float EngageDistance = 0.8f;

	public void StopFiring()
	{
		rangeAttacking = false;
		rangeAttackTimer = 0;
	}

	/// <summary>
	/// A standing character fights: it exchanges hits with an enemy it touches, and a ranged one
	/// shoots its target every RangeAttackPeriod hundredths of a second while it is in range.
	/// </summary>
	void UpdateBattle()
	{
		if (hitCoolTime > 0)
			hitCoolTime -= 0.04f;
		if (isFiring || isJump || AIDisable > 0 || EngageDisable > 0 || curSector == null)
		{
			rangeAttacking = false;
			return;
		}

		if (hitCoolTime <= 0)
		{
			List<NaviSector> neighbors = new List<NaviSector>();
			NaviSector.GetNeighborSector(curSector, ref neighbors);
			for (int i = 0; i < neighbors.Count && hitCoolTime <= 0; i++)
			{
				for (int j = 0; j < neighbors[i].listCharcter.Count; j++)
				{
					Character c = neighbors[i].listCharcter[j] as Character;
					if (!CanEngage(c))
						continue;
					Vector2 dist = c.GetWorldPos() - GetWorldPos();
					if (Mathf.Abs(dist.x) < EngageDistance * (Size + c.Size) * 0.5f && Mathf.Abs(dist.y) < 1f)
					{
						Engage(c);
						break;
					}
				}
			}
		}

		if (curStance != Enums.CardMeta.Stance.Range || !CanEngage(Target)
			|| (Target.GetWorldPos() - GetWorldPos()).magnitude > RangeAttackRadius * 0.01f)
		{
			rangeAttacking = false;
			return;
		}
		if (!rangeAttacking)
		{
			rangeAttacking = true;
			rangeAttackTimer = 0;
		}
		rangeAttackTimer += 0.04f;
		if (rangeAttackTimer >= Mathf.Max(RangeAttackPeriod * 0.01f, 0.2f))
		{
			rangeAttackTimer = 0;
			Shot(Target);
		}
	}

	bool CanEngage(Character c)
	{
		return c != null && c.IsLive && c.gameObject.activeSelf && c.EngageDisable == 0 && !c.isFiring && IsHostile(c);
	}

	/// <summary>
	/// Both sides hit each other at once; each side's effects see its own event first.
	/// </summary>
	void Engage(Character target)
	{
		hitCoolTime = HitCoolTime;
		target.hitCoolTime = HitCoolTime;

		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnEngaged(target);
		}
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnEngageed(target);
		}
		foreach (StatusEffect.StatusEffect status in target.StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnEngaged(this);
		}
		foreach (Skill.BaseSkill skill in target.skillList.ToArray())
		{
			skill.OnEngageed(this);
		}

		HPEvent toTarget = HitEvent(this, target);
		HPEvent toMe = HitEvent(target, this);
		CallOnHit(this, toMe, toTarget);
		CallOnHit(target, toTarget, toMe);

		ForcedAnimation("Attack", false, 1f);
		target.ForcedAnimation("Attack", false, 1f);
		toTarget.Process();
		toMe.Process();
	}

	static HPEvent HitEvent(Character attacker, Character victim)
	{
		HPEvent hpEvent = victim.DecHP(attacker, attacker.Attack * Util.Math.CalcAttacRate(attacker.metadata.Class, victim.metadata.Class));
		hpEvent.DamageType = Enums.Pirate.DamageType.Hit;
		hpEvent.IsPushCalcByCharacter = true;
		hpEvent.OriPushVector = victim.GetWorldPos() - attacker.GetWorldPos();
		hpEvent.OriPushPower = attacker.Push;
		if (attacker.DiableDoHit > 0 || victim.DiableBeHit > 0)
		{
			hpEvent.Cancle();
		}
		return hpEvent;
	}

	static void CallOnHit(Character c, HPEvent ownerHPDecEvent, HPEvent targetHPDecEvent)
	{
		foreach (StatusEffect.StatusEffect status in c.StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnHit(ownerHPDecEvent, targetHPDecEvent);
		}
		foreach (Skill.BaseSkill skill in c.skillList.ToArray())
		{
			skill.OnHit(ownerHPDecEvent, targetHPDecEvent);
		}
	}

	/// <summary>
	/// One shot at the target: the shooter's effects see DoShot, the target's see BeShot. Allies
	/// and PVP shoot with the attacking range rate, the others with the defending one.
	/// </summary>
	void Shot(Character target)
	{
		ShootAni(target.GetWorldPos(), target.gameObject);

		float rate = Config.RangeAttack.DefRange;
		if (curTeam == Enums.Pirate.Team.Ally || (Scene.InGameScene.Instance != null && Scene.InGameScene.Instance.IsPVPMode()))
		{
			rate = Config.RangeAttack.AtkRange;
		}
		HPEvent hpEvent = target.DecHP(this, Attack * rate * Util.Math.CalcAttacRate(metadata.Class, target.metadata.Class));
		hpEvent.DamageType = Enums.Pirate.DamageType.RangeHit;
		hpEvent.IsPushCalcByCharacter = true;
		hpEvent.OriPushVector = target.GetWorldPos() - GetWorldPos();
		hpEvent.OriPushPower = Push * 0.5f;
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.DoShot(hpEvent);
		}
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.DoShot(hpEvent);
		}
		foreach (StatusEffect.StatusEffect status in target.StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.BeShot(hpEvent);
		}
		foreach (Skill.BaseSkill skill in target.skillList.ToArray())
		{
			skill.BeShot(hpEvent);
		}
		hpEvent.Process();
	}

	/// <summary>
	/// A landing from the cannon or a spring strikes the enemies around: the impact rate is
	/// LandingImpactToHight against a class this one beats, ToLow against one that beats it and
	/// ToSame otherwise.
	/// </summary>
	void LandingImpact()
	{
		if (LandingImpactRange <= 0 || curSector == null)
			return;
		List<Character> list = curSector.parentStage.charactersInNaviStage;
		for (int i = 0; i < list.Count; i++)
		{
			Character c = list[i];
			if (!CanEngage(c))
				continue;
			Vector2 dist = c.GetWorldPos() - GetWorldPos();
			if (dist.magnitude > LandingImpactRange)
				continue;
			float classRate = Util.Math.CalcAttacRate(metadata.Class, c.metadata.Class);
			float impact = classRate > 1f ? LandingImpactToHight : (classRate < 1f ? LandingImpactToLow : LandingImpactToSame);
			HPEvent hpEvent = c.DecHP(this, Attack * impact);
			hpEvent.IsPushCalcByCharacter = true;
			hpEvent.OriPushVector = dist;
			hpEvent.OriPushPower = Push;
			hpEvent.Process();
		}
		if (CameraManager.Instance != null)
		{
			CameraManager.Instance.CameraShake(0.3f, 0.3f);
		}
	}
	#endregion
}

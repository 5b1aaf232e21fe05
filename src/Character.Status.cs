using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Stats, status effects and skills. The stats are the card's values plus what each status effect
/// adds; the disable counters count the status effects holding each flag. Both are worked out
/// again whenever a status effect marks RefreshStatus or RefreshState.
/// </summary>
public partial class Character
{
	public float MaxHp;
	public float CurHp { get; private set; }
	public float Attack;
	public float Defence;
	public float Size = 1f;
	public float Speed;
	public float Push;
	public float Weight;
	public float LandingImpactRange;
	public float LandingImpactToHight;
	public float LandingImpactToSame;
	public float LandingImpactToLow;
	public float RangeAttackPeriod;
	public float RangeAttackRadius;
	public float DecHpRate;
	public float InHpRate;

	public bool RefreshStatus;
	public bool RefreshState;

	public int AIDisable;
	public int SkillDisable;
	public int MoveDisable;
	public int SpineAnimDisable;
	public int DiableUpdateFace;
	public int DiableBeHit;
	public int DiableDoHit;
	public int EngageDisable;
	public int TeamSearchDisable;
	public int DisplayDisable;
	public int JumpDisable;
	public bool SmartRangeAI;
	public int MermaidOn;
	string fixSpineAnim;

	public Enums.CardMeta.Stance curStance;

	public List<StatusEffect.StatusEffect> StatusEffectList = new List<StatusEffect.StatusEffect>();
	List<Type> statusReflections = new List<Type>();
	List<Type> statusRegists = new List<Type>();
	List<Skill.BaseSkill> skillList = new List<Skill.BaseSkill>();
	static bool isReflecting = false;

	void ResetStatus()
	{
		StatusEffectList.Clear();
		statusRegists.Clear();
		skillList.Clear();
		MermaidOn = 0;
		MaxHp = 0;
		CalcStatus();
		CalcState();
	}

	public void SetHP(float hp)
	{
		CurHp = Mathf.Clamp(hp, 0, MaxHp);
		UpdateGuage();
	}

	public void CalcStatus()
	{
		RefreshStatus = false;
		float oldMaxHp = MaxHp;
		MaxHp = Data.Hp;
		Attack = Data.Attack;
		Defence = Data.Defence;
		Size = Data.Size;
		Speed = Data.Speed;
		Push = Data.Push;
		Weight = Data.Weight;
		LandingImpactRange = Data.LandingImpactRange;
		LandingImpactToHight = Data.LandingImpactToHight;
		LandingImpactToSame = Data.LandingImpactToSame;
		LandingImpactToLow = Data.LandingImpactToLow;
		RangeAttackPeriod = metadata.RangeAttackPeriod;
		RangeAttackRadius = (int)metadata.RangeAttackRange;
		DecHpRate = 0;
		InHpRate = 0;
		for (int i = 0; i < StatusEffectList.Count; i++)
		{
			StatusEffect.StatusEffect s = StatusEffectList[i];
			MaxHp += s.MaxHp;
			Attack += s.Attack;
			Defence += s.Defence;
			Size += s.Size;
			Speed += s.Speed;
			Push += s.Push;
			Weight += s.Weight;
			LandingImpactRange += s.LandingImpactRange;
			LandingImpactToHight += s.LandingImpactToHight;
			LandingImpactToSame += s.LandingImpactToSame;
			LandingImpactToLow += s.LandingImpactToLow;
			RangeAttackPeriod += s.RangeAttackPeriod;
			RangeAttackRadius += s.RangeAttackRadius;
			DecHpRate += s.DecHpRate;
			InHpRate += s.InHpRate;
		}
		MaxHp = Mathf.Max(MaxHp, 1);
		Attack = Mathf.Max(Attack, 0);
		Speed = Mathf.Max(Speed, 0);
		Weight = Mathf.Max(Weight, 0.1f);
		Size = Mathf.Max(Size, 0.1f);
		// A raised maximum raises the current HP by as much; a lowered one only caps it.
		if (oldMaxHp > 0 && MaxHp > oldMaxHp)
		{
			CurHp += MaxHp - oldMaxHp;
		}
		CurHp = Mathf.Min(CurHp, MaxHp);
		for (int i = 0; i < spineCharcter.MainSkeletons.Count; i++)
		{
			if (spineCharcter.MainSkeletons[i] != null)
				spineCharcter.MainSkeletons[i].transform.localScale = Vector3.one * Size;
		}
	}

	void CalcState()
	{
		RefreshState = false;
		AIDisable = SkillDisable = MoveDisable = SpineAnimDisable = DiableUpdateFace = 0;
		DiableBeHit = DiableDoHit = EngageDisable = TeamSearchDisable = DisplayDisable = JumpDisable = 0;
		SmartRangeAI = false;
		fixSpineAnim = null;
		statusReflections.Clear();
		for (int i = 0; i < StatusEffectList.Count; i++)
		{
			StatusEffect.StatusEffect s = StatusEffectList[i];
			if (s.AIDisable) AIDisable++;
			if (s.SkillDisable) SkillDisable++;
			if (s.MoveDisable) MoveDisable++;
			if (s.SpineAnimDisable) SpineAnimDisable++;
			if (s.DiableUpdateFace) DiableUpdateFace++;
			if (s.DiableBeHit) DiableBeHit++;
			if (s.DiableDoHit) DiableDoHit++;
			if (s.EngageDisable) EngageDisable++;
			if (s.TeamSearchDisable) TeamSearchDisable++;
			if (s.DisplayDisable) DisplayDisable++;
			if (s.JumpDisable) JumpDisable++;
			if (s.SmartRangeAI) SmartRangeAI = true;
			if (!string.IsNullOrEmpty(s.FixSpineAnim)) fixSpineAnim = s.FixSpineAnim;
			statusReflections.AddRange(s.StatusReflections);
		}
		if (spineCharcter.MainSkeleton != null)
		{
			spineCharcter.MainSkeleton.gameObject.SetActive(DisplayDisable == 0);
			spineCharcter.SetSpeed(SpineAnimDisable > 0 ? 0 : 1);
		}
	}

	void RefreshStatusAndState()
	{
		if (RefreshStatus)
			CalcStatus();
		if (RefreshState)
			CalcState();
	}

	#region StatusEffect
	/// <summary>
	/// Adds the effect of the table row. A type the character resists, or one over its type limit,
	/// is refused; a row over its id limit restarts the running one. A reflected type goes back to
	/// the caster. isEffect false leaves out the row's visual effect.
	/// </summary>
	public StatusEffect.StatusEffect AddStatusEffect(Metadata.StatusEffect metadata, Character caster = null, Skill.BaseSkill castSkill = null, bool isEffect = true)
	{
		if (metadata == null || metadata.Type == null || !IsLive)
			return null;

		if (caster != null && caster != this && !isReflecting && statusReflections.Contains(metadata.Type))
		{
			isReflecting = true;
			StatusEffect.StatusEffect reflected = caster.AddStatusEffect(metadata, this, castSkill, isEffect);
			isReflecting = false;
			return reflected;
		}

		int metaCount = 0;
		StatusEffect.StatusEffect first = null;
		for (int i = 0; i < StatusEffectList.Count; i++)
		{
			if (StatusEffectList[i].id == metadata.Id && !StatusEffectList[i].Destroyed)
			{
				if (first == null)
					first = StatusEffectList[i];
				metaCount++;
			}
		}
		if (!StatusEffect.StatusEffect.CheckMetaLimit(metadata, metaCount))
		{
			first.SetDurationTimer(GetDurationReduce(metadata.Type, metadata.Duration));
			return first;
		}

		StatusEffect.StatusEffect status = NewStatusEffect(metadata.Type);
		if (status == null)
			return null;

		if (isEffect)
		{
			status.Init(metadata, this, caster, castSkill);
		}
		else
		{
			status.Metadata = metadata;
			status.id = metadata.Id;
			status.Init(this, metadata.Duration, metadata.Values, caster, castSkill);
		}
		RefreshStatusAndState();
		return status;
	}

	public StatusEffect.StatusEffect AddStatusEffect(Type type, float duration = 0, int[] values = null, Character caster = null, Skill.BaseSkill castSkill = null, bool isEffect = true)
	{
		if (type == null || !IsLive)
			return null;
		StatusEffect.StatusEffect status = NewStatusEffect(type);
		if (status == null)
			return null;
		status.Init(this, duration, values, caster, castSkill);
		RefreshStatusAndState();
		return status;
	}

	/// <summary>
	/// The new effect is listed before its Init runs, so an effect that ends itself in Init leaves
	/// the list again at once.
	/// </summary>
	StatusEffect.StatusEffect NewStatusEffect(Type type)
	{
		if (statusRegists.Contains(type))
			return null;

		StatusEffect.StatusEffectTypeLimit limit = StatusEffect.StatusEffect.GetTypeLimit(type);
		int typeCount = 0;
		StatusEffect.StatusEffect oldest = null;
		for (int i = 0; i < StatusEffectList.Count; i++)
		{
			if (StatusEffectList[i].GetType() == type && !StatusEffectList[i].Destroyed)
			{
				if (oldest == null)
					oldest = StatusEffectList[i];
				typeCount++;
			}
		}
		if (!StatusEffect.StatusEffect.CheckTypeLimit(typeCount, limit))
		{
			if (!limit.IsOverride)
				return null;
			oldest.Destroy();
		}

		StatusEffect.StatusEffect status = StatusEffect.StatusEffect.NewStatusEffect(type);
		if (status != null)
		{
			StatusEffectList.Add(status);
		}
		return status;
	}

	public void AddStatusEffectRegist(Type type)
	{
		if (!statusRegists.Contains(type))
			statusRegists.Add(type);
	}

	public void RemoveStatusEffectRegist(Type type)
	{
		statusRegists.Remove(type);
	}

	public void RemoveStatusEffectByStatusEffect(StatusEffect.StatusEffect status)
	{
		StatusEffectList.Remove(status);
		RefreshStatusAndState();
	}

	public void RemoveStatusEffect(Metadata.StatusEffect metadata)
	{
		if (metadata == null)
			return;
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (status.id == metadata.Id && !status.Destroyed)
				status.Destroy();
		}
	}

	public bool RemoveStatusEffectType(Type type)
	{
		bool removed = false;
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (status.GetType() == type && !status.Destroyed)
			{
				status.Destroy();
				removed = true;
			}
		}
		return removed;
	}

	public StatusEffect.StatusEffect GetStatusEffect(Type type)
	{
		for (int i = 0; i < StatusEffectList.Count; i++)
		{
			if (StatusEffectList[i].GetType() == type && !StatusEffectList[i].Destroyed)
				return StatusEffectList[i];
		}
		return null;
	}

	public bool IsState(Type type)
	{
		return GetStatusEffect(type) != null;
	}

	/// <summary>
	/// DurationReduce effects for the type add their rates: two of 20 percent turn 5 s into 3 s.
	/// </summary>
	public float GetDurationReduce(Type type, float duration)
	{
		float rate = 0;
		for (int i = 0; i < StatusEffectList.Count; i++)
		{
			StatusEffect.DurationReduce reduce = StatusEffectList[i] as StatusEffect.DurationReduce;
			if (reduce != null && reduce.GetReduceType() == type)
				rate += reduce.GetDurationReduceRate();
		}
		return duration * Mathf.Max(0, 1 - rate);
	}

	void UpdateStatusEffect()
	{
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed && status.enabled)
				status.UpdateStatusEffect();
		}
	}
	#endregion

	#region Skill
	void InitSkills()
	{
		AddSkill(Data.GetCharacterSkill());
		AddSkill(Data.GetAwakeSkill());
		AddSkill(Data.GetLifeSkill());
		AddSkill(Data.GetWeaponSkill());
		AddSkill(Data.GetArmorSkill());
		AddSkill(Data.GetAccessorySkill());
		AddSkill(Data.GetBookSkillMetadata());
		for (int i = 0; i < Data.SetSkillMetas.Count; i++)
		{
			AddSkill(Data.SetSkillMetas[i]);
		}
	}

	public Skill.BaseSkill AddSkill(Metadata.Skill metadata)
	{
		if (metadata == null || metadata.Type == null)
			return null;
		Skill.BaseSkill skill = Skill.BaseSkill.NewSkill(metadata.Type);
		if (skill == null)
			return null;
		skillList.Add(skill);
		skill.Init(this, metadata);
		return skill;
	}

	public void RemoveSkill(Skill.BaseSkill skill)
	{
		skillList.Remove(skill);
	}

	public void RemoveSkill(Type type)
	{
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			if (skill.GetType() == type)
				skill.Destroy();
		}
	}

	void UpdateSkill()
	{
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			if (!skill.Destroyed && skill.enabled)
				skill.UpdateSkill();
		}
	}

	/// <summary>
	/// Tells the other skills and the status effects that a skill fired.
	/// </summary>
	public void OnSkillActived(Skill.BaseSkill skill)
	{
		foreach (Skill.BaseSkill other in skillList.ToArray())
		{
			if (other != skill)
				other.OnOrtherSkillActived(skill);
		}
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnOrtherSkillActived(skill);
		}
	}

	public void OnSkillButtonClick()
	{
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnSkillButtonClick();
		}
	}

	public void OnStartFeverInEnmyShip()
	{
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnStartFever();
		}
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.StartFeverInEnemyShip();
		}
	}

	public void OnFinishFeverInEnemyShip()
	{
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnFinishFever();
		}
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.FinishFeverInEnemyShip();
		}
	}
	#endregion
}

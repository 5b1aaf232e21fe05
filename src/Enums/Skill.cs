namespace Enums.Skill
{
	/// <summary>
	/// When a skill fires.
	/// </summary>
	public enum ActiveType
	{
		None,
		Init,
		Update,
		Enter,
		Engage,
		Fire,
		ButtonWhenFire,
		Landing,
		Hit,
		BeShot,
		DoShot,
		Kill,
		Die,
		IncHP,
		DecOwnerHP,
		DecTargetHP,
		HPLessRateDec,
		HPLessRateHit,
		HPLessRateDoShot,
		HPMoreRateHit,
		HPMoreRateDoShot,
		HPMoreRateUpdate,
		FeverHit,
		FeverUpdate,
		OnAnybodyDeath,
		OnAnybodyLanding,
		OnEnemyDeath,
		OnFriendlyDeath,
		OnStartFeverInEnemyShip,
		OnFinishFeverInEnemyShip,
		OtherSkillActived,
	}

	public enum SkillUseGameType
	{
	}

	public enum TargetType
	{
		Enemy,
		EnemyWithTarget,
		Friendly,
		FriendlyWithOwner,
		FriendlyWithOutOwner,
		Everyone,
	}

	public enum RangeType
	{
		OwnerRange,
		OwnerRangeOnBattle,
		OwnerRandom,
		TargetRange,
		TargetRandom,
		Everyone,
	}

	public enum DamageCancelType
	{
		ApplyAllDamage,
		CancelNormalDamage,
		CancelSkillDamage,
		CancelAllDamage,
	}

	/// <summary>
	/// What a skill's Damage column is a rate of.
	/// </summary>
	public enum DamageType
	{
		FixedValue,
		Attack,
		Shot,
		Level,
		TargetHP,
		TargetLossHP,
		TargetHPRatio,
		TargetLossHPRatio,
		TargetMaxHP,
		OwnerHP,
		OwnerLossHP,
		OwnerHPRatio,
		OwnerLossHPRatio,
		OwnerMaxHP,
	}

	/// <summary>
	/// Mix, passed to a damage call, means the skill's own Compatibility column.
	/// </summary>
	public enum ClassResistanceApplyType
	{
		Mix,
		Compatible,
		Ignore,
	}

	public enum SkillSourceType
	{
		Unknown,
		Character,
		Weapon,
		Awake,
		Life,
		SkillBook,
	}
}

namespace Enums
{
	/// <summary>
	/// Category column of the Text table; a text row is keyed by its category and index.
	/// </summary>
	public enum TextCategory
	{
		None,
		System,
		Setting,
		Card,
		CardExplain,
		CardGroup,
		Skill,
		SkillExplain,
		SkillExplain2,
		Spell,
		SpellExplain,
		MapObj,
		MapObjExplain,
		Ship,
		ShipExplain,
		Mast,
		RegionName,
		RegionEnemy,
		Extension,
		LogbookName,
		LogbookBody,
		ChapterName,
		Achievement,
		AchievementExplain,
		Shop,
		ShopExplain,
		NPC,
		Dial,
		Narr,
		LoadingTipMain,
		LoadingTipSub,
	}

	public enum TimeTextType
	{
		Main,
		D_H_M_S,
	}

	public enum ExtensionPopupType
	{
		Top,
		Bottom,
	}
}

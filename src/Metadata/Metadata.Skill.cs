/*
 * Describes one skill: localized texts, an icon, a grade and a type resolved under the Skill type
 * space. It also holds timing, targeting and damage settings, caster and target status effects,
 * effect names and five values. After loading, PostLoad reads four comma-separated group columns
 * from the raw XML attributes into string arrays. A list whose first entry is 0 means no groups.
 */
using Enums.Skill;
using static ResourceManagerNew;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Metadata
{
	public class Skill : Metadata
	{
		[Key] public readonly int Id;

		[Text.TextTableAtt(Enums.TextCategory.Skill, "Id")]public readonly Text Name;
		[Text.TextTableAtt(Enums.TextCategory.SkillExplain, "Id")]public readonly Text Explain;
        [Text.TextTableAtt(Enums.TextCategory.SkillExplain2, "Id")]public readonly Text DetailExplain;

        public readonly int Overwrite;

		public readonly string IconImg;
		
		[ResourceManagerNew.AssetBundle("skill_icon.unity3d", "IconImg", true, 1)]
		public UnityEngine.Sprite IconImgSprite;



		public readonly int SkillGrade;

		[TypeSpace("Skill")]
		public readonly Type Type;
		
		public readonly string MoveAni;
        public readonly string TargetMoveAni;

		public readonly int Per;
		[MultiPly(0.01f)] public readonly float CoolTime;
		public readonly ActiveType Active;
		public readonly int ActiveValue;
		public readonly int ActiveLimit;

		public readonly SkillUseGameType PvP;
		[MultiPly(0.01f)] public readonly float Distance;
		public readonly TargetType Target;
		public readonly int    Targetea;
		public readonly RangeType TargetRange;
		[MultiPly(0.01f)] public readonly float Radius;


        public readonly DamageCancelType DamageCancel;
        public readonly DamageType DamageType;
		[MultiPly(0.01f)] public readonly float Damage;
        public readonly ClassResistanceApplyType Compatibility;
		[MultiPly(0.01f)] public readonly float PushRate;

        
		//자신, 상대방에게 걸리는 버프 상태효과를 담고있다.
        public readonly StatusEffect CasterBuff;
        public readonly StatusEffect TargetBuff;
        public readonly int VariationType;

        
		public readonly string SpineAni;
		public readonly string CasterEffect;
		public readonly string TargetEffect;
		public readonly string EffectPack;
		public readonly string MainTargetEffect;
        /// <summary>
        /// These four arrays are filled by PostLoad, not by field mapping. A null array means the
        /// column's first entry was 0.
        /// </summary>
        public string[] InvokeInGroups;
        public string[] InvokeExGroups;
        public string[] InclusionGroups;
        public string[] ExceptGroups;

		[List("Value1", "Value2", "Value3", "Value4", "Value5")]
		public readonly int[] Values;

		public readonly int Dial;
		
		
		
        
		public Skill() {} 



		public static void Unbind()
		{
		}

		/// <summary>
		/// Each call reads its column by exact name, so the row's XML must carry the InvokeInGroup,
		/// InvokeExGroup, InclusionGroup and ExceptGroup attributes.
		/// </summary>
		public override void PostLoad(XmlAttributeCollection attributes)
		{
			SetGruops(attributes, "InvokeInGroup", out this.InvokeInGroups);
			SetGruops(attributes, "InvokeExGroup", out this.InvokeExGroups);
			SetGruops(attributes, "InclusionGroup", out this.InclusionGroups);
			SetGruops(attributes, "ExceptGroup", out this.ExceptGroups);
		}

		/// <summary>
		/// Splits on commas without trimming. For example, "a,b" gives {"a", "b"}, while "0" or
		/// "0,a" gives null, because only the first entry is tested.
		/// </summary>
		private void SetGruops(XmlAttributeCollection attributes, string columnName, out string[] gruops)
		{
			var temp = attributes[columnName].Value;
			gruops = temp.Split(',');
			if (gruops[0] == "0")
				gruops = null;
		}

    }
}

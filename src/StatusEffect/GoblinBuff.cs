using Enums;
using UnityEngine;

namespace StatusEffect
{
    /// <summary>
    /// 고블린 특화 버프
    /// 슬레이브 상태를 해제했다면 자신의 비율 버프량 *= 슬레이브 비율 증가량
    /// Data.Values
    /// 0 공격력 증가량 비율
    /// 2 체력 증가량 비율
    /// 3 이동속도 증가량 비율
    /// 4 미는값 증가량 비율
    /// 5 무게 증가량 비율
    /// 7 슬레이브일때 자신의 버프량 *= 이비율
    /// 8 크기 증가량 비율
    /// </summary>
    [StatusEffectTypeLimit(0, false)]
	public class GoblinBuff : global::StatusEffect.StatusEffect
	{
		public GoblinBuff() : base() { }
		/// <summary>
		/// Sets stat bonuses from the owner's base data; values[0], [2], [3], [4], [5], [7] and [8]
		/// are read, so a shorter table row throws here.
		/// </summary>
		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
		{
			base.Init(owner, duration, values, caster, castSkill);

			float fRate = 0.01f;

			// Removing a Slave status scales every bonus by values[7] percent; for example
			// values[7] = 150 gives fRate 0.015, so values[0] = 20 yields 30% of base attack.
			if (Owner.RemoveStatusEffectType(typeof(Slave)))
			{
				fRate *= values[7] * 0.01f;
			}

			Attack	= Owner.Data.Attack	* values[0] * fRate;
			MaxHp	= Owner.Data.Hp		* values[2] * fRate;
			Speed	= Owner.Data.Speed	* values[3] * fRate;
			Push	= Owner.Data.Push	* values[4] * fRate;
			Weight	= Owner.Data.Weight	* values[5] * fRate;
			Size	= Owner.Data.Size	* values[8] * fRate;

			//점프 하면서 바닥을 치더라도 걍 하늘로 뜨게 만든다.
			Vector2 vLaunchPower	= Owner.GetPushVector();
			// Adds a fixed upward kick to whatever push is already pending, so the owner is
			// launched even if it was touching the ground.
			vLaunchPower.y	+= 5.0f;
			Owner.SetPushVector(vLaunchPower);
		}

	}
}

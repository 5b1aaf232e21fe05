/*
 * Transformation that adds stat bonuses and reacts to the owner's kills and hits. Init preloads
 * the effect from values[0] for spreading on hits and adds values[2]–values[5] percent of base
 * Attack, Speed, Push and Weight. It applies the values[6] effect to the owner at once, blocks
 * movement and display, seals skills when values[1] is 1, and sets the move type to UNKNOWN. Each
 * kill restores the full original duration, each hit passes the values[0] effect to the target,
 * and destruction plays an effect on the caster.
 */
using UnityEngine;

namespace StatusEffect
{
    //
    // 1. Values[0]  StatusID = 동시부여 해줄 상태이상 ID, 
    // 2. Values[1]  1이면 스킬봉인
    // 3. Values[2]  Attack; 몇 퍼를 상승 시킬지
    // 4. Values[3]  Speed
    // 5. Values[4] Push 
    // 6. Values[5] Weight
    // 7. Values[6] StatusID_Me 자기한테 부여할 상태이상 ID

    /// <summary>
    /// 폴리모프는 기존의 캐릭터의 정보를 덮어 씌우는 스타일이고
    /// 버프는 기존에 캐릭터에 자신이 추가적인 요소를 가지는 스타일
    /// </summary>

    [StatusEffectTypeLimit(1, true)]
    public class Polymorph : global::StatusEffect.StatusEffect
	{
		public Polymorph() : base() { }


        int StatusID = 0;
        int StatusID_Me = 0;
        int killCnt = 0;
        float saveDuration;
        float coolTime = 0;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // The original duration is kept so OnKill can restore it.
            saveDuration = duration;
            StatusID = values[0];

            Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (meta != null)
            {
                ResourceManagerNew.Instance.Load(meta);
            }

            // These add to any existing bonus instead of replacing it. Base Attack 80 with
            // values[2] = 25 adds 20.
            Attack 	+= Owner.Data.Attack	* values[2] * 0.01f;
            Speed	+= Owner.Data.Speed	    * values[3] * 0.01f;
            Push	+= Owner.Data.Push	    * values[4] * 0.01f;
            Weight	+= Owner.Data.Weight	* values[5] * 0.01f;

            StatusID_Me = values[6];
            Metadata.StatusEffect meta2 = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Me);
            if (meta2 != null)
            {
                ResourceManagerNew.Instance.Load(meta2);

                Owner.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Me), Owner, castSkill);      // 버프
            }
          

            MoveDisable = true;
            DisplayDisable = true;

            if (values[1] == 1)
            {
                SkillDisable = true;
            }

            Owner.SetMoveType(Enums.Navi.MoveType.UNKNOWN);
            
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
        }

        public override void OnKill(Character.HPEvent hpEvent)
        {
            base.OnKill(hpEvent);

            // 몇놈을 죽였나를 카운트
            killCnt++;
            // This resets rather than extends. A kill with 2 seconds left on a 10-second transform
            // leaves exactly 10, not 12.
            durationTimer = saveDuration;       // 죽일때마다 durationTimer 다시 세팅

            GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);   // 폭발
            Effect.BaseEffect.CreateEffectFromPrefab(prefab, Caster.gameObject, Caster.gameObject, this);
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // An ID of 0 means there is nothing to spread.
            if (StatusID != 0)
                targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
        }

        public override void Destroy()
        {
            base.Destroy();
            GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);   // 폭발
            Effect.BaseEffect.CreateEffectFromPrefab(prefab, Caster.gameObject, Caster.gameObject, this);
        }

    }

}

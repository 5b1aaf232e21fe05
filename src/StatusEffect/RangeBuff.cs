using Enums;
using System;
using UnityEngine;

namespace StatusEffect
{
    //
    // 0 _Attack	  = Values[0] * 0.01f;
    // 1 _MinRadius	  = Values[1] * 0.01f;
    // 2 _Hp		  = Values[2] * 0.01f;
    // 3 _Speed		  = Values[3] * 0.01f;
    // 4 _Push		  = Values[4] * 0.01f;
    // 5 _Weight	  = Values[5] * 0.01f;
    // 6 _RangeAttackPeriod = (float)meta.RangeAttackPeriod * (float)Values[6] * 0.01f;
    // 7 _RangeAttackRadius = (float)meta.RangeAttackRange * (float)Values[7] * 0.01f;
    // 8 _Size		  = Values[8] * 0.01f;
    // 9 StatusID     = 타격 대상에게 부여할 상태이상 ID
    //
    //
    /// <summary>
    /// Range Buff  (원거리 버프)
    /// </summary>
    [StatusEffectTypeLimit(0, false)]
    public class RangeBuff : global::StatusEffect.StatusEffect
	{
		public RangeBuff() : base() { }

        float MinRadius = 0.0f;
        Character saveTarget;
        int StatusID = 0;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            // Set before base Init, so base Init may overwrite it; it does not itself end the buff
            // for non-range owners.
            if (owner.curStance != CardMeta.Stance.Range)
                durationTimer = 0;

            base.Init(owner, duration, values, caster, castSkill);

            // Fields are read in index order 0 through 9; reordering lines changes which column
            // feeds each stat.
            int i = 0;
            
            Attack = Owner.Data.Attack * values[i] * 0.01f;     i++;
            MinRadius   = values[i] * 0.01f;	                i++;
            MaxHp = Owner.Data.Hp * values[i] * 0.01f;          i++;
            Speed  = Owner.Data.Speed * values[i] * 0.01f;      i++;
            Push = Owner.Data.Push * values[i] * 0.01f;         i++;
            Weight = Owner.Data.Weight * values[i] * 0.01f;     i++;
            RangeAttackPeriod = (float)Owner.metadata.RangeAttackPeriod * (float)values[i] * 0.01f;    i++;
            RangeAttackRadius = (int)Owner.metadata.RangeAttackRange * (float)values[i] * 0.01f;       i++;
            // Size is the base size scaled by values[8] percent; size 2 with values[8] = 50 gives 1.
            Size  = Owner.Data.Size * values[i] * 0.01f;   i++;
            StatusID = values[i];                           i++;

            Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (meta != null)
                ResourceManagerNew.Instance.Load(meta);
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void DoShot(Character.HPEvent targetHPDecEvent)
        {
            base.DoShot(targetHPDecEvent);

            targetHPDecEvent.Effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);   // 타격 이펙트

            // Every shot applies values[9] status to the target when nonzero.
            if (StatusID != 0)
                targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
        }
    }
	
}

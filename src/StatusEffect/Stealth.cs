/*
 * Hides its owner at half alpha and sets EngageDisable until the first hit or shot, which ends
 * stealth and can pass a follow-up status to the target. values[0] is that follow-up status id,
 * values[1] picks the mode and values[2] is a percentage used by mode 1. Init sets the mode's AI
 * and target state, and Destroy undoes it and restores full alpha. OnHit and DoShot end the effect
 * before applying their extras: the follow-up status, and for the Silent variation with a cast
 * skill, Effect2 plus that skill's damage.
 */
using Effect;
using Enums;
using Enums.Effect;
using Enums.Skill;
using Metadata;
using Skill;
using static Stage;
using UnityEngine;

namespace StatusEffect
{
    public class Stealth : StatusEffect
    {
        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            // 콜로세움, 아레나일 때만 아주 길게 세팅해준다.
            if (Scene.InGameScene.Instance != null)
            {
                if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum
                    || Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Arena)
                {
                    // A duration of 0 or above 1000 becomes 1000, e.g. 0 or 5000 gives 1000, while
                    // 30 stays 30; other game modes pass the duration through unchanged.
                    if (duration == 0f || duration > 1000f)
                    {
                        duration = 1000f;
                    }
                }
            }


            base.Init(owner, duration, values, caster, castSkill);

            EngageDisable = true;

            StatusID = values[0];
            var meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (meta != null)
            {
                // Loads the follow-up status's resources now, ahead of OnHit or DoShot applying
                // it.
                ResourceManagerNew.Instance.Load(meta);
            }

            type = values[1];
            // Mode 0 keeps the AI running but switches it to SearchAdvantage with no target; mode
            // 1 stops the AI and stores the HP fraction, e.g. values[2] = 20 gives 0.2. Any other
            // value changes neither.
            if (type == 0)
            {
                owner.SetCurAi(Enums.CardMeta.AI.SearchAdvantage);
                owner.SetTarget(null);
            }
            else if (type == 1)
            {
                AIDisable = true;
                owner.SetTarget(null);
                hpRegen = values[2] * 0.01f;
            }

            owner.spineCharcter.SetAlpha(0.5f);
        }

        public override void Destroy()
        {
            base.Destroy();

            if (type == 0)
            {
                Owner.SetCurAi(Enums.CardMeta.AI.Search);
            }
            else if (type == 1)
            {
                // Mode 1 ends with an HP event of MaxHp * hpRegen with IsDecrease cleared and no
                // caster, e.g. MaxHp 1000 and hpRegen 0.2 give 200.
                Character.HPEvent hpEvent = Owner.DecHP(null, Owner.MaxHp * hpRegen);
                hpEvent.IsPushCalcByCharacter = false;
                hpEvent.IsPushCanceld = false;
                hpEvent.IsDecrease = false;                
                hpEvent.Process();
            }

            Owner.spineCharcter.SetAlpha(1f);
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // Destroy runs first, so the owner is back to its normal AI and alpha before the
            // follow-up status and any extra damage reach the target.
            Destroy();

            if (StatusID != 0)
            {
                var metadata = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
                targetHPDecEvent.Target.AddStatusEffect(metadata, Owner, this.castSkill);
            }

            if (this.Metadata.VariationType == (int)(EffectClassLimit.Silent) && this.castSkill != null)
            {
                Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.Effect2, Owner.gameObject, targetHPDecEvent.Target.gameObject, this.castSkill);
                this.castSkill.ProcessDamage(targetHPDecEvent.Target, DamageCancelType.ApplyAllDamage, ClassResistanceApplyType.Mix);
            }
        }

        public override void DoShot(Character.HPEvent targetHPDecEvent)
        {
            base.DoShot(targetHPDecEvent);

            Destroy();

            if (StatusID != 0)
            {
                var meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
                targetHPDecEvent.Target.AddStatusEffect(meta, Owner, this.castSkill);
            }

            if (this.Metadata.VariationType == (int)(EffectClassLimit.Silent) && this.castSkill != null)
            {
                Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.Effect2, Owner.gameObject, targetHPDecEvent.Target.gameObject, this.castSkill);
                this.castSkill.ProcessDamage(targetHPDecEvent.Target, DamageCancelType.ApplyAllDamage, ClassResistanceApplyType.Mix);
            }
        }

        private int StatusID;
        private int type;

        private float hpRegen;
    }
}

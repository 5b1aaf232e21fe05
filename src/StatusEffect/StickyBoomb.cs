/*
 * A bomb stuck to its owner: when it ends, or when the owner dies, it damages the owner and
 * spreads a status to the owner's nearby teammates. values[0] is the status id to spread,
 * values[1] the radius in tenths and values[2] the damage as a percent of caster Attack.
 */
using Effect;
using Enums;
using Metadata;
using Skill;
using UnityEngine;

namespace StatusEffect
{
    public class StickyBoomb : StatusEffect
    {
        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            if (caster != null)
            {
                // Attack 500 with values[2] = 120 gives damage 600; without a caster damage stays
                // 0.
                damage = caster.Attack * values[2] * 0.01f;
                this.casterAtk = caster.Attack;
            }
            // values[1] = 25 gives a radius of 2.5 world units.
            Radius = values[1] * 0.1f;
            StatusID = values[0];
            var meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (meta != null)
            {
                ResourceManagerNew.Instance.Load(meta);
            }
        }
        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);

            Destroy();
        }

        public override void Destroy()
        {
            base.Destroy();

            Character.HPEvent hpEvent;

            // This first hit always lands, with push cancelled and no default effect; every step
            // after it needs both a caster and a sector for the owner.
            hpEvent = Owner.DecHP(Caster, damage, this);
            hpEvent.IsPushCanceld = true;
            hpEvent.CrateDefaultEffect = false;
            hpEvent.ClassResistanceApply = classResistanceApplyType;
            hpEvent.Process();

            Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.Effect2, Owner.gameObject, Owner.gameObject, this);

            if (Caster == null)
            {
                return;
            }

            if (Owner.GetCurSector() == null)
            {
                return;
            }

            // A second hit of the same amount follows, this time without cancelling push.
            hpEvent = Owner.DecHP(Caster, damage, this);
            hpEvent.CrateDefaultEffect = false;
            hpEvent.ClassResistanceApply = classResistanceApplyType;
            hpEvent.Process();

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character character = CharacterManager.Instance.CharacterList[i];

                if (character == null)
                    continue;

                if (character == Owner)
                    continue;

                if (!character.gameObject.activeSelf)
                    continue;

                // Only characters on the owner's own team in the same stage, active and not
                // engage-disabled are candidates; the distance test is strict, so one exactly
                // Radius away is left out.
                if (character.GetCurTeam() != Owner.GetCurTeam())
                    continue;

                if (character.GetCurSector() == null)
                {
                    continue;
                }

                if (character.GetCurSector().parentStage != Owner.GetCurSector().parentStage)
                {
                    continue;
                }

                if (character.EngageDisable > 0)
                {
                    continue;
                }


                if ((character.GetWorldPos() - Owner.GetWorldPos()).magnitude < Radius)
                {
                    if (StatusID != 0)
                    {
                        var meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
                        character.AddStatusEffect(meta, Caster, this.castSkill);
                    }
                }
            }
        }

        public float damage;
        private int StatusID;
        public float casterAtk;
        private float Radius;
    }
}

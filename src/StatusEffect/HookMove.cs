/*
 * Reels the owner toward a point one unit above the caster while disabling its animation, movement
 * and AI. Each update moves the owner a tenth of the way there. It ends when the caster is gone,
 * or when the owner is within 0.5 and GetSmartSector finds a spot with a 5-unit upward gap.
 */
namespace StatusEffect
{
    /// <summary>
    /// Hook 무브
    /// </summary>

    public class HookMove : global::StatusEffect.StatusEffect
    {
        public HookMove() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            SpineAnimDisable = true;
            MoveDisable = true;
            AIDisable = true;
        }
        
        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            if (Caster != null)
            {
                UnityEngine.Vector2 tgt = Caster.GetWorldPos() + new UnityEngine.Vector2(0, 1);
                UnityEngine.Vector2 dir = tgt - Owner.GetWorldPos();
                // Moving 10% of the gap each update slows the owner as it closes in. From 10 units
                // away the first step is 1 unit and the next is 0.9.
                UnityEngine.Vector2 world = Owner.GetWorldPos() + (dir * 0.1f);
                Owner.SetWorldPos(world);


                // dir is the gap measured before this update's step.
                if (dir.magnitude < 0.5f)
                {
                    UnityEngine.Vector2 Gap = new UnityEngine.Vector2(0, 5);
                    UnityEngine.Vector2 Dest = new UnityEngine.Vector2();
                    if (Owner.GetSmartSector(Gap, ref Dest, false, true) != null)
                        Destroy();
                }

            }
            else
            {
                Destroy();
            }
        }
    }
}

/*
 * Increments the owner's MermaidOn counter in Init and decrements it in Destroy. Overlapping
 * instances therefore each add one and remove one.
 */
namespace StatusEffect
{
    /// <summary>
    /// 인어 상태
    /// </summary>

    public class Mermaid : global::StatusEffect.StatusEffect
	{

        public Mermaid() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            Owner.MermaidOn++;
        }

        public override void Destroy()
        {
            base.Destroy();
            Owner.MermaidOn--;
        }
    }
}

/*
 * While on the owner, converts damage the owner takes into arena score in proportion to the share
 * of max HP lost, and shows the gain on the arena panel.
 */
using UI;
using UnityEngine;

namespace StatusEffect
{
    public class ArenaScore : StatusEffect
    {

        float hitBNSScore;

        public ArenaScore()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            hitBNSScore = values[0];
        }

        public override void OnDecHp(float dmg)
        {
            ArenaPanel arenaPannel = null;
            // A bonus of zero, or no open arena panel, adds no score.
            if(hitBNSScore != 0 && UIManager.Instance.TryGetPanel<global::UI.ArenaPanel>(out arenaPannel))
            {
                // Truncated toward zero. For example, 250 damage against 1000 max HP with a bonus
                // of 40 gives (int)(0.25 × 40) = 10.
                int score = (int)(dmg / Owner.MaxHp * hitBNSScore);
                UserDataManager.Instance.IncArenaScore(score);
                arenaPannel.PlusEff(score);
            }
        }
    }
}

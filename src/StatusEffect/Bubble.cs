/*
 * Traps the owner in a floating bubble. Init puts the owner in the prison state and sets a target
 * height. Each update ends the bubble if an active, engageable enemy-team character comes within
 * 1.5 units; otherwise the owner floats toward that height with a bob, and every 8 seconds a
 * random idle animation plays. Destroy returns the owner to "Stay" and releases the prison state.
 */
using System;
using UnityEngine;
using Util;

namespace StatusEffect
{
    public class Bubble : StatusEffect
    {
        float destY;
        float orignY;
        float aniTime = 0.0f;

        float PrisionerTime = 0.0f;
        public Bubble()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            Owner.OnPrisionState();
            orignY = Owner.GetWorldPos().y;
            // Metadata.Values[0] is in hundredths, so 200 puts the target height 2 units above the
            // starting y.
            destY = orignY + Metadata.Values[0] * 0.01f;
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
            Vector2 worldPos = Owner.GetWorldPos();
            float dis = 1.5f;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                Character target = CharacterManager.Instance.CharacterList[i];
                if (target == null)
                {
                    continue;
                }
                if (!target.gameObject.activeSelf)
                {
                    continue;
                }
                if(target.EngageDisable > 0)
                {
                    continue;
                }
                // Only characters on the Enemy team can break the bubble.
                if(target.GetCurTeam() != Enums.Pirate.Team.Enemy)
                {
                    continue;
                }

                Vector2 vec = target.GetWorldPos() - worldPos;
                if (dis > vec.magnitude)
                {
                    // Returns right after Destroy, so a released owner is not moved by this
                    // update.
                    Destroy();
                    return;
                }
            }

            aniTime += 0.04f;

            // Closes 10% of the remaining gap per update: with a 2-unit gap the first step is 0.2.
            worldPos.y += (destY - worldPos.y) * 0.1f;
            // The bob phase advances by 0.04 × 0.2 = 0.008 radians per update and adds up to 0.1
            // to y on each update.
            worldPos.y += Mathf.Cos(aniTime * 0.2f) * 0.1f;

            Owner.SetWorldPos(worldPos);

            PrisionerTime += 0.04f;

            // At 0.04 per update, 8.0 is reached after 200 updates.
            if (PrisionerTime > 8.0f)
            {
                PrisionerTime = 0.0f;
                // Over rolls 0 to 99, Cry takes 65 of them, Angry 15, and each of the other four
                // 5.
                int ani = Util.Random.IRange(0, 100);
                if(ani < 65)
                Owner.ForcedAnimation("StayAction_Cry", false,1.0f);
                else if (ani < 80)
                    Owner.ForcedAnimation("StayAction_Angry", false, 1.0f);
                else if (ani < 85)
                    Owner.ForcedAnimation("StayAction_Dance1", false, 1.0f);
                else if (ani < 90)
                    Owner.ForcedAnimation("StayAction_Dance2", false, 1.0f);
                else if (ani < 95)
                    Owner.ForcedAnimation("StayAction_HaHaHa", false, 1.0f);
                else 
                    Owner.ForcedAnimation("StayAction_Horay", false, 1.0f);
                
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            Owner.ForcedAnimation("Stay", false, 1.0f);
            Owner.ReleasePrisionState();
        }
    }
}

/*
 * A delayed one-shot skill. Activation starts a timer, and when it runs out, every enemy not
 * marked EngageDisable takes the skill's damage once.
 */
using UnityEngine;

namespace Skill
{
    public class SampleSkill : BaseSkill
    {
        bool isActive;
        float timer;
        public SampleSkill()
        {

        }
        public override void UpdateSkill()
        {
            base.UpdateSkill();

            if (!isActive)
                return;

            timer += 0.04f;

            // The delay is Values[0] hundredths. For example, a Values[0] of 150 needs about 38
            // calls at 0.04 each.
            if (timer < Metadata.Values[0] * 0.01f)
                return;

            isActive = false;

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character c = CharacterManager.Instance.CharacterList[i];
                if (c.GetCurTeam() == this.Owner.GetCurTeam())
                    continue;

                if (c.EngageDisable > 0)
                    continue;

                ProcessDamage(c, Enums.Skill.DamageCancelType.ApplyAllDamage, Metadata.Compatibility);
            }

        }
        public override void OnActived()
        {
            // A repeat activation while the timer is running is ignored, so base.OnActived is not
            // called a second time.
            if(isActive)
                return;

            		base.OnActived();

            timer = 0f;
            isActive = true;

        }
    }
}

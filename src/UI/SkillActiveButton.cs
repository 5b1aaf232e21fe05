/*
 * Forwards a click to the Character given in Init, which must be called before OnClick.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("SkillActiveButton")]
    public class SkillActiveButton : UI
    {
        public Character Owner;

        public void Init(Character owner)
        {
            Owner = owner;
        }

        public void OnClick()
        {
            Owner.OnSkillButtonClick();
        }
    }
}

/*
 * Slot that shows one spell with its level and, while the spell is cooling down, the remaining
 * time. Init must run first, because Update does nothing until it has stored the spell metadata.
 */
using Enums;
using Metadata;
using System;

namespace UI
{

    public class UIMapToolSpellSlot : UICoinSlot
    {
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text     TimeText;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject  LeftTimeObject;

        private int index;
        /// <summary>
        /// Starts at -1 until the first update, is 0 when no cooldown is running and 1 during a
        /// cooldown; only 1 makes GetIsCoolTiming true.
        /// </summary>
        private int timeCheck = -1;
        public UICoinSpell Spell;
        public bool GetIsCoolTiming() { return timeCheck == 1; }
        private Metadata.Spell spellMetadata;

        public void Init(Metadata.Spell spellData, int id)
        {
            index = id;
            // The spell view is created under the inherited pivot and given a Button at runtime,
            // so clicking it opens the upgrade panel for this spell.
            Spell = UIManager.Instance.Create<UICoinSpell>(pivot);
            Spell.Init(spellData, UserDataManager.Instance.GetSpellLv(spellData.Id));
            this.spellMetadata = spellData;
            var button = Spell.gameObject.AddComponent<UnityEngine.UI.Button>();
            button.onClick.AddListener(this.OnClick);
        }

        public override void RefreshUI()
        {
            base.RefreshUI();
            Spell.SetLv(UserDataManager.Instance.GetSpellLv(this.spellMetadata.Id));
            // Calls Update directly so the cooldown display is correct at once rather than on the
            // next frame.
            Update();
        }

        public void OnClick()
        {
            var panel = UIManager.Instance.Show<SpellUpgradePanel>();
            panel.Init(spellMetadata);
        }

        void Update()
        {
            if (this.spellMetadata == null)
                return;

            // The stored value is a tick count, and 0 means no cooldown. The subtraction below
            // uses ticks only, so the value must be on the same UTC basis as DateTime.UtcNow.
            var time = UserDataManager.Instance.GetSpellCoolTime(this.spellMetadata.Id);
            if (time == 0)
            {
                timeCheck = 0;
                LeftTimeObject.SetActive(false);
                return;
            }

            var coolTime = new DateTime(time);
            var timeSpan = coolTime - DateTime.UtcNow;

            if (timeSpan < new TimeSpan(0, 0, 0, 0))
            {
                timeCheck = 0;
                LeftTimeObject.SetActive(false);
            }
            else
            {
                timeCheck = 1;
                LeftTimeObject.SetActive(true);
            }
            TimeText.text = Text.GetDDayString(coolTime, TimeTextType.D_H_M_S);
        }
    }
}

/*
 * Shows the chosen character on the left side of the pirate management screen, with its Spine
 * figure and its PirateInfo panel. Init stores the card, looks up the card's training slot and the
 * main panel, then fills both views. OnSkinBtn hides the figure while SkinListPanel is open.
 * ConfirmSkin shows the figure again, rebuilds it, and refreshes the right-side info tab.
 */
using UnityEngine;
using Data;
using Schema.Data;
using UnityEngine.UI;

namespace UI.PiratesManage
{
    public class LeftCurrentCharacterTap : ChildPanel {
        [SerializeField] Transform explainTextTransform;
        [SerializeField] PirateInfo pirateInfo;

        public Card data;
        public Card virtualData;
        SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingSlotData;

        [SerializeField]
        public SpineCharacterForUI SpineCharacterForUI;
        PiratesManagePanel mainPanel;

        /// <summary>
        /// A null card returns early and leaves the previous state as it was. The virtualData field
        /// is cleared; the vitualData argument only chooses which card pirateInfo shows.
        /// </summary>
        public void Init(Card data, Card vitualData = null)
        {
            if (data == null)
            {
                return;
            }

            this.data = data;
            this.virtualData = null;
            // trainingSlotData is set to its default when the card has no training slot.
            UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(data.schemadata.UID, out trainingSlotData);
            UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel);

            SpineCharacterForUI.Init(data);
            this.SpineCharacterForUI.gameObject.SetActive(true);
            // The explanation text is moved back to local y 0 on each Init.
            Vector3 pos = explainTextTransform.localPosition;
            pos.y = 0;
            explainTextTransform.localPosition = pos;

            if (vitualData != null)
            {
                pirateInfo.Init(vitualData);
            }
            else
            {
                pirateInfo.Init(data);
            }
            RefreshUI();
        }

        public void Clear()
        {
        }

        public override void RefreshUI()
        {
            if (this.SpineCharacterForUI != null)
            {
                this.SpineCharacterForUI.Init(data);
            }

            pirateInfo.Refresh();
        }

        void Update()
        {
            if (virtualData == null)
            {
                return;
            }
        }

        /// <summary>
        /// Refreshes this card's row in the right list by its UID, so Init must already have set
        /// data and mainPanel.
        /// </summary>
        public override void OnPreState()
        {
            mainPanel.rightCharacterListTap.RefreshSlot(data.schemadata.UID);
        }

        public void OnSkinBtn()
        {
            var popup = UIManager.Instance.Show<SkinListPanel>();
            popup.Init(this.data, this);

            this.SpineCharacterForUI.gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes OnSkinBtn: the figure is shown again and rebuilt from the card so a newly chosen
        /// skin appears.
        /// </summary>
        public void ConfirmSkin()
        {
            this.SpineCharacterForUI.gameObject.SetActive(true);
            this.SpineCharacterForUI.Init(this.data);
            this.RefreshUI();
            this.mainPanel.rightCharacterInfoTap.RefreshUI();
        }

        public void SetSpineActive(bool value)
        {
            this.SpineCharacterForUI.gameObject.SetActive(value);
        }
    }
}

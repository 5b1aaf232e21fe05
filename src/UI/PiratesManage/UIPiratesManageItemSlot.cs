/*
 * List slot for one item coin in the manage panel. Init caches the panel, its item list and the
 * mark spot transforms, then places status marks. In this slot the only mark is the boarding mark,
 * marks[0], which is centered among the odd spots. Select attaches a red or purple selecter object
 * under the list's selecter parent, and Deselect destroys it. CheckIsInParent compares the slot's
 * size and unscaled position, cached in Awake, against a visible rectangle and shows or hides the
 * coin image when that visibility changes.
 */
using UnityEngine;
using UnityEngine.UI;

using Schema;
using Enums;

using Metadata;

using Galrolio;
using Message.Module.Port;

using Util;


namespace UI.PiratesManage
{
    public class UIPiratesManageItemSlot : UICoinItemSlot
    {
        [SerializeField]
        private SyncPosition selecterPurplePrefap;
        [SerializeField]
        private SyncPosition selecterRedPrefap;
        private SyncPosition selecter;
        [SerializeField]
        private SyncPosition[] marks;
        [SerializeField]
        private Transform oddMarkSpotParent;
        private Transform[] oddMarkSpotGroup;
        [SerializeField]
        private Transform evenMarkSpotParent;
        private Transform[] evenMarkSpotGroup;
        /// <summary>
        /// Set to false only by Unable; starts as true.
        /// </summary>
        private bool isSlotEnabled = true;

        private PiratesManagePanel mainPanel;
        private RightItemListTap listTap;
        public bool isSelected = false;


        
        public enum SelecterType
        {
            Red,
            Purple,
        }

        public void Unable()
        {
            isSlotEnabled = false;

            this.Coin.UIOff();
        }

        public RectTransform rectTransform;
        /// <summary>
        /// Caches the half width and half height of the rect and the inverse of the world scale for
        /// CheckIsInParent. The scale is read once here, so scale changes after Awake are not
        /// reflected.
        /// </summary>
        private void Awake()
        {
            rectTransform = transform as RectTransform;

            calcedRectValue.x = rectTransform.rect.width * 0.5f;
            calcedRectValue.y = rectTransform.rect.height * 0.5f;

            calcedScaleValue.x = 1 / (transform.lossyScale.x);
            calcedScaleValue.y = 1 / (transform.lossyScale.y);
        }

        public bool IsCoinInMaskRect = false;
        Vector2 calcedRectValue;
        Vector2 calcedScaleValue;

        /// <summary>
        /// Both spot arrays are collected before RefreshSlotOnly, because RefreshMasks passes them
        /// to SetMaskPos. If a training slot is registered under this item's UID, its data is
        /// handed to the coin.
        /// </summary>
        public override void Init(Data.Item data, bool isLoaded = true)
        {
            mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
            listTap = mainPanel.rightItemListTap;

            oddMarkSpotGroup = oddMarkSpotParent.GetComponentsInChildren<Transform>();
            evenMarkSpotGroup = evenMarkSpotParent.GetComponentsInChildren<Transform>();

            base.Init(data, isLoaded);
            RefreshSlotOnly();
            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> OutData;
            if (UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(data.schemadata.UID, out OutData))
                this.Coin.SetTrainingData(OutData.Data);


        }

        public override void RefreshUI()
        {
            base.RefreshUI();
            RefreshSlotOnly();
        }

        /// <summary>
        /// Clears the selection flag on every refresh; the selecter object is not touched here.
        /// </summary>
        private void RefreshSlotOnly()
        {
            RefreshMasks();
            isSelected = false;
           

        }

        /// <summary>
        /// Every mark is hidden first, then the boarding mark is turned on when the UID is in
        /// BoardingCharacterDatas. The counter can therefore only be 0 or 1, so only the odd spot
        /// group is ever used, and a count of 0 leaves all marks hidden.
        /// </summary>
        private void RefreshMasks()
        {
            foreach (SyncPosition mark in marks)
                mark.gameObject.SetActive(false);
            int maskCounter = 0;

            if (UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(Data.schemadata.UID))
            {
                marks[0].gameObject.SetActive(true);
                maskCounter++;
            }
            if (maskCounter == 0)
                return;

            
            if (maskCounter % 2 == 1)
                SetMaskPos(oddMarkSpotGroup, maskCounter);
            else
                SetMaskPos(evenMarkSpotGroup, maskCounter);
        }

        /// <summary>
        /// GetComponentsInChildren also returns the parent itself at index 0, hence the +1. With a
        /// parent and 3 spots, Length is 4, so one mark starts at (4-1)/2+1 = 2, the middle spot.
        /// Active marks take consecutive spots in the order of the marks array.
        /// </summary>
        private void SetMaskPos(Transform[] Group, int maskCounter)
        {
            int index = (Group.Length - maskCounter) / 2 + 1;
            foreach (SyncPosition mark in marks)
            {
                if (!mark.gameObject.activeSelf)
                    continue;
                
                mark.Init(Group[index].gameObject, true);
                index++;
            }
        }

        public void OnClickButton()
        {
            mainPanel.OnSlotSelected(this);
        }

        public void Deselect()
        {
            this.isSelected = false;
            if (selecter != null)
                GameObject.Destroy(selecter.gameObject);
        }

        /// <summary>
        /// Calling Deselect first keeps at most one selecter per slot. Sibling index 0 puts the new
        /// selecter first under SelecterParent, which Unity UI draws behind its later siblings.
        /// </summary>
        private void RedSelect()
        {
            Deselect();
            selecter = GameObject.Instantiate(selecterRedPrefap);
            selecter.transform.SetParent(mainPanel.rightItemListTap.SelecterParent, false);
            selecter.Init(gameObject, false);
            selecter.transform.SetSiblingIndex(0);
            isSelected = true;
        }

        private void PupleSelect()
        {
            Deselect();
            selecter = GameObject.Instantiate(selecterPurplePrefap);
            selecter.transform.SetParent(mainPanel.rightItemListTap.SelecterParent, false);
            selecter.Init(gameObject, false);
            selecter.transform.SetSiblingIndex(0);
            isSelected = true;
        }

        /// <summary>
        /// The selecter's colour is the only difference between the two choices; both set
        /// isSelected to true.
        /// </summary>
        public void Select(SelecterType selecterType)
        {
            switch (selecterType)
            {
                case SelecterType.Purple:
                    PupleSelect();
                    break;
                case SelecterType.Red:
                    RedSelect();
                    break;
            }
        }

        private void OnCulling(bool isCulled)
        {
            pivot.gameObject.SetActive(!isCulled);
        }

        /// <summary>
        /// Treats the slot as a box centered on its unscaled position and tests it for overlap with
        /// min and max. For example, with a half width of 50, position x 120 and max x 60, 120 - 50
        /// = 70 &gt; 60, so the slot is outside. The method returns true when the visibility flips,
        /// or when the slot is still inside, and false only when it stays outside. The coin image
        /// is toggled only when the visibility flips.
        /// </summary>
        public bool CheckIsInParent(Vector2 min, Vector2 max)
        {
            Vector2 position;

            bool isInMaskRect = true;

            position.x = transform.position.x * calcedScaleValue.x;
            position.y = transform.position.y * calcedScaleValue.y;

            if (position.x - calcedRectValue.x > max.x
                || position.x + calcedRectValue.x < min.x
                || position.y - calcedRectValue.y > max.y
                || position.y + calcedRectValue.y < min.y)
            {
                isInMaskRect = false;
            }

            if (IsCoinInMaskRect != isInMaskRect)
            {
                IsCoinInMaskRect = isInMaskRect;
                Coin.image.gameObject.SetActive(IsCoinInMaskRect);
                return true;
            }
            else return isInMaskRect;
        }
    }
}

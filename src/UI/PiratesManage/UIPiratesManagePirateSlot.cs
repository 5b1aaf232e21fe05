/*
 * List slot for one pirate coin in the manage panel. Init caches the panel, its character list and
 * the mark spot transforms, then shows the favorite mark and up to two status marks. The status
 * marks are boarded (marks[0]) or in a preset (marks[2]), plus training (marks[1]), centered among
 * the odd or even spots. Select attaches a red or purple selecter under the character list's
 * selecter parent, and a refresh keeps that selection. CheckIsInParent uses the size and inverse
 * scale cached in Awake to show or hide the character and weapon images when the slot enters or
 * leaves a visible rectangle.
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
    public class UIPiratesManagePirateSlot : UICoinSlot
    {

        public enum SelecterType
        {
            Red,
            Purple,
        }

        [SerializeField]
        private SyncPosition selecterPurplePrefap;
        [SerializeField]
        private SyncPosition selecterRedPrefap;
        private SyncPosition selecter;
        public bool isSelected = false;
        [SerializeField]
        private GameObject favoriteMark;
        [SerializeField]
        private SyncPosition[] marks;
        [SerializeField]
        public Transform SlotTransform;
        [SerializeField]
        private Transform oddMarkSpotParent;
        private Transform[] oddMarkSpotGroup;
        [SerializeField]
        private Transform evenMarkSpotParent;
        private Transform[] evenMarkSpotGroup;

        private PiratesManagePanel mainPanel;
        private RightCharacterListTap listTap;
        /// <summary>
        /// Set to true when the pirate is boarded or in a preset; the code shown never sets it back
        /// to false.
        /// </summary>
        public bool isBoardedOrPreseted = false;

        /// <summary>
        /// Caches the half width and half height of the rect and the inverse of the world scale.
        /// They are read only once, so CheckIsInParent does not see later scale changes.
        /// </summary>
        private void Awake()
        {
            rectTransform = transform as RectTransform;

            calcedRectValue.x = rectTransform.rect.width * 0.5f;
            calcedRectValue.y = rectTransform.rect.height * 0.5f;

            calcedScaleValue.x = 1 / (transform.lossyScale.x);
            calcedScaleValue.y = 1 / (transform.lossyScale.y);
        }
        public RectTransform rectTransform = null;
        public bool IsCoinInMaskRect = false;
        Vector2 calcedRectValue;
        Vector2 calcedScaleValue;
        /// <summary>
        /// The spot arrays must be filled before RefreshSlotOnly, because RefreshMasks passes them
        /// to SetMaskPos. A training slot registered under the pirate's UID supplies the coin's
        /// training data.
        /// </summary>
        public override void Init(Data.Card data)
        {
            mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
            listTap = mainPanel.rightCharacterListTap;
            
            oddMarkSpotGroup = oddMarkSpotParent.GetComponentsInChildren<Transform>();
            evenMarkSpotGroup = evenMarkSpotParent.GetComponentsInChildren<Transform>();

            base.Init(data);
            RefreshSlotOnly();
            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> OutData;
            if(UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(data.schemadata.UID, out OutData))
                this.Coin.SetTrainingData(OutData.Data);
        }

        public override void RefreshUI()
        {
            base.RefreshUI();
            RefreshSlotOnly();
        }

        /// <summary>
        /// Unlike the item slot, a refresh keeps an existing selection. Only an unselected slot
        /// goes through Deselect, which destroys any leftover selecter.
        /// </summary>
        private void RefreshSlotOnly()
        {
            RefreshMasks();
            if (isSelected)
            {
                return;
            }
            else
            {
                Deselect();
            }
        }

        /// <summary>
        /// Boarding is checked before preset membership, so a pirate that is both shows only the
        /// boarded mark. Training adds a second mark, so the count ranges from 0 to 2. For example,
        /// boarded and training gives 2 and uses the even group, while training alone gives 1 and
        /// uses the odd group.
        /// </summary>
        private void RefreshMasks()
        {
            favoriteMark.SetActive(Coin.Data.schemadata.Favorite);
            foreach (SyncPosition mark in marks)
                mark.gameObject.SetActive(false);
            int maskCounter = 0;

            if (UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(Data.schemadata.UID))
            {
                marks[0].gameObject.SetActive(true);
                isBoardedOrPreseted = true;
                maskCounter++;
            }
            else if (UserDataManager.Instance.IsInPreset(Data.schemadata.UID))
            {
                marks[2].gameObject.SetActive(true);
                isBoardedOrPreseted = true;
                maskCounter++;
            }

            if (UserDataManager.Instance.TraningSlotDatasByCharacterId.ContainsKey(Data.schemadata.UID))
            {
                marks[1].gameObject.SetActive(true);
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
        /// Index 0 of each group is the parent itself, hence the +1. With a parent and 4 even
        /// spots, Length is 5, so two marks start at (5-2)/2+1 = 2 and fill spots 2 and 3, the
        /// middle pair. Marks are placed in the order of the marks array, so marks[1] comes before
        /// marks[2].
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
        /// Any current selecter is removed first, so a slot never holds two. The new one is
        /// parented under the character list's SelecterParent at sibling index 0, which Unity UI
        /// draws behind the later siblings.
        /// </summary>
        private void RedSelect()
        {
            Deselect();
            selecter = GameObject.Instantiate(selecterRedPrefap);
            selecter.transform.SetParent(mainPanel.rightCharacterListTap.SelecterParent, false);
            selecter.Init(gameObject, false);
            selecter.transform.SetSiblingIndex(0);
            isSelected = true;
        }

        private void PupleSelect()
        {
            Deselect();
            selecter = GameObject.Instantiate(selecterPurplePrefap);
            selecter.transform.SetParent(mainPanel.rightCharacterListTap.SelecterParent, false);
            selecter.Init(gameObject, false);
            selecter.transform.SetSiblingIndex(0);
            isSelected = true;
        }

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

        /// <summary>
        /// Hides the coin's pivot while the slot is culled and shows it otherwise.
        /// </summary>
        public void OnCulling(bool isCulled)
        {
            pivot.gameObject.SetActive(!isCulled);
        }

        /// <summary>
        /// Uses the same box overlap test as the item slot, with the half size and inverse scale
        /// cached in Awake. When visibility flips, both the character and the weapon images are
        /// toggled and true is returned. Otherwise the method returns whether the slot is inside,
        /// so false means it stayed outside.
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
                Coin.characterImage.gameObject.SetActive(IsCoinInMaskRect);
                Coin.weaponImage.gameObject.SetActive(IsCoinInMaskRect);
                return true;
            }
            else return isInMaskRect;
        }
    }
}

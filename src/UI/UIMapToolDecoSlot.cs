/*
 * A slot for one ship decoration in the map tool list. SetMetadata shows its price and currency
 * icon, and RefreshUI shows how many unplaced copies the player has. A click places a new deco at
 * the screen centre and closes the list.
 */
using UnityEngine;
using Data;
using Metadata;
using Scene;

namespace UI
{
    public class UIMapToolDecoSlot : UI {

        [SerializeField]
        private int tableId;

        [SerializeField]
        private GameObject newLabel;

        [SerializeField]
        private UnityEngine.UI.Image mapObjectImage;

        [SerializeField]
        private UIImageText countImageText;
        [SerializeField]
        private UIImageText priceImageText;

        [SerializeField]
        private GameObject GoldImg;
        [SerializeField]
        private GameObject CashImg;

        ShipDeco metadata;

        public void SetMetadata(ShipDeco m)
        {
            metadata = m;
            tableId = m.Id;

            if(m.Currency == Enums.Common.Currency.Cash)
            {
                GoldImg.SetActive(false);
                CashImg.SetActive(true);
            }
            else
            {
                GoldImg.SetActive(true);
                CashImg.SetActive(false);
            }

            priceImageText.SetNum(m.Price);

            RefreshUI();
        }

        void Awake()
        {
            // Each slot puts the map tool scene into deco create mode as soon as it wakes.
            MapToolScene.Instance.SceneState = MapToolScene.SceneStateType.CreateMode;
            MapToolScene.Instance.curCreateType = MapToolScene.CreateType.Deco;
        }

        public override void RefreshUI()
        {
            base.RefreshUI();

            int count = UserDataManager.Instance.GetDecoCount(tableId);
            int boardingCount = UserDataManager.Instance.GetBoardingDecoCount(tableId);

            // Owned minus placed on the ship; for example, 5 owned with 2 aboard shows 3.
            countImageText.SetNum(count - boardingCount);
        }

        public void OnClick()
        {
            // 0 means SetMetadata has not run.
            if (tableId == 0) return;

            MapToolPrepareObj.MapToolObj type = MapToolPrepareObj.MapToolObj.Deco;

            // Decos are prepared at level 1 with no unique id.
            MapToolScene.Instance.PrepareObject(tableId, type, 1, 0);
            MapToolScene.Instance.PrepareObjectCenterPos();

            UIManager.Instance.Hide<MapToolDecoListPanel>();

            int count = UserDataManager.Instance.GetDecoCount(tableId);
            int boardingCount = UserDataManager.Instance.GetBoardingDecoCount(tableId);

            // With no spare copy left, the move UI is given the deco's currency and price.
            if (count - boardingCount <= 0)
            {
                UIObjectMove objectMoveUI = UIManager.Instance.Get<UIObjectMove>();

                objectMoveUI.OnPirceText(metadata.Currency, metadata.Price);
            }
        }
    }
}

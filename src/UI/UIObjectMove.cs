/*
 * Controls the panel for placing an object in the map tool. It switches between confirm and cancel
 * buttons by scene mode, shows a price, confirms or buys the placement, mirrors the object and
 * drags it over the scene. Dragging raycasts the mouse into the scene and moves the prepared
 * object by the change in hit point. A drag starts either from the drag callbacks or when Update
 * sees a press on the object's box collider.
 */
using UnityEngine;
using Scene;
using Message.Module.Shop;

namespace UI
{
    [UIManager.UIAtt("UIObjectMove")]
    public class UIObjectMove : MonoBehaviour
    {
        [SerializeField]
        private GameObject Button_Cancel;

        [SerializeField]
        private GameObject Button_Keep;

        [SerializeField]
        private GameObject Button_Reverse;

        [SerializeField]
        private GameObject Button_Information;

        [SerializeField]
        private GameObject Button_Captine;

        [SerializeField]
        private GameObject mySize;

        //////////////  price  /////////////////
        [SerializeField]
        private GameObject Cash;

        [SerializeField]
        private UIImageText CashImgText;

        [SerializeField]
        private GameObject Gold;

        [SerializeField]
        private UIImageText GoldImgText;

        Enums.Common.Currency CurrencyState = Enums.Common.Currency.None;
        /// <summary>
        /// Stores the currency for OnOkButtonClick and activates only the matching price display.
        /// Nothing here deactivates the other display, and currencies other than Cash and Gold show
        /// no price.
        /// </summary>
        public void OnPirceText(Enums.Common.Currency currency, int price)
        {
            this.CurrencyState = currency;
            if (currency == Enums.Common.Currency.Cash)
            {
                Cash.SetActive(true);
                CashImgText.SetNum(price);
            }
            else if (currency == Enums.Common.Currency.Gold)
            {
                Gold.SetActive(true);
                GoldImgText.SetNum(price);
            }
        }

        public void Show()
        {
            // In create mode only the cancel button shows; in any other state only the keep button
            // shows.
            if (MapToolScene.Instance.SceneState == MapToolScene.SceneStateType.CreateMode)
            {
                this.ButtonChangeCancel();
            }
            else
            {
                this.ButtonChangeKeep();
            }
            
        }

        public void SetMySize(Vector3 scale)
        {
        }

        /// <summary>
        /// 선택한 캐릭터의 정보창을 보여준다.
        /// </summary>
        public void ButtonCharacter()
        {
            UIManager.Instance.Show<UIObjectInfo>();
        }

        /// <summary>
        /// 결정하기 버튼(UI)
        /// </summary>
        public void ButtonChangeKeep()
        {
            Button_Keep.SetActive(true);
            Button_Cancel.SetActive(false);
        }

        /// <summary>
        /// 취소하기 버튼(UI)
        /// </summary>
        public void ButtonChangeCancel()
        {
            Button_Keep.SetActive(false);
            Button_Cancel.SetActive(true);
        }

        public void ButtonReverse()
        {
            Button_Reverse.SetActive(true);
        }

        public void OnOkButtonClick()
        {
            // Without user level data, the placement is confirmed with no purchase step.
            if (UserDataManager.Instance.UserLevelData == null)
            {
                MapToolScene.Instance.Confirm();
                return;
            }

            if (CurrencyState == Enums.Common.Currency.None)
            {
                MapToolScene.Instance.Confirm();
            }
            else
            {
                // A priced placement sends a BuyDecoration request with the prepared object's id,
                // but only for decorations. Any other create type does nothing here, and the scene
                // is not confirmed.
                if (MapToolScene.Instance.curCreateType == MapToolScene.CreateType.Deco)
                {
                    Galrolio.Network.Write(new Message.Module.Shop.BuyDecoration
                    {
                        Id = MapToolScene.Instance.GetPrepareObj().GetID()
                    });
                }
            }
        }
        public void OnCancelButtonClick()
        {
            MapToolScene.Instance.Cancel();
        }

        public void OnInformation()
        {
            MapToolScene.Instance.Information();
        }

        public void OnCaptine()
        {
            // The UID is read before Confirm and then used to change the captain.
            int uid = MapToolScene.Instance.GetPrepareObj().GetUID();
            MapToolScene.Instance.Confirm();
            MapToolScene.Instance.GetMyShip().ChangeCaptain(uid);

        }

        [SerializeField]
        Vector3 lastmousePos = Vector3.zero;
        /// <summary>
        /// Records the scene point under the mouse as the drag anchor; if the ray hits nothing, the
        /// previous anchor is kept.
        /// </summary>
        void CalcLastPos()
        {
            Ray ray =  CameraManager.GetMainCamera().ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            if ( UnityEngine.Physics.Raycast(ray, out raycastHit) )
            {
                lastmousePos= raycastHit.point;
            }
            
        }
        /// <summary>
        /// 선택이동을 드래그한다.
        /// </summary>
        public void OnMoveDrag()
        {
            var obj = MapToolScene.Instance.GetPrepareObj();
            Ray ray = CameraManager.GetMainCamera().ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            // If the ray misses, the object and the tracked position stay as they are for this step.
            if (UnityEngine.Physics.Raycast(ray, out raycastHit))
            {
                if (raycastHit.collider.gameObject == null) return;
            }
            else return;
            isDrag = true;

            // Moves by the change in hit point since the last step. For example, anchor (1,0,2)
            // and hit (3,0,2) give Move((2,0,0)).
            obj.Move(-(lastmousePos - raycastHit.point) );

            lastmousePos = raycastHit.point;

        }

        public void OnMoveBeginDrag()
        {
            CalcLastPos();
        }

        public void OnMoveEndDrag()
        {
            isDrag = false;
        }

        public void OnReverse()
        {
           var prepareObj = MapToolScene.Instance.GetPrepareObj().GetObject();
            // Negating the x scale mirrors the object, and a second call restores it.
            prepareObj.transform.localScale = new Vector3(
                -prepareObj.transform.localScale.x
                , prepareObj.transform.localScale.y
                , prepareObj.transform.localScale.z
                );
           
        }

    public bool GetForcedDrag() { return forcedDrag; }

        public void ForcedDragBegin()
        {
            forcedDrag = true;
            CalcLastPos();
        }
        bool forcedDrag = false;

        bool isDrag = false;
        void Update()
        {
            // A forced drag follows the mouse every frame until the left button is released.
            if ( forcedDrag )
            {
                OnMoveDrag();
                if ( Input.GetMouseButtonUp(0) )
                {
                    forcedDrag = false;
                    OnMoveEndDrag();
                }
            }
            else
                if (isDrag == false && Input.GetMouseButtonDown(0) )
            {
                // On a fresh press with no drag running, a forced drag starts only if the ray hits
                // the prepared object's box collider.
                var obj = MapToolScene.Instance.GetPrepareObj();
                Ray ray = CameraManager.GetMainCamera().ScreenPointToRay(Input.mousePosition);
                RaycastHit raycastHit;
                if (UnityEngine.Physics.Raycast(ray, out raycastHit))
                {
                    if (raycastHit.collider.gameObject == obj.collider_Box) ForcedDragBegin();
                }
            }
        }
    }
}

/*
 * An icon for one mast or yard type in the map tool list. RefreshCount shows how many are on the
 * ship against the type's limit and blocks creation at the limit. A click places a new one at the
 * screen centre. Dragging upward from the icon places one under the pointer and starts moving it.
 */
using UnityEngine;
using Metadata;
using Scene;

namespace UI
{
    [UIManager.UIAtt("InPortPanel")]
    public class UIMapToolMastYardIcon : UI {

        [SerializeField]
        private int tableId;

        [SerializeField]
        private UnityEngine.UI.Text Text;

        private Vector3 startMouse;
        private bool isPressed;

        /// <summary>
        /// Cleared by RefreshCount at the limit; stays true until RefreshCount has run.
        /// </summary>
        private bool createPossible = true;

        public void OnClick()
        {
            if (tableId == 0) return;

            if (createPossible == false) return;

            MastConfig mastConfig = TableDataManager.GetMetadata<MastConfig>(tableId);

            // MastConfig's Type chooses whether a mast or a yard is prepared, in both cases at
            // level 1.
            if (Enums.ShipObj.MastType.Mast == mastConfig.Type)
            {
                MapToolScene.Instance.PrepareObject(tableId, MapToolPrepareObj.MapToolObj.Mast, 1, 0);
            }
            else
            {
                MapToolScene.Instance.PrepareObject(tableId, MapToolPrepareObj.MapToolObj.Yard, 1, 0);
            }

            MapToolScene.Instance.PrepareObjectCenterPos();

            UIManager.Instance.Get<MapToolYardMastListPanel>().Close();
        }

        public void RefreshCount()
        {
            if (tableId == 0) return;

            createPossible = true;

            MastConfig mastConfig = TableDataManager.GetMetadata<MastConfig>(tableId);

            int count = MapToolScene.Instance.GetMyShip().GetMastYardCount(tableId);

            Text.text = count.ToString() + " / " + mastConfig.Count.ToString();

            Text.color = new Color(0.8f, 0.6f, 0f);

            // For example, 2 placed with a limit of 2 turns the text red and blocks creation.
            if(count >= mastConfig.Count)
            {
                Text.color = Color.red;

                createPossible = false;
            }
        }

        void Update()
        {
            PressUpdate();
        }

        void PressUpdate()
        {
            if (!isPressed) return;
            // Screen y grows upward, so this is true once the pointer has moved more than 10
            // pixels up from where the press began.
            if ((startMouse - Input.mousePosition).y < -10)
            {

                // Cleared first so the drag fires once per press, even when creation is blocked.
                isPressed = false;
                if (createPossible == false) return;

                // OnClick prepares the object and closes the list; the object is then moved to the
                // pointer and the move UI is made to start dragging it.
                OnClick();

                MapToolScene.Instance.PrepareObjectMousePos();

                UIObjectMove _panel;
                if (UIManager.Instance.TryGetPanel<UIObjectMove>(out _panel))
                {
                    _panel.ForcedDragBegin();
                }
            }
        }

        public void PointDown()
        {
            isPressed = true;

            startMouse = Input.mousePosition;
        }

        public void PointUp()
        {
            isPressed = false;
        }

        public void PointExit()
        {
            isPressed = false;
        }
    }
}

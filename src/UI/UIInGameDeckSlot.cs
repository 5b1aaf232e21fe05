/*
 * Deck slot for one character in battle. It finds the InGameDeckPanel, creates a selection marker
 * under that panel which follows this slot, and loads the character onto the current ship's cannon
 * on click. Update keeps the marker in step with the cannon, or in Colosseum and Arena with the
 * picked card, and turns a press held for 0.4 seconds into the panel's simple info. The pointer
 * methods share isPressed and pressCounter with Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// UI에 있는 단일 캐릭터 UI슬롯에 들어가는 스크립트
    /// </summary>
    public class UIInGameDeckSlot : UICoinSlot
    {
        public Character Character;

        /// <summary>
        /// Looked up from UIManager by Awake and by both Init overloads when still null; if the
        /// lookup fails, Init returns without showing anything.
        /// </summary>
        private InGameDeckPanel inGameDeckPanel;

        private bool isPressed;

        private float pressCounter;

        [SerializeField]
        private Util.SyncPosition selectedPrefap;

        private Util.SyncPosition selected;

        public void SetSlotName(string name)
        {
            pivot.name = name;
        }

        void Awake()
        {
            //패널 설정
            if (inGameDeckPanel == null)
            {
                UIManager.Instance.TryGetPanel<InGameDeckPanel>(out inGameDeckPanel);
            }

            if (inGameDeckPanel == null)
            {
                return;
            }

            //출력
            selected = Instantiate(selectedPrefap);
            // The marker is parented under the panel's DeckSelecterParent rather than under this
            // slot, follows this slot through Init(gameObject), and becomes that parent's first
            // child.
            selected.transform.SetParent(inGameDeckPanel.DeckSelecterParent, false);            
            selected.Init(gameObject);
            selected.transform.SetSiblingIndex(0);

        }
        public void Init(Character character)
        {
            // The Character is kept even when the panel lookup fails, since OnClick and Update use
            // it with the cannon.
            this.Character = character;

            //패널 설정
            if (inGameDeckPanel == null)
            {
                UIManager.Instance.TryGetPanel<InGameDeckPanel>(out inGameDeckPanel);
            }

            if (inGameDeckPanel == null)
            {
                return;
            }

            //출력
            base.Init(character.Data);
        }

        //기존것에 스킬창과 레어에 대한 연출 추가
        public override void Init(Data.Card Data)
        {
            //패널 설정
            if (inGameDeckPanel == null)
            {
                UIManager.Instance.TryGetPanel<InGameDeckPanel>(out inGameDeckPanel);
            }

            if (inGameDeckPanel == null)
            {
                return;
            }

            //이하는 transform 익스텐드 매서드가 연관될 수 있음.
            base.Init(Data);

            if(selected == null)
            {
                return;
            }
            
            // A freshly set card starts with its marker hidden; OnEnable, OnClick and Update show
            // it again.
            selected.gameObject.SetActive(false);

        }

        /// <summary>
        /// 클릭했을 경우 배에 배치하시오.
        /// </summary>
        public void OnClick()
        {
            HighlightPanel hPanel = null;
            // While the scroll view is dragging, a click counts only if a HighlightPanel is open;
            // otherwise it is ignored.
            if (inGameDeckPanel.ScrollRect.IsDrag)
            {
                if (!UIManager.Instance.TryGetPanel<HighlightPanel>(out hPanel))
                {
                    return;
                }
            }

            if (selected == null)
            {
                return;
            }

            // The marker is shown before the ship check, so it appears even when there is no
            // current ship.
            selected.gameObject.SetActive(true);

            if (inGameDeckPanel.CurrentShip == null)
            {
                return;
            }

            CharacterCannon cannon = inGameDeckPanel.CurrentShip.CharacterCannon;

            // Changing a cannon that already holds characters is refused while BlockCannonChange
            // is above zero; an empty cannon ignores that block.
            if (cannon.GetSelectedCharacterSize() > 0)
            {
                //접근불가
                if (inGameDeckPanel.BlockCannonChange > 0)
                {
                    return;
                }
            }

            cannon.MsgLoadCharacter(Character);           
            if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Auto) //대포선택 모드가 자동일 땐 물에 닿는 슬롯을 클릭시 적이 우측을 보도록...
            {
                Camera camera = CameraManager.Instance.CameraGO;
                ShipMap targetShip = Scene.InGameScene.Instance.enemyShip;
                Vector3 pos = targetShip.transform.position;

                // The point checked lies a quarter of the enemy ship's length left of it: a ship
                // at x 100 with length 20 gives 95, and if that is off screen a LookMovingLine
                // camera event is registered.
                pos.x = targetShip.transform.position.x - (targetShip.GetShipLength() * 0.5f) * 0.5f;

                if (Util.Camera.IsPosOnCameraInside(camera, pos) == false)
                {
                    CameraEvent.LookMovingLine cameraEvent = new CameraEvent.LookMovingLine();
                    cameraEvent.Init();
                    CameraManager.Instance.RegistCameraEvent(cameraEvent);
                }
            }
        }

        void OnEnable()
        {
            // The marker is hidden only when a different card is picked; with no picked card it is
            // shown.
            if(Scene.InGameScene.Instance.GetPickMyCard() != null &&
                Scene.InGameScene.Instance.GetPickMyCard().GetUID() != Data.schemadata.UID)
            {
                selected.gameObject.SetActive(false);
            }
            else
            {
                selected.gameObject.SetActive(true);
            }
        }

        void OnDisable()
        {
            selected.gameObject.SetActive(false);
        }

        void Update()
        {
            if (isPressed)
            {
                if (inGameDeckPanel.ScrollRect.IsDrag)
                {
                    return;
                }
                // Time counts only while the scroll view is not dragging; once 0.4 seconds add up,
                // the press is consumed and the simple info opens once.
                pressCounter += Time.deltaTime;

                if (pressCounter < 0.4f)
                {
                    return;
                }

                isPressed = false;
                inGameDeckPanel.ShowSimpleInfo(Coin.Data);
            }

            // With a current ship, the marker tracks whether the cannon holds this character;
            // without one, only Colosseum and Arena track the picked card, and other modes leave
            // the marker as it is.
            if (inGameDeckPanel.CurrentShip != null)
            {
                CharacterCannon cannon = inGameDeckPanel.CurrentShip.CharacterCannon;
                if (selected == null)
                {
                    return;
                }

                if (!cannon.IsContainCharacter(Character))
                {
                    selected.gameObject.SetActive(false);
                }
                else
                {
                    selected.gameObject.SetActive(true);
                }
            }
            else if(Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum || Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Arena)//Pvp모드일때만사용
            {
                if (selected == null)
                {
                    return;
                }

                if (Scene.InGameScene.Instance.GetPickMyCard() != null && 
                    Scene.InGameScene.Instance.GetPickMyCard().GetUID() != Data.schemadata.UID)
                {
                    selected.gameObject.SetActive(false);
                }
                else
                {
                    selected.gameObject.SetActive(true);
                }
            }
        }

        public void PointDown()
        {
            // Presses are ignored while info is already open; PointEnter then switches the info to
            // the slot under the pointer instead.
            if (inGameDeckPanel.IsOpendInfo)
            {
                return;
            }

            isPressed = true;
            pressCounter = 0f;
        }

        public void PointUp()
        {
            isPressed = false;
            pressCounter = 0;
            // Releasing hides the simple info whether it was opened by a long press or by
            // PointEnter.
            inGameDeckPanel.HideSimpleInfo();
        }

        public void PointEnter()
        {
            if (!inGameDeckPanel.IsOpendInfo)
            {
                return;
            }
            inGameDeckPanel.ShowSimpleInfo(Coin.Data);
        }

        public void PointExit()
        {
            // Leaving the slot cancels a pending long press without hiding the info.
            pressCounter = 0;
            isPressed = false;
        }

    }
}

/*
 * A character card slot in the map tool's character list that handles tap, long press and drag-out
 * to put a character on the ship. A tap or an upward drag out of the slot loads the character's
 * resources in a coroutine, then places it, records it as boarding, closes the list and hides this
 * slot. Holding for 0.4 seconds shows a quick info view through the list panel, and while that
 * view is open, entering other slots switches the view to them. The pointer handlers fetch the
 * list panel lazily from UIManager, and several flags carry state between pointer events and the
 * per-frame Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using Metadata;
using Scene;
using Enums;

namespace UI
{
    public class UIMapToolCoinSlot : UICoinSlot
    {
        [SerializeField]
        private GameObject slot;

        /// <summary>
        /// Looked up from UIManager on first use by OnClick or a pointer handler; PressUpdate
        /// relies on PointDown having set it, since only PointDown sets isPressed.
        /// </summary>
        MapToolCharacterListPanel listPanel;


        [SerializeField]
        private Transform topTransform;

        /// <summary>
        /// Set by PointDown and cleared by PointUp or PointExit; drives the hold timer.
        /// </summary>
        bool isPressed;

        float pressCounter;

        /// <summary>
        /// Becomes true once the hold has shown the info view, so the view is shown only once per
        /// press.
        /// </summary>
        bool simpleInfo;

        private Vector3 startMouse;

        /// <summary>
        /// Set when a press ends while the info view is open, so the click that follows is
        /// swallowed; Update clears it every frame.
        /// </summary>
        private bool lockSelect = false;

        public override void Init(Data.Card data)
        {
            base.Init(data);

            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> train;

            // Attaches the character's training slot data when one exists for its UID.
            if (UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(Coin.Data.schemadata.UID, out train))
            {
                Coin.SetTrainingData(train.Data);
            }
        }

        public void SetName(string name)
        {
            slot.name = name;
        }

        public void OnClick()
        {
            if(listPanel == null)
            {
                listPanel = UIManager.Instance.Get<MapToolCharacterListPanel>();
            }

            if (!listPanel.isOpen) return;

            SimpleCardInfoPanel simleCardInfoPanel;
            // Nothing is selected while the info view or a SimpleCardInfoPanel is open.
            if (listPanel.IsOpendInfo || UIManager.Instance.TryGetPanel<SimpleCardInfoPanel>(out simleCardInfoPanel))
            {
                return;
            }

            if (lockSelect)
            {
                lockSelect = false;

                return;
            }

            // A click that ends a list scroll is ignored.
            if (listPanel.scrollRect.IsDrag) return;

            // Boarding is capped by the current ship's PiratesLimit. For example, with a limit of
            // 5 and 5 aboard, a fade message is shown instead.
            if (UserDataManager.Instance.BoardingCharacterDatas.Count >= UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.PiratesLimit)
            {
                FadeTextPanel panel = UIManager.Instance.Show<FadeTextPanel>();
                panel.Init(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 90)));

                return;
            }

            base.StopCoroutine("ShowCharacter");
            base.StartCoroutine(ShowCharacter(Coin.Data));
        }

        /// <summary>
        /// Starts loading the card's resources and checks IsDone at each frame end, so placement
        /// waits until loading finishes.
        /// </summary>
        IEnumerator ShowCharacter(Data.Card card)
        {
            ResourceManagerNew.Instance.Load(card, true);

            while (!ResourceManagerNew.Instance.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            CharacterButtonCallback();
        }

        void CharacterButtonCallback()
        {
            // Places the character by its UID at the screen centre, then adds it to the boarding
            // data only when it is found among the player's characters.
            MapToolScene.Instance.PrepareObject(0, MapToolPrepareObj.MapToolObj.Character, 0, Coin.Data.schemadata.UID);
            MapToolScene.Instance.PrepareObjectCenterPos();

            SchemaDataMatch<Schema.Data.Character, Data.Card> card;

            if (UserDataManager.Instance.CharacterDatas.TryGetValue(Coin.Schemadata.UID, out card))
            {
                if(card != null)
                {
                    UserDataManager.Instance.BoardingCharacterDatas.Add(Coin.Schemadata.UID, card);
                }
            }

            // The slot hides itself because its character is now aboard, and the list's boarding
            // count is then refreshed.
            listPanel.Close();
            gameObject.SetActive(false);

            listPanel.RefreshBordingCount();
        }

        public void OnCulling(bool isCulled)
        {
            Util.Debug.LogWarning(isCulled);

            // Culling hides only the pivot, not this object, so Update keeps running.
            pivot.gameObject.SetActive(!isCulled);
        }

        void Update()
        {
            lockSelect = false;

            PressUpdate();
        }

        void PressUpdate()
        {
            if (!isPressed) return;

            // A scroll in progress pauses the hold timer without resetting it.
            if (listPanel.scrollRect.IsDrag) return;

            pressCounter += Time.deltaTime;

            // Fires after 0.4 seconds of holding, about 24 frames at 60 fps.
            if(pressCounter >= 0.4f)
            {
                if (!simpleInfo)
                {
                    listPanel.ShowSimpleInfo(Coin.Data);
                }

                simpleInfo = true;
            }
        }

        public void PointDown()
        {
            if (listPanel == null)
            {
                listPanel = UIManager.Instance.Get<MapToolCharacterListPanel>();
            }

            if (listPanel.IsOpendInfo)
            {
                return;
            }

            // Presses are ignored while the info view is open, so a hold cannot open a second
            // view.
            simpleInfo = false;

            isPressed = true;
            pressCounter = 0.0f;

            startMouse = Input.mousePosition;
        }

        public void PointUp()
        {
            if (listPanel == null)
            {
                listPanel = UIManager.Instance.Get<MapToolCharacterListPanel>();
            }

            if (listPanel.IsOpendInfo)
            {
                lockSelect = true;
            }

            isPressed = false;
            pressCounter = 0.0f;

            listPanel.HideSimpleInfo();
        }

        public void PointEnter()
        {
            if (listPanel == null)
            {
                listPanel = UIManager.Instance.Get<MapToolCharacterListPanel>();
            }

            if (!listPanel.IsOpendInfo)
            {
                return;
            }


            // While the info view is open, sliding onto another slot shows that slot's character.
            listPanel.ShowSimpleInfo(Coin.Data);
        }

        public void PointExit()
        {
            // Only a press that leaves the slot counts as a drag-out.
            if (!isPressed) return;

            pressCounter = 0.0f;
            isPressed = false;

            HighlightPanel panel;
            if (UIManager.Instance.TryGetPanel<HighlightPanel>(out panel))
            {
                return;
            }

            // Continues only when the pointer is above the slot's top edge in screen space,
            // meaning it left upward; leaving sideways or downward just cancels the press.
            if (UIManager.Instance.UICamera.WorldToScreenPoint(topTransform.position).y >= Input.mousePosition.y)
            {
                return;
            }

            if (UserDataManager.Instance.BoardingCharacterDatas.Count >= UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.PiratesLimit)
            {
                FadeTextPanel fadePanel = UIManager.Instance.Show<FadeTextPanel>();
                fadePanel.Init(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 90)));

                return;
            }

            // Does the same load-and-place as a tap, then moves the prepared object to the pointer
            // and makes the move UI start dragging it.
            base.StopCoroutine("ShowCharacter");
            base.StartCoroutine(ShowCharacter(Coin.Data));

            MapToolScene.Instance.PrepareObjectMousePos();

            UIObjectMove moveUI;
            if (UIManager.Instance.TryGetPanel<UIObjectMove>(out moveUI))
            {
                moveUI.ForcedDragBegin();
            }

            listPanel.HideSimpleInfo();

            isPressed = false;
        }

    }
}

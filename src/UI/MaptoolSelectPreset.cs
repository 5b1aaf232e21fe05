/*
 * Places a marker over the selected preset deck and switches decks on demand. Inside the map tool
 * the live ship is saved before the switch. Elsewhere a deck with no characters is refused and the
 * previous deck is restored.
 */
using System;
using UnityEngine;

using Scene;
using Util;
using Schema;

namespace UI
{
    public class MaptoolSelectPreset : UI
    {
        [SerializeField]
        private GameObject Selected;

        [SerializeField]
        private GameObject[] DeckSlots;

        /// <summary>
        /// Hides the selector for user level 4 or below. The marker is still positioned afterwards.
        /// </summary>
        void Awake()
        {
            if (UserDataManager.Instance.UserLevel <= 4)
            {
                gameObject.SetActive(false);
            }

            // Preset slots are 1-based and DeckSlots is 0-based, so slot 2 maps to index 1.
            int CurrentPreset = UserDataManager.Instance.SelectedPresetSlot - 1;
            Util.Debug.Log("CurPreset : " + CurrentPreset);
            Selected.transform.position = DeckSlots[CurrentPreset].transform.position;
        }

        /// <summary>
        /// deckNum is 0-based. Each branch converts it to slot deckNum + 1 before calling
        /// SeletPreset.
        /// </summary>
        public void Select(int deckNum)
        {
            if (MapToolScene.Instance != null)
            {
                //backup preset
                Schema.Data.Preset backup = MapToolScene.Instance.GetMyShip().SaveShipNetwork();
                backup.Slot = UserDataManager.Instance.SelectedPresetSlot;
                UserDataManager.Instance.SetPreset(UserDataManager.Instance.SelectedPresetSlot, backup);

                UserDataManager.Instance.SeletPreset(deckNum + 1);
                UserDataManager.Instance.SelectedPresetSlot = deckNum + 1;

                UIManager.Instance.Show<MiniWaitPanel>();
                MapToolScene.Instance.PresetChange();                
            }
            else
            {
                // Remembered so the previous deck can be reselected if the new one has no
                // characters.
                int OldDeck = UserDataManager.Instance.SelectedPresetSlot;

                if (!UserDataManager.Instance.SeletPreset(deckNum + 1))
                {
                    UIPopup UIpopUp = UIManager.Instance.Create<UIPopup>();
                    global::UI.Popup.DefualtPopupStyle UIstyle = UIpopUp.Init(UIPopup.PopupStyle.CommonOk);
                    UIstyle.SetText(0, Enums.TextCategory.System, 446);
                    return;
                }

                // Both refusals show System text 446. This branch also restores OldDeck.
                if (UserDataManager.Instance.ShipDeployData.AllCharacters.Count <= 0)
                {
                    UIPopup popUp = UIManager.Instance.Create<UIPopup>();
                    global::UI.Popup.DefualtPopupStyle style = popUp.Init(UIPopup.PopupStyle.CommonOk);
                    style.SetText(0, Enums.TextCategory.System, 446);
                    UserDataManager.Instance.SeletPreset(OldDeck); //원상태.
                    return;
                }
            }

            // Reached only when the switch went through, so the marker moves only on success.
            Selected.transform.position = DeckSlots[deckNum].transform.position;
        }
    }
}

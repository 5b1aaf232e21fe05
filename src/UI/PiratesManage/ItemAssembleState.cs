/*
 * Sends a request to assemble an item from its pieces and updates the list when the reply arrives.
 * TryPieceAssemble writes an AssembleCard message and registers OnReciveMessege as the manage
 * panel's network callback. That callback reads a Result from the panel's MessegeData, adds the
 * new card or item to the matching right-hand list, and then either removes the piece slot and
 * closes the info panel or refreshes both.
 */
using Util;

using UnityEngine;

using UI.Popup;

using Galrolio;
using Schema;
using Metadata;
using Enums;

using Message.Module.Port;
using UnityEngine.UI;

namespace UI.PiratesManage
{
    public class ItemAssembleState : BaseState
    {
        /// <summary>
        /// Reply payload read from PiratesManagePanel.MessegeData. AddedCard holds either a
        /// Data.Card or a Data.Item, and its type decides which right-hand list gets the new slot.
        /// PieceItem is the piece stack used for the assembly.
        /// </summary>
        public struct Result
        {
            public object AddedCard;
            public Data.Item PieceItem;
        }

        public static void TryPieceAssemble(Data.Item itemData)
        {
            var message = new AssembleCard()
            {
                Id = itemData.pieceMetadata.Id,
            };

            Galrolio.Network.Write<AssembleCard> (message, true);

            PiratesManagePanel uiInst = null;
            if (UIManager.Instance.TryGetPanel<PiratesManagePanel> (out uiInst))
            {
                // When the manage panel is not open, no callback is registered, so this class
                // applies no UI update for the reply.
                uiInst.NetworkCalback = OnReciveMessege;
            }
        }

        private static void OnReciveMessege()
        {
            PiratesManagePanel MainPanel = null;
            if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out MainPanel))
                return;
            // Any MessegeData that is not a Result, including null, is ignored, which leaves both
            // lists untouched.
            if (!(MainPanel.MessegeData is Result))
                return;
            Result PieceResult = (Result)MainPanel.MessegeData;

            if (PieceResult.AddedCard is Data.Card)
                MainPanel.rightCharacterListTap.AddSlot(PieceResult.AddedCard as Data.Card, false);
            else if (PieceResult.AddedCard is Data.Item)
                MainPanel.rightItemListTap.AddSlot(PieceResult.AddedCard as Data.Item, false);

            int remainCount = PieceResult.PieceItem.schemadata.Count;
            // With zero or fewer pieces left, the flow ends by removing the piece slot and hiding
            // the info panel. Any positive count keeps both and refreshes them instead.
            if (remainCount <= 0)
            {
                MainPanel.rightItemListTap.RemoveSlot(PieceResult.PieceItem.schemadata.UID);
                UIManager.Instance.Hide<SimpleCardInfoPanel>();
                return;
            }

            SimpleCardInfoPanel panel = null;
            if(UIManager.Instance.TryGetPanel<SimpleCardInfoPanel>(out panel))
            {
                panel.RefreshUI();
            }
            MainPanel.rightItemListTap.RefreshSlot(PieceResult.PieceItem.schemadata.UID);

        }
    }
}

/*
 * Draws one collection entry as a pirate coin or an item coin under pivot, calls UIOff on it when
 * the entry is not yet collected, and opens the matching info panel on click. Init stores the card
 * metadata and the collected flag; RefreshUI then resolves piece cards to their origin card to
 * choose which kind of coin to draw.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;
using Enums;
using static UIManager;

namespace UI
{
    public class CollectionPanelSlot : UI
    {
        [SerializeField]
        private Transform pivot;

        [SerializeField]
        private GameObject reverceMark;

        public UICoin2D PirateCoin;
        private Data.Card pirateData;
        public UICoinItem ItemCoin;
        private Data.Item ItemData;
        public Metadata.Card Metadata;

        public bool IsCollected;

        public void Init(Metadata.Card metadata, bool isCollected)
        {
            IsCollected = isCollected;
            Metadata = metadata;

            RefreshUI();
        }

        public override void RefreshUI()
        {
            Metadata.Card curMetadata;

            // A piece is drawn with the coin kind of the card it comes from, while the generated
            // data still uses the piece's own id.
            if (Metadata.CharType == CardMeta.CardType.Piece)
            {
                curMetadata = global::Metadata.Card.GetPieceOriginMetadata(Metadata);
            }
            else
            {
                curMetadata = Metadata;
            }

            if (curMetadata.CharType == CardMeta.CardType.Pirate)
            {
                // Builds client-side card data from the metadata id with fixed arguments 1 and 0;
                // each call creates a new coin under pivot.
                pirateData = Data.Card.GenerateDataWithSchemaData(Metadata.Id, 1, 0);

                PirateCoin = UIManager.Instance.Create<UICoin2D>(pivot);
                PirateCoin.Init(pirateData, true);

                if (!IsCollected)
                    PirateCoin.UIOff();
            }
            else
            {
                ItemData = Data.Item.GenerateDataWithSchemaData(Metadata.Id, -1, -1, null);

                ItemCoin = UIManager.Instance.Create<UICoinItem>(pivot);
                ItemCoin.Init(ItemData, true);

                if (!IsCollected)
                    ItemCoin.UIOff();
            }

            // Only pirate entries, not pieces, get the mark: it is shown when the entry is
            // collected but the player does not own that pirate.
            if (Metadata.CharType == CardMeta.CardType.Pirate)
                reverceMark.gameObject.SetActive(IsCollected && !UserDataManager.Instance.IsHavePirate(Metadata.Id));
        }

        private void OnLoad()
        {
            // Recreates the coin from data cached by an earlier RefreshUI, and does nothing if
            // neither has been built.
            if (pirateData != null)
            {
                PirateCoin = UIManager.Instance.Create<UICoin2D>(pivot);
                PirateCoin.Init(pirateData, true);

                if (!IsCollected)
                    PirateCoin.UIOff();
            }
            else if (ItemData != null)
            {
                ItemCoin = UIManager.Instance.Create<UICoinItem>(pivot);
                ItemCoin.Init(ItemData, true);

                if (!IsCollected)
                    ItemCoin.UIOff();
            }
        }

        public void OnClick()
        {
            // An item coin takes priority; a pirate coin also offers the collection revive button,
            // but only when the entry is collected.
            if (ItemCoin != null)
            {
                UIManager.Instance.Show<SimpleCardInfoPanel>().Init(ItemCoin.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            }
            else if (PirateCoin != null)
            {
                var panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
                panel.InitClientPirate(PirateCoin.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);

                if (!IsCollected)
                    return;

                panel.ActivateCollectionReviveButton();
            }
        }

        public void OnCulling(bool isCulling)
        {
            pivot.gameObject.SetActive(!isCulling);
        }
    }
}

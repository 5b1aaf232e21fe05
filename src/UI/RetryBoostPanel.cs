/*
 * Fills a reward preview panel from one of three sources: a box's reward array, the globally saved
 * premium pack list, or the platinum pack metadata table. Each init method sets the header from a
 * system text entry, shows Onebtn, hides Twobtn, and places one icon per entry under the matching
 * listPos slot. Each icon gets a runtime Button that opens its information view. OnRetryBoost
 * shows a waiting panel and sends a retry boost request, while closing plays an animation before
 * the panel is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UIManager;
using Message.Module;
using Enums;

namespace UI
{
    [UIAtt("RetryBoostPanel")]
    public class RetryBoostPanel : MonoBehaviour
    {
        /// <summary>
        /// Parent transforms for the icons, indexed by reward position, so entry i always lands in
        /// slot i.
        /// </summary>
        [SerializeField]
        GameObject[] listPos;
        [SerializeField]
        Text text;
        [SerializeField]
        GameObject Onebtn;
        [SerializeField]
        GameObject Twobtn;
        [SerializeField]
        Material grayScale;

        [SerializeField]
        GameObject SelecterPrefab;

        List<GameObject> listSelect = new List<GameObject>();

        public void OnClickClose()
        {
            // Close is passed as the callback so that hiding happens after the close animation
            // rather than cutting it off.
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        void Close()
        {
            Instance.Hide<RetryBoostPanel>();
        }

        public void OnRetryBoost()
        {
            // The wait panel is shown before the request is written.
            Instance.Show<NetworkPreWaitPanel>();
            Message.Module.Shop.RetryBoost request = new Message.Module.Shop.RetryBoost();
            Galrolio.Network.Write<Message.Module.Shop.RetryBoost>(request, true);
        }

        public void InitViewShopPackage(Metadata.BoxItem box)
        {   
            Onebtn.SetActive(true);
            Twobtn.SetActive(false);
            text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 617)).GetText();
            // Walks exactly ten positions, so box.Reward and listPos need at least ten entries
            // each; a zero id or an id with no card metadata leaves that slot empty.
            for (int i = 0; i < 10; i++)
            {
                if (box.Reward[i] == 0)
                    continue;

                Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(box.Reward[i]);

                if (card == null)
                    continue;

                // CharType 0 is built as Card data shown with UICoin2D; every other type is built
                // as Item data shown with UICoinItem.
                if ((int)card.CharType == 0)
                {
                    Data.Card selectCard = Data.Card.GenerateDataWithSchemaData(card.Id,1, 0);
                    UICoin2D selectCoinUi = Instance.Create<UICoin2D>(listPos[i].transform);
                    selectCoinUi.Init(selectCard, true);
                    selectCoinUi.LoadAsset();
                    // The Button is added at runtime, so the created icon becomes clickable and
                    // opens its own information view.
                    Button selectBtn = selectCoinUi.gameObject.AddComponent<Button>();
                    selectBtn.onClick.AddListener(selectCoinUi.OnClickInformation);
                }
                else 
                {
                    Data.Item selectItem = Data.Item.GenerateDataWithSchemaData(card.Id,1, -1, null);
                    UICoinItem selectItemUi = Instance.Create<UICoinItem>(listPos[i].transform);
                    selectItemUi.Init(selectItem, true);
                    selectItemUi.LoadAsset();
                    Button selectBtn = selectItemUi.gameObject.AddComponent<Button>();
                    selectBtn.onClick.AddListener(selectItemUi.OnClickInformation);
                }
            }
        }

        public void InitViewPack()
        {
            Onebtn.SetActive(true);
            Twobtn.SetActive(false);
            text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 272)).GetText();
            // i counts placed icons and picks the next listPos slot in list order.
            int i = 0;
            foreach(int cardId in GlobalSave.Instance.listPremiumPack)
            {
                if(i > 10)
                    return;

                UICoin2D selectCoinUi = Instance.Create<UICoin2D>(listPos[i].transform);
                Data.Card selectCard = Data.Card.GenerateDataWithSchemaData(cardId,1, 0);
                selectCoinUi.Init(selectCard, true);
                selectCoinUi.LoadAsset();
                Button selectBtn = selectCoinUi.gameObject.AddComponent<Button>();
                selectBtn.onClick.AddListener(selectCoinUi.OnClickInformation);
                i++;

            }
        }

        public void InitViewPlatinumPack()
        {
            Onebtn.SetActive(true);
            Twobtn.SetActive(false);
            text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 802)).GetText();
            int i = 0;
            // Entries are placed in the order the metadata table returns them, each shown as a
            // card at level 1.
            var list = TableDataManager.GetMetadatas<Metadata.PlatinumPack>();
            foreach(Metadata.PlatinumPack item in list)
            {
                if (i > 10)
                    return;

                UICoin2D selectCoinUi = Instance.Create<UICoin2D>(listPos[i].transform);
                Data.Card selectCard = Data.Card.GenerateDataWithSchemaData(item.Card.Id,1, 0);
                selectCoinUi.Init(selectCard, true);
                selectCoinUi.LoadAsset();
                Button selectBtn = selectCoinUi.gameObject.AddComponent<Button>();
                selectBtn.onClick.AddListener(selectCoinUi.OnClickInformation);
                i++;

            }
        }
    }
}

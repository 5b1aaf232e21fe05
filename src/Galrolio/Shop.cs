using Engine.Framework;
using Message.Module.Shop;
using UI;

namespace Galrolio
{
    /// <summary>
    /// Replies to shop purchases; each hides the wait panel its request showed before checking
    /// the result.
    /// </summary>
    public class Shop : Schema.Module.Shop
    {
        protected override void OnBoost(Notifier notifier, Boost msg)
        {
            // The wait panel is hidden before the result check, so it goes away on failure too.
            UIManager.Instance.Hide<NetworkPreWaitPanel>();
            if (msg.Result != Boost.ErrorCode.Success)
            {
                // A failed reply changes nothing and shows nothing.
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            // The server's list replaces the local one outright.
            GlobalSave.Instance.listRetryBoost = msg.RetryBoosts;
            // The last argument is true only while retries remain.
            UIManager.Instance.Show<PirateCoinOpenPanel>().Init(msg.Characters, false, msg.RetryBoosts.Count > 0);
            ColosseumInfoPanel.OnRecieveBoostMessege();
        }

        protected override void OnRetryBoost(Notifier notifier, RetryBoost msg)
        {
            UIManager.Instance.Hide<NetworkPreWaitPanel>();
            if (msg.Result != RetryBoost.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            GlobalSave.Instance.listRetryBoost = msg.RetryBoosts;
            PirateCoinOpenPanel panel;
            // The panel is refreshed only if it is open. Currency and the retry list are updated
            // either way.
            if (UIManager.Instance.TryGetPanel(out panel))
            {
                panel.DoRefreshPremium(msg.Character);
            }
        }

        protected override void OnBuyShopItem(Notifier notifier, BuyShopItem msg)
        {
            UIManager.Instance.Hide<NetworkPreWaitPanel>();
            if (msg.Result != BuyShopItem.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            Metadata.Shop shop = TableDataManager.GetMetadata<Metadata.Shop>(msg.Id);
            // Only these two shop types grow storage, by shop.Amount. An id with no metadata skips
            // both branches.
            if (shop != null && shop.Type == Enums.Common.Shop.PirateInventory)
            {
                UserDataManager.Instance.PirateStoageSize += shop.Amount;
            }
            else if (shop != null && shop.Type == Enums.Common.Shop.ItemInventory)
            {
                UserDataManager.Instance.ItemStoageSize += shop.Amount;
            }
            if (msg.Characters.Count > 0)
            {
                UIManager.Instance.Show<PirateCoinOpenPanel>().Init(msg.Characters);
            }
        }

        /// <summary>
        /// A paid decoration is placed only once the server has taken the price.
        /// </summary>
        protected override void OnBuyDecoration(Notifier notifier, BuyDecoration msg)
        {
            if (msg.Result != BuyDecoration.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            Scene.MapToolScene.Instance.Confirm();
        }

        /// <summary>
        /// The paid rename: the new name and what the jewels came to once the price was taken.
        /// </summary>
        protected override void OnChangeName(Notifier notifier, ChangeName msg)
        {
            if (msg.Result != ChangeName.ErrorCode.Success)
            {
                return;
            }
            // The name is set before OnRefreshUserName so the refresh reads the new one.
            UserDataManager.Instance.UserName = msg.Name;
            UserDataManager.Instance.SetCurrency(msg.Currency);
            UserDataManager.Instance.OnRefreshUserName();
        }

        protected override void OnReviveCollection(Notifier notifier, ReviveCollection msg)
        {
            if (msg.Result != ReviveCollection.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            // The revived character is added only after the currency is updated.
            UserDataManager.Instance.AddCard(msg.Character);
        }

        /// <summary>
        /// A verified receipt is consumed at the store; the request's infos come back with the
        /// reply.
        /// </summary>
        protected override void OnPurchaseItem(Notifier notifier, PurchaseItem msg)
        {
            UIManager.Instance.Hide<NetworkPreWaitPanel>();
            if (msg.Result != PurchaseItem.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            foreach (var info in msg.Infos)
            {
                // Only infos keyed "SKU" are consumed, one Consume per such entry.
                if (info.Key == "SKU")
                {
                    IAPManager.Instance.Consume(info.Value);
                }
            }
            if (msg.Characters.Count > 0)
            {
                UIManager.Instance.Show<PirateCoinOpenPanel>().Init(msg.Characters);
            }
        }
    }
}

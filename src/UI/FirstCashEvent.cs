using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The first-purchase offer with the time it has left; the button opens the cash shop.
    /// </summary>
    [UIManager.UIAtt("FirstCashEvent")]
    public class FirstCashEvent : UI
    {
        [SerializeField]
        private Text remainTime;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        void Update()
        {
            System.TimeSpan left = GlobalSave.Instance.FirstPurchaseExpire - System.DateTime.UtcNow;
            // Past the expiry the clock stays at 00:00:00 instead of counting negative.
            if (left.TotalSeconds < 0)
                left = System.TimeSpan.Zero;
            // Hours are total hours, so 27 h 5 min shows as 27:05:00 instead of wrapping at a day.
            // FirstPurchaseExpire must be UTC to match UtcNow.
            remainTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }

        public void OnClickBuy()
        {
            UIManager.Instance.Show<PirateCoinShopPanel>().InitNormalShop(0, 0);
            UIManager.Instance.Hide<FirstCashEvent>();
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<FirstCashEvent>());
        }
    }
}

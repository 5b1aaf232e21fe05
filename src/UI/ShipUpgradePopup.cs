/*
 * Shows the current ship's power and accuracy levels with the price of the next level from the
 * ShipStat table. It raises either level by one for game money. Each level value is used as the
 * key of its ShipStat row, and the clicks update the ship and money through UserDataManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// 함선 파워, 명중 업그레이드 팝업.
    /// </summary>
    [UIManager.UIAtt("ShipUpgradePopup")]
    public class ShipUpgradePopup : UI
    {
        [SerializeField]
        private Text CurrentPowerText;
        [SerializeField]
        private Text MaxPowerText;
        [SerializeField]
        private Text PowerCostText;

        [SerializeField]
        private Text CurrentAccuracyText;
        [SerializeField]
        private Text MaxAccuracyText;
        [SerializeField]
        private Text AccuracyCostText;

        void Awake()
        {
            RefreshUI();
        }

        /// <summary>
        /// The same ShipStat table is read twice: once with the power level as key and once with
        /// the accuracy level. A missing row leaves that cost text unchanged.
        /// </summary>
        public override void RefreshUI()
        {
            Data.Ship CurrentShip = UserDataManager.Instance.CurrentShipMatchDatas.Data;

            CurrentPowerText.text = CurrentShip.SchemaData.PowerLevel.ToString();
            Metadata.ShipStat CurrentStat = TableDataManager.GetMetadata<Metadata.ShipStat>(CurrentShip.SchemaData.PowerLevel);
            if(CurrentStat != null)
            {
                PowerCostText.text = CurrentStat.PowerPrice.ToString();
            }

            CurrentAccuracyText.text = CurrentShip.SchemaData.AccuracyLevel.ToString();
            CurrentStat = TableDataManager.GetMetadata<Metadata.ShipStat>(CurrentShip.SchemaData.AccuracyLevel);
            if (CurrentStat != null)
            {
                AccuracyCostText.text = CurrentStat.AccuracyPrice.ToString();
            }
        }

        public void OnPowerClick()
        {
            Data.Ship CurrentShip = UserDataManager.Instance.CurrentShipMatchDatas.Data;
            Metadata.ShipStat CurrentStat = TableDataManager.GetMetadata<Metadata.ShipStat>(CurrentShip.SchemaData.PowerLevel);
            // Without a row for the current level nothing happens, so the upgrade stops wherever
            // the table ends.
            if (CurrentStat == null) return;

            int cost = CurrentStat.PowerPrice;

            // Money must be strictly greater than the cost. With 100 money, a cost of 100 is
            // refused; with 101, the level rises and 1 money is left.
            if (UserDataManager.Instance.GameMoney <= cost) return;

            CurrentShip.SetPower(CurrentShip.SchemaData.PowerLevel + 1);
            UserDataManager.Instance.SetGameMoney(UserDataManager.Instance.GameMoney - cost);
            // This popup's texts are not refreshed here.
            UserDataManager.Instance.OnRefreshShipStatData();
        }

        public void OnAccuracyClick()
        {
            Data.Ship CurrentShip = UserDataManager.Instance.CurrentShipMatchDatas.Data;
            Metadata.ShipStat CurrentStat = TableDataManager.GetMetadata<Metadata.ShipStat>(CurrentShip.SchemaData.AccuracyLevel);
            if (CurrentStat == null) return;

            int cost = CurrentStat.AccuracyPrice;

            // Uses the same strict greater-than rule as power.
            if (UserDataManager.Instance.GameMoney <= cost) return;

            CurrentShip.SetAccuracy(CurrentShip.SchemaData.AccuracyLevel + 1);
            UserDataManager.Instance.SetGameMoney(UserDataManager.Instance.GameMoney - cost);
            UserDataManager.Instance.OnRefreshShipStatData();
        }

        /// <summary>
        /// Hides this popup and shows the port panel.
        /// </summary>
        public void OnCloseClick()
        {
            UIManager.Instance.Hide<ShipUpgradePopup>();
            UIManager.Instance.Show<InPortPanel>();
        }
    }
}

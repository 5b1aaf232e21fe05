/*
 * Lets the player stage cannon upgrades for the current ship, preview them on the in-scene cannon,
 * and buy them with gold. Current levels come from the user's ship data and the Plus levels hold
 * pending steps, so each stat shows as Cur plus Plus, capped by MaxTable from the user-level
 * table. Every upgrade click or reset goes through RefreshLv, which redraws the numbers and
 * rebuilds the cannon through RefreshCannonStat. OnConfirm prices the pending steps and asks for
 * confirmation, CallBackConfirm sends the target levels to the server, and OnBackBtn restores the
 * camera saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Scene;


namespace UI
{
    [UIManager.UIAtt("CannonUpgradePanel")]
    public class CannonUpgradePanel : UI
    {
        CharacterCannon cannon;
        /// <summary>
        /// Camera position and orthographic size are captured in Start before the camera moves, so
        /// OnBackBtn can put them back.
        /// </summary>
        private Vector3 prePos;
        private float preOrtho;

        // 강화 레벨 관련
        int CurImpactLv;
        int CurPowerLv;
        int CurAccuracyLv;

        /// <summary>
        /// Pending level steps chosen in this panel and not yet sent; OnReset sets them back to
        /// zero.
        /// </summary>
        int PlusImpactLv;
        int PlusPowerLv;
        int PlusAccuracyLv;

        [SerializeField]
        private UIImageText PowerImgTxt;
        [SerializeField]
        private UIImageText PowerImgMaxTxt;
        [SerializeField]
        private UIImageText AccuracyImgTxt;
        [SerializeField]
        private UIImageText AccuracyImgMaxTxt;
        [SerializeField]
        private UIImageText ImpactImgTxt;
        [SerializeField]
        private UIImageText ImpactImgMaxTxt;
        [SerializeField]
        private GameObject PowerDetail;
        [SerializeField]
        private GameObject AccuracyDetail;
        [SerializeField]
        private GameObject ImpactDetail;
        [SerializeField]
        private UIImageText PowerDetailLv;
        [SerializeField]
        private UIImageText PowerDetailMoney;
        [SerializeField]
        private UIImageText AccuracyDetailLv;
        [SerializeField]
        private UIImageText AccuracyDetailMoney;
        [SerializeField]
        private UIImageText ImpactDetailLv;
        [SerializeField]
        private UIImageText ImpactDetailMoney;
        [SerializeField]
        private GameObject CancelButton;
        /// <summary>
        /// Highest level any stat may reach, read from the user-level row's CannonLv in Start. If
        /// that row is missing it stays 0 and every upgrade click is refused.
        /// </summary>
        int MaxTable;

        /// <summary>
        /// Builds fresh ship data from the base ship table, applies the previewed power and
        /// accuracy levels and reinitialises the scene cannon with it. It then fills Power to
        /// MaxPower so the preview shows a full cannon. It also stores the cannon reference that
        /// Start and OnBackBtn read.
        /// </summary>
        private void RefreshCannonStat()
        {
            var mapShip = Scene.MapToolScene.Instance.GetMyShip();
            this.cannon = mapShip.CharacterCannon;
            var data = Data.Ship.GenerateDataWithSchemaData(mapShip.GetBaseShipTable());

            data.SetPower(CurPowerLv + PlusPowerLv);
            data.SetAccuracy(CurAccuracyLv + PlusAccuracyLv);
            data.Refresh(0);
            mapShip.CharacterCannon.Init(data);
            cannon.Power = cannon.MaxPower;

        }

        private void Start()
        {
            Metadata.UserLevel userMeta = TableDataManager.GetMetadata<Metadata.UserLevel>(UserDataManager.Instance.UserLevel);
            if (userMeta != null)
                MaxTable = userMeta.CannonLv;

            // OnReset runs RefreshLv and through it RefreshCannonStat, which assigns cannon; the
            // camera code below reads cannon.transform, so this must come first.
            OnReset();
            RefreshCannonStat();

            #region 카메라
            // 오른쪽 보게 하고
            prePos = CameraManager.Instance.GetPos();
            preOrtho = CameraManager.Instance.CameraGO.orthographicSize;

            CameraManager.Instance.SetOrthoDestSize(15f);

            var pos = cannon.transform.position;
            pos.x += 22;
            CameraManager.Instance.SetDesirePos3(pos, 3);
            #endregion
        }

        void RefreshLv()
        {
            PowerImgTxt.SetNum(CurPowerLv + PlusPowerLv);
            AccuracyImgTxt.SetNum(CurAccuracyLv + PlusAccuracyLv);
            ImpactImgTxt.SetNum(CurImpactLv + PlusImpactLv);
            PowerImgMaxTxt.SetNum(MaxTable);
            AccuracyImgMaxTxt.SetNum(MaxTable);
            ImpactImgMaxTxt.SetNum(MaxTable);
            RefreshCannonStat();
        }

        public void OnUpgradeImpact()
        {
            // Refuses a step that would pass the cap: with Cur 3, Plus 2 and MaxTable 5, the next
            // step would reach 6, so the method returns without change.
            if (CurImpactLv + PlusImpactLv + 1 > MaxTable)
                return;

            CancelButton.SetActive(true);
            PlusImpactLv++;
            RefreshLv();

            // 강포
            ImpactDetail.SetActive(true);
            ImpactDetailLv.SetNum(PlusImpactLv);
            // The cost of the pending steps is the sum of ImpactPrice over the ShipStat rows from
            // the current level upward, one row per step: Cur 3 with Plus 2 adds rows 3 and 4.
            int sum = 0;
            for (int i = 0; i < PlusImpactLv; i++)
            {
                sum += TableDataManager.GetMetadata<Metadata.ShipStat>(CurImpactLv + i).ImpactPrice;
            }
            ImpactDetailMoney.SetNum(sum);
        }

        public void OnUpgradePower()
        {
            if (CurPowerLv + PlusPowerLv + 1 > MaxTable)
                return;

            CancelButton.SetActive(true);
            PlusPowerLv++;
            RefreshLv();

            // 공포
            PowerDetail.SetActive(true);
            PowerDetailLv.SetNum(PlusPowerLv);
            // Same summing as for impact, over PowerPrice.
            int sum = 0;
            for (int i = 0; i < PlusPowerLv; i++)
            {
                sum += TableDataManager.GetMetadata<Metadata.ShipStat>(CurPowerLv + i).PowerPrice;
            }
            PowerDetailMoney.SetNum(sum);

        }

        public void OnUpgradeAccuracy()
        {
            if (CurAccuracyLv + PlusAccuracyLv + 1 > MaxTable)
                return;

            CancelButton.SetActive(true);
            PlusAccuracyLv++;
            RefreshLv();

            // 정확도
            AccuracyDetail.SetActive(true);
            AccuracyDetailLv.SetNum(PlusAccuracyLv);
            // Same summing, over AccuracyPrice.
            int sum = 0;
            for (int i = 0; i < PlusAccuracyLv; i++)
            {
                sum += TableDataManager.GetMetadata<Metadata.ShipStat>(CurAccuracyLv + i).AccuracyPrice;
            }
            AccuracyDetailMoney.SetNum(sum);
        }

        //클릭 전 원래 레벨로
        public void OnReset()
        {
            CancelButton.SetActive(false);
            ImpactDetail.SetActive(false);
            AccuracyDetail.SetActive(false);
            PowerDetail.SetActive(false);

            // Current levels are reread from the current ship's schema data on every reset.
            CurAccuracyLv = UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.AccuracyLevel;
            CurImpactLv = UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.ImpactLevel;
            CurPowerLv = UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.PowerLevel;

            PlusImpactLv = 0;
            PlusPowerLv = 0;
            PlusAccuracyLv = 0;
            RefreshLv();
        }

        public void OnConfirm()
        {
            // The total gold cost repeats the per-stat sums shown in the detail boxes, added over
            // all three stats.
            int sum = 0;
            for (int i = 0; i < PlusAccuracyLv; i++)
            {
                sum += TableDataManager.GetMetadata<Metadata.ShipStat>(CurAccuracyLv + i).AccuracyPrice;
            }
            for (int i = 0; i < PlusPowerLv; i++)
            {
                sum += TableDataManager.GetMetadata<Metadata.ShipStat>(CurPowerLv + i).PowerPrice;
            }
            for (int i = 0; i < PlusImpactLv; i++)
            {
                sum += TableDataManager.GetMetadata<Metadata.ShipStat>(CurImpactLv + i).ImpactPrice;
            }

            var popup = UIManager.Instance.Create<UIPopup>();
            var popupStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancelResource) as global::UI.Popup.CommonOkCancelResourcePopupStyle;
            popupStyle.SetText(0, Enums.TextCategory.System, 176);  // 강화할거냐?
            popupStyle.SetPrice(Enums.Common.Currency.Gold, sum);

            // Button 0 is wired to CallBackConfirm, which sends the purchase.
            popupStyle.AddButtonEvent(0, CallBackConfirm);
        }

        /// <summary>
        /// Sends target levels, Cur plus Plus for each stat, rather than the number of added steps.
        /// </summary>
        public void CallBackConfirm()
        {
            Galrolio.Network.Write(new Message.Module.Port.UpgradeCannon()
            {
                Accuracy = CurAccuracyLv + PlusAccuracyLv,
                Impact = CurImpactLv + PlusImpactLv,
                Power = CurPowerLv + PlusPowerLv
            });
        }


        public void OnBackBtn()
        {
            CameraManager.Instance.SetOrthoDestSize(preOrtho);
            CameraManager.Instance.SetDesirePos3(prePos, 3);

            // Sets cannon Power to 1 after the preview in RefreshCannonStat filled it to MaxPower.
            this.cannon.Power = 1;
            UIManager.Instance.Hide<CannonUpgradePanel>();
            UIManager.Instance.Show<MaptoolMainPanel>();

            // Resets the resource bar to profile, gold and gem, only when a ResourcePanel exists.
            if (UIManager.Instance.TryGetPanel<ResourcePanel>(out var resourcePanel))
            {
                resourcePanel.RemoveResourcePanel(ResourcePanel.ResourceType.AllNomals);
                resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Profile);
                resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gold);
                resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.Gem);
                resourcePanel.RefreshUI();
            }
            MapToolScene.Instance.SceneState = Scene.MapToolScene.SceneStateType.Menu;
        }
    }
}

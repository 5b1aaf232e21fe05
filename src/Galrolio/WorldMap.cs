/*
 * Forwards world map messages to WorldmapScene. A region refresh rejected for an invalid seed
 * shows the InvalidRefresh popup. Otherwise the scene applies the refresh before the new currency
 * is stored.
 */
using Scene;

namespace Galrolio
{
    public class WorldMap : Schema.Module.WorldMap
    {
        public WorldMap()
        {

        }

        protected override void OnRegionInfo(Engine.Framework.Notifier notifier, Message.Module.WorldMap.RegionInfo msg)
        {
            WorldmapScene.Instance.OnRegionInfo(msg);
        }
        protected override void OnRegionRefresh(Engine.Framework.Notifier notifier, Message.Module.WorldMap.RegionRefresh msg)
        {
            // This early return skips both the scene update and the currency update, so a rejected
            // refresh changes nothing.
            if(msg.Result == Message.Module.WorldMap.RegionRefresh.ErrorCode.InvalidSeed)
            {
                UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                _style.SetText(0, global::Enums.TextCategory.System, (int)Enums.SystemString.InvalidRefresh);
                return;
            }
            WorldmapScene.Instance.OnRegionRefresh(msg);

            UserDataManager.Instance.SetCurrency(msg.Currency);
            // 리전의 시드 재설정 > 리전 갱신

        }
    }
}

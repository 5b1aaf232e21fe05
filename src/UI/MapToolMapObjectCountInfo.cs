using UnityEngine;
using Scene;

namespace UI
{
    /// <summary>
    /// Placed map objects against the ship's trap limit.
    /// </summary>
    [UIManager.UIAtt("MapToolMapObjectCountInfo")]
    public class MapToolMapObjectCountInfo : UI
    {
        [SerializeField]
        private UIImageText countImageText;
        [SerializeField]
        private UIImageText maxImageText;

        void Start()
        {
            RefreshUI();
        }

        public override void RefreshUI()
        {
            // The count is read fresh from the ship on every refresh, so a refresh after placing
            // or removing an object is enough to update it.
            countImageText.SetNum(MapToolScene.Instance.GetMyShip().GetObjectInShip().Count);
            maxImageText.SetNum(UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.TrapLimit);
        }
    }
}

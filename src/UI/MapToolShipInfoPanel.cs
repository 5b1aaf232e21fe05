using UnityEngine;
using UnityEngine.UI;
using Scene;

namespace UI
{
    /// <summary>
    /// One ship of the map tool's ship list: its picture, texts and limits. An owned ship can be
    /// taken as the base of the ship being built; back returns to the list.
    /// </summary>
    [UIManager.UIAtt("MapToolShipInfoPanel")]
    public class MapToolShipInfoPanel : UI
    {
        [SerializeField]
        private Image shipImage;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text explainText;
        [SerializeField]
        private Text piratesText;
        [SerializeField]
        private Text trapText;
        [SerializeField]
        private GameObject useButton;

        private Metadata.Ship metadata;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickBack();
        }

        public void Init(Metadata.Ship metadata)
        {
            this.metadata = metadata;
            shipImage.sprite = ResourceManagerNew.Instance.Load<Sprite>("coin_illust.unity3d", metadata.Illust);
            nameText.text = metadata.Name.GetText();
            explainText.text = metadata.Explain.GetText();
            piratesText.text = metadata.PiratesLimit.ToString();
            trapText.text = metadata.TrapLimit.ToString();
            useButton.SetActive(UserDataManager.Instance.haveShips.Contains(metadata.Id)
                && MapToolScene.Instance.GetMyShip().GetBaseShipTable() != metadata.Id);
        }

        public void OnClickUse()
        {
            MapToolScene.Instance.GetMyShip().ChangeBaseShip(metadata.Id);
            OnClickBack();
        }

        public void OnClickBack()
        {
            UIManager.Instance.Hide<MapToolShipInfoPanel>();
            UIManager.Instance.Show<MapToolShipPanel>();
        }
    }
}

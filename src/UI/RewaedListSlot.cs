/*
 * Builds a coin or item icon under its own transform from a data object and remembers that
 * object's card metadata. A click then opens SimpleCardInfoPanel, either with the metadata
 * directly or with freshly generated item data.
 */
using UnityEngine;

namespace UI
{
    public class RewaedListSlot : MonoBehaviour
    {
        object data;
        Metadata.Card metadata;

        public void Init(object data)
        {
            if (data == null)
                return;
            
            // Any non-null object that is not a Data.Card is handled as a Data.Item.
            if(data is Data.Card)
            {
                UICoin2D coin = UIManager.Instance.Create<UICoin2D>(transform);
                coin.Init(data as Data.Card, true);
                metadata = (data as Data.Card).metadata;
            }
            else
            {
                UICoinItem coin = UIManager.Instance.Create<UICoinItem>(transform);
                coin.Init(data as Data.Item, true);
                metadata = (data as Data.Item).metadata;
            }
        }

        public void OnClick()
        {
            // metadata is set only by Init with non-null data, so OnClick needs that call first.
            if((int)metadata.CharType == 0)
            {
                UIManager.Instance.Show<SimpleCardInfoPanel>().InitClientPirate(metadata, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            }
            else
            {
                Data.Item currentItem = Data.Item.GenerateDataWithSchemaData(metadata.Id, -1, -1, null);
                UIManager.Instance.Show<SimpleCardInfoPanel>().Init(currentItem, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            }
        }
    }
}

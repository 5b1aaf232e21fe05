/*
 * Lists the bosses of one region. Init creates a WarPresentSlot from the prefab for each
 * RegionEnemy record in that region and places it under listParent. Each slot is marked complete
 * when its ClearRegion record is above zero, and slots keeps the created slots. Closing plays the
 * close animation before hiding the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UI;

namespace UI
{
    [UIManager.UIAtt("WarPresentDeta")]
    public class WarPresentDeta : UI
    {
        [SerializeField]
        private GameObject listParent;
        [SerializeField]
        private UIImageText CurCount;
        [SerializeField]
        private UIImageText MaxCount;
        [SerializeField]
        private WarPresentSlot slotPrefab;


        private List<WarPresentSlot> slots = new List<WarPresentSlot>();

        public void Init(int RegionIndex)
        {

            // Both counters are set to constant values rather than taken from the records.
            CurCount.SetNum(2);
            MaxCount.SetNum(3);

            ArrayList table = TableDataManager.GetMetadatas<Metadata.RegionEnemy>();

            foreach(Metadata.RegionEnemy meta in table)
            {
                if(meta.Region != RegionIndex)
                    continue;


                WarPresentSlot temp = (WarPresentSlot)Instantiate(slotPrefab);
                if (temp == null) continue;

                // Passing false keeps the prefab's local layout values under the new parent
                // instead of keeping its world position.
                temp.transform.SetParent(listParent.transform, false);
                temp.gameObject.SetActive(true);

                bool MissonComp = false;
                int curCount = Override.Achievements.ClearRegion.Instance.GetRecord(meta.Id);
                // Any record above zero counts as complete here, while ExtensionShip's star count
                // adds only the amount above one.
                if(curCount > 0)
                {
                    MissonComp = true;
                }
                temp.Init(meta, MissonComp);

                slots.Add(temp);
            }
        }

        private void Clear()
        {
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, CallbackClose);
        }

        public void CallbackClose()
        {
            UIManager.Instance.Hide<WarPresentDeta>();
        }
    }

}

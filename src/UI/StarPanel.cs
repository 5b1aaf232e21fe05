/*
 * Lists the star-bearing enemies of one region as StarInfo entries and shows the region's earned
 * and possible star totals. Init uses the ClearRegion record for each enemy both to mark it
 * cleared and to count stars. The back button plays a close animation before hiding the panel.
 */
using UnityEngine;
using System.Collections;

namespace UI
{
    [UIManager.UIAtt("StarPanel")]
    public class StarPanel : UI
    {
        [SerializeField]
        StarInfo infoPrefab;

        [SerializeField]
        GameObject listParent;

        [SerializeField]
        Util.TableText worldName;

        [SerializeField]
        UIImageText curCnt;

        [SerializeField]
        UIImageText maxCnt;
        int region;

        System.Collections.Generic.List<StarInfo> slots = new System.Collections.Generic.List<StarInfo>();

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickBack();
        }

        public void Init(int RegionIndex)
        {
            region = RegionIndex;
            // The template stays inactive, and only its clones are shown.
            infoPrefab.gameObject.SetActive(false);
            System.Collections.ArrayList list = TableDataManager.GetMetadatas<Metadata.RegionEnemy>();
            int maxNum = 0;
            int curNum = 0;
            foreach (Metadata.RegionEnemy item in list)
            {
                if (item.Region != RegionIndex)
                {
                    continue;
                }

                if (item.PER == 0) //별과 관계없는 대상
                {
                    continue;
                }

                var starInfo = Object.Instantiate<StarInfo>(infoPrefab);
                if (starInfo == null)
                {
                    continue;
                }

                starInfo.transform.SetParent(listParent.transform, false);
                starInfo.gameObject.SetActive(true);

                bool IsClear = false;
                int cnt = Override.Achievements.ClearRegion.Instance.GetRecord(item.Id);
                // Any record above zero counts as cleared.
                if (cnt > 0)
                {
                    IsClear = true;
                }

                starInfo.Init(item, IsClear);
                slots.Add(starInfo);

                // Coin enemies get an entry but add nothing to either total. Each other enemy adds
                // 3 possible stars and its record minus one as earned stars, so records of 4, 2
                // and 0 give 9 possible and 3 + 1 + 0 = 4 earned.
                if (item.Figure != Enums.Region.FigureType.Coin)
                {
                    maxNum = maxNum + 3; //Max 3개니깐 

                    if (cnt >= 1)
                    {
                        curNum = curNum + (cnt - 1);
                    }
                }
            }
            // The title comes from the RegionName text category, keyed by the same region index.
            Metadata.Text textRegionName = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.RegionName, RegionIndex));
            worldName.Init(textRegionName);
            curCnt.SetNum(curNum);
            maxCnt.SetNum(maxNum);
        }

        public override void RefreshUI()
        {
            base.RefreshUI();
        }

        public void OnClickBack()
        {
            SyncAnimation.OnCloseAnim(gameObject, CallbackBackBtn);
        }

        public void CallbackBackBtn()
        {
            UIManager.Instance.Hide<StarPanel>();
        }

        public void GoWorldMap()
        {
            // The region index minus 1000 gives the world number, as in StarTotalInfo.GoWorld.
            // Both star panels are hidden after the jump.
            Scene.WorldmapScene.Instance.GoWorldMap((int)region - 1000);
            UIManager.Instance.Hide<StarPanel>();
            UIManager.Instance.Hide<StarTotalPanel>();
        }
    }
}

/*
 * Summary row for one world. Counts are summed through IncCnt and IncMaxCnt before Refresh shows
 * them with a fill gauge, and the row's buttons open the world's star panel or jump to the world
 * map.
 */
using UnityEngine;

public class StarTotalInfo : MonoBehaviour
{
    [SerializeField]
    UI.UIImageText curCnt;

    [SerializeField]
    UI.UIImageText maxCnt;

    [SerializeField]
    UnityEngine.UI.Image Guage;

    [SerializeField]
    Util.TableText worldName;

    int Cnt = 0;
    int MaxCnt = 0;

    Metadata.RegionEnemy region;

    public void IncCnt(int getCnt)
    {
        Cnt += getCnt;
    }

    public void IncMaxCnt(int maxCnt)
    {
        MaxCnt += maxCnt;
    }

    public void Init(Metadata.RegionEnemy meta)
    {
        region = meta;
        worldName.Init(meta.RegionName);
    }

    public void Refresh()
    {
        curCnt.SetNum(Cnt);
        maxCnt.SetNum(MaxCnt);
        // The fill is the earned fraction; for example, 12 of 30 stars gives 0.4.
        Guage.fillAmount = Cnt / (float)MaxCnt;
    }

    public void OnDetail()
    {
        UI.StarPanel panel = UIManager.Instance.Show<UI.StarPanel>();
        panel.Init(region.Region);
    }

    public void GoWorld()
    {
        // The world index is the region id minus 1000, so region 1003 opens world 3.
        Scene.WorldmapScene.Instance.GoWorldMap((int)region.Region - 1000);
        UIManager.Instance.Hide<UI.StarTotalPanel>();
    }
}

/*
 * Drives one world-map region: it asks the server for region info, retrying every two seconds
 * until a reply completes, then spawns enemy and PvP ship markers one at a time onto randomly
 * chosen anchor points. RequsetRegionInfo and Update together form the retry loop. OnRegionInfo
 * clears the old ships and starts coroutine_RegionInfo, which fills listShip and deadCnt for
 * HardFinger and WorldMapPanel to read afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Enums.Ingame;
using Message.Module.Play;
using Metadata;
using Schema.Data;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Message.Module.WorldMap;

public class WorldmapSector : MonoBehaviour
{
    /// <summary>
    /// Set from the worldmap metadata whenever a region request is sent.
    /// </summary>
    public int RegionNum;
    [SerializeField]
    private int WorldmapNum;

    /// <summary>
    /// Anchor objects whose local positions are the slots ships may occupy; each slot is used at
    /// most once per refresh.
    /// </summary>
    [SerializeField]
    public List<GameObject> listShipPos = new List<GameObject>();

    private List<WorldmapShip> listShip = new List<WorldmapShip>();

    private bool onRequestRegion;
    private bool completeRequest;
    private float requestWaitTime;
    private int deadCnt;
    private long curRefreshTime;
    private int GuildNo;
    private string GuildName;

    public int GetGuildNo()
    {
        return GuildNo;
    }

    public string GetGuildName()
    {
        return GuildName;
    }

    public int GetDeadCnt()
    {
        return deadCnt;
    }

    public List<WorldmapShip> GetListShip()
    {
        return listShip;
    }

    public long GetRefreshTime()
    {
        return curRefreshTime;
    }

    public void Init(int num)
    {
        WorldmapNum = num;
        this.name = "worldmap_" + WorldmapNum.ToString();
    }

    /// <summary>
    /// Once called, Update keeps calling this every frame; a request goes out only when no reply
    /// has completed, the two-second wait has run down and the user level is at least WorldmapNum.
    /// </summary>
    public void RequsetRegionInfo()
    {
        onRequestRegion = true;

        if (completeRequest || requestWaitTime > 0f)
        {
            return;
        }

        if (WorldmapNum > UserDataManager.Instance.UserLevel)
        {
            return;
        }

        requestWaitTime = 2f;

        Metadata.WorldMap meta = TableDataManager.GetMetadata<Metadata.WorldMap>(WorldmapNum);
        
        Message.Module.WorldMap.RegionInfo reqMsg = new Message.Module.WorldMap.RegionInfo();
        RegionNum = reqMsg.Region = meta.Region;

        Galrolio.Network.Write(reqMsg);

    }

    public void CompleteRequest()
    {
        completeRequest = true;
    }

    /// <summary>
    /// Shows the hint on the first uncleared ship in the list.
    /// </summary>
    public void HardFinger()
    {
        WorldmapShip beginShip = null;
        for (int i = 0; i < listShip.Count; i++)
        {
            if (!listShip[i].GetIsClear())
            {
                beginShip = listShip[i];
                break;
            }
        }

        if (beginShip != null)
        {
            HardFingerPanel panel = UIManager.Instance.Show<HardFingerPanel>();
            panel.transform.SetParent(beginShip.GetWsUI().transform);
            panel.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// refreshTime is counted in frames, not seconds: the loop yields once per frame and adds 1, so
    /// 30 waits 30 frames.
    /// </summary>
    private IEnumerator coroutine_RegionInfo(Schema.Data.Region regionInfo, WorldPvP pvp, float refreshTime)
    {
        deadCnt = 0;

        float time = 0f;
        while (time < refreshTime)
        {
            time++;
            yield return new WaitForEndOfFrame();
        }

        List<GameObject> TemplistShipPos = new List<GameObject>();
        foreach(GameObject pos in listShipPos)
        {
            TemplistShipPos.Add(pos);
        }

        curRefreshTime = regionInfo.RefreshTime;

        GameObject prefab_Ship = Scene.WorldmapScene.Instance.tempShipPrefab;

        // Seeding from the region's Pos makes the slot choices repeat for the same Pos.
        UnityEngine.Random.seed = (int)regionInfo.Pos;

        int ShipCnt = 0;
        foreach (var info in regionInfo.Infos)
        {
            var region = TableDataManager.GetMetadata<RegionEnemy>(info.Id);
            if (region == null)
            {
                continue;
            }

            if (TemplistShipPos.Count <= 0)
            {
                break;
            }

            // At user level 2 or below at most four enemy ships are placed: once ShipCnt reaches
            // 4, every remaining entry is skipped, cleared or not.
            if (UserDataManager.Instance.UserLevel <= 2 && ShipCnt > 3)
            {
                continue;
            }

            ShipCnt++;
            int chose = UnityEngine.Random.Range(0, TemplistShipPos.Count);

            GameObject ship = Instantiate(prefab_Ship);
            ship.transform.parent = this.transform;
            Vector3 pos = TemplistShipPos[chose].transform.localPosition;
            // Removing the chosen slot keeps two ships from sharing a position; once slots run
            // out, the remaining entries are dropped.
            TemplistShipPos.Remove(TemplistShipPos[chose]);
            ship.transform.localPosition = pos;

            WorldmapShip ws = ship.GetComponent<WorldmapShip>();
            ws.Init(region, info.Clear);
            listShip.Add(ws);

            if (info.Clear)
            {
                deadCnt += 1;
            }

            time = 0f;

            // Each spawn is followed by a five-frame pause, so ships appear one after another.
            while (time < 5f)
            {
                time++;
                yield return new WaitForEndOfFrame();
            }

        }

        // At level 2 the tutorial branches: three or more cleared enemies with no extension yet
        // load the extension tutorial, otherwise tutorial step 6 points at the first uncleared
        // ship.
        if (UserDataManager.Instance.UserLevel == 2)
        {
            if (deadCnt >= 3)
            {
                if (UserDataManager.Instance.ExtensionCount == 0)
                {
                    StageEventManager.Instance.LoadEvent("Tutorial_Extension");
                }
            }
            else
            {
                if (UserDataManager.Instance.TutorialStep == 6)
                {
                    HardFinger();
                }
            }
        }

        // PvP ships appear only from level 3, skip presets with id 0 and take whatever slots the
        // enemy ships left.
        if (pvp != null && UserDataManager.Instance.UserLevel >= 3)
        {
            foreach (var info in pvp.Infos)
            {
                if (TemplistShipPos.Count <= 0)
                {
                    break;
                }

                if (info.Preset.Id == 0)
                {
                    continue;
                }

                int chose = UnityEngine.Random.Range(0, TemplistShipPos.Count);

                GameObject ship = Instantiate(prefab_Ship);
                ship.transform.parent = this.transform;
                Vector3 pos = TemplistShipPos[chose].transform.localPosition;
                TemplistShipPos.Remove(TemplistShipPos[chose]);
                ship.transform.localPosition = pos;

                WorldmapShip ws = ship.GetComponent<WorldmapShip>();
                ws.InitPvp(info);
                listShip.Add(ws);

                if (info.Clear > 0)
                {
                    deadCnt += 1;
                }

                time = 0f;

                while(time < 5f)
                {
                    time++;
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        WorldMapPanel wsPanel;
        if (UIManager.Instance.TryGetPanel<WorldMapPanel>(out wsPanel))
        {
            // The panel is updated only when it is showing this sector's worldmap.
            if (wsPanel.GetCurWorldmapNum() == WorldmapNum)
            {
                wsPanel.SetDeadEnemyCount(this.GetDeadCnt());
                wsPanel.SetGuildName(GuildName, GetGuildNo());
            }
        }
    }

    public void OnRegionInfo(Schema.Data.Region regionInfo, WorldPvP pvp, float refreshTime = 0f)
    {
        // Old ships are faded and their UI destroyed before the new set is built; listShip is
        // emptied, so counts start from zero.
        DestroyShip();

        // Marks the request complete here as well, so a reply that arrives without CompleteRequest
        // still stops the retry loop.
        completeRequest = true;
        StartCoroutine(coroutine_RegionInfo(regionInfo, pvp, refreshTime));

        GuildNo = regionInfo.GuildNo;
        GuildName = regionInfo.GuildName;
        
    }

    private void DestroyShip()
    {
        foreach (var ship in listShip)
        {
            ship.FadeOut();
            ship.DestroyUI();
        }

        listShip.Clear();
    }

    public void RefreshShip()
    {
        Metadata.WorldMap meta = TableDataManager.GetMetadata<Metadata.WorldMap>(WorldmapNum);

        RegionRefresh reqMsg = new RegionRefresh();
        // Sent without the wait timer or the level check used by RequsetRegionInfo.
        reqMsg.Region = meta.Region;

        Galrolio.Network.Write(reqMsg);
    }


    // Update is called once per frame
    void Update()
    {
        if (onRequestRegion)
        {
            // Counting down here and retrying in RequsetRegionInfo gives at most one request every
            // two seconds.
            requestWaitTime -= Time.deltaTime;
            RequsetRegionInfo();
        }
    }
}

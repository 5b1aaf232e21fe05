/*
 * Draws one boss entry of a region list and opens its rewards on click. Init hides every
 * background, name tab and ship image. It then shows only the background and name tab chosen by
 * the record's Type and the ship image chosen by its Figure, and fills in the name, level and
 * clear mark. An uncleared entry gets the grayScale material on its child Images, after which
 * reward images are set back to the default material so they stay in colour. OnClick shows
 * RewardListPanel with the record's RewardList when there is one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Enums;

using UI;

public class WarPresentSlot : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> listBg;

    [SerializeField]
    private List<GameObject> listNameTap;

    [SerializeField]
    private UIImageText Level;

    // 각 보상 이미지
    [SerializeField]
    private List<GameObject> listReward;

    [SerializeField]
    private GameObject Clear;

    [SerializeField]
    private Util.TableText NameText;

    // 각 함선 이미지
    [SerializeField]
    private List<GameObject> listShipImg;

    [SerializeField]
    private Material grayScale;


    private Metadata.RegionEnemy regionEnemy;

    public void Init(Metadata.RegionEnemy table, bool IsClear)
    {
        regionEnemy = table;

        foreach (GameObject temp in listBg)
        {
            temp.SetActive(false);
        }

        foreach (GameObject temp in listNameTap)
        {
            temp.SetActive(false);
        }

        foreach (GameObject temp in listShipImg)
        {
            temp.SetActive(false);
        }

        // The enum values serve directly as list indexes, so each list needs an entry for every
        // Type or Figure value used.
        listBg[(int)table.Type].SetActive(true);
        listNameTap[(int)table.Type].SetActive(true);
        listShipImg[(int)table.Figure].SetActive(true);

        this.NameText.Init(table.mName);
        Clear.SetActive(IsClear);
        Level.SetNum(table.Level);

        
        if(!IsClear)
        {
            // Without includeInactive, the ship images hidden above are skipped and keep their
            // material.
            Image[] temp1 = this.gameObject.transform.GetComponentsInChildren<Image>();
            foreach(Image temp2 in temp1)
            {
                temp2.material = grayScale;
            }

            foreach (GameObject temp in listReward)
            {
                Image img = temp.GetComponent<Image>();
                if (img != null)
                {
                    // This runs after the grey pass, so a null material puts reward images back on
                    // the default UI material.
                    img.material = null;
                }
            }
            
        }
    }

    public void OnClick()
    {
        Metadata.RewardList reward = null;
        // Before Init the record is null, and the click does nothing.
        if (regionEnemy != null)
        {
            reward = regionEnemy.RewardList;
        }

        if (reward == null)
        {
            return;
        }
        UIManager.Instance.Show<RewardListPanel>().Init(reward);
    }
}

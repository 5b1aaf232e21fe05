/*
 * Shows one guide entry's icon and, when its button is pressed, opens the matching screen and
 * starts a stage event. One Init overload takes an achievement and records its Type, and the other
 * takes guide metadata and keeps it in GuideMeta. OnGuideBtn reads both: the achievement Type
 * picks the pirate-management panel and a named event, and a stored GuideMeta adds its own
 * stageEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using Metadata;
using Schema.Enums;
using UI.PiratesManage;
using Data;
using Enums;
using Facebook.Unity;


/// <summary>
/// 한개의 가이드 단위 
/// </summary>
public class GuideInfo : MonoBehaviour
{
    [SerializeField]
    Image IconImg;
    /// <summary>
    /// Set only by the achievement Init; OnGuideBtn switches on it.
    /// </summary>
    public Schema.Enums.Achievement.Type Type;
    public Enums.Ingame.Guide gType;
    /// <summary>
    /// Null until the guide Init runs; OnGuideBtn loads its stage event only when it is set.
    /// </summary>
    Metadata.Guide GuideMeta;

    public GuideInfo()
    {

    }
    /// <summary>
    /// 업적.
    /// </summary>
    public void Init(Metadata.Achievement achieve)
    {
        // The loaded sprite is cached on the metadata object, so later entries for the same
        // achievement reuse it instead of loading it again.
        if (achieve.IconAsset == null)
        {
            achieve.IconAsset = ResourceManagerNew.Instance.Load<Sprite>("2d_common.unity3d", achieve.Icon);
        }
        IconImg.sprite = achieve.IconAsset;

        Type = achieve.Type;
    }

    /// <summary>
    /// 가이드.
    /// </summary>
    public void Init(Metadata.Guide meta)
    {
        gType = meta.Type;

        // Load(meta, true) runs only when the icon is missing, and the sprite is then read from
        // meta.IconAsset, so the image gets whatever that call left there.
        if (meta.IconAsset == null)
        {
            ResourceManagerNew.Instance.Load(meta,true);
        }
        IconImg.sprite = meta.IconAsset;

        GuideMeta = meta;
    }

    public void OnGuideBtn()
    {
        // All four cases open the pirate list state of the management panel and differ only in the
        // event name; any other Type opens nothing here.
        switch (Type)
        {
            case Schema.Enums.Achievement.Type.Compose:
                UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>().Init(typeof(UI.PiratesManage.PirateListState));
                StageEventManager.Instance.LoadEvent("Guide_Compose");
                break;
            case Schema.Enums.Achievement.Type.DrunkenPirate:
                UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>().Init(typeof(UI.PiratesManage.PirateListState));
                StageEventManager.Instance.LoadEvent("Guide_Drunken");
                break;
            case Schema.Enums.Achievement.Type.EquipItem:
                UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>().Init(typeof(UI.PiratesManage.PirateListState));
                StageEventManager.Instance.LoadEvent("Guide_Equip");
                break;
            case Schema.Enums.Achievement.Type.Evolution:
                UIManager.Instance.Show<UI.PiratesManage.PiratesManagePanel>().Init(typeof(UI.PiratesManage.PirateListState));
                StageEventManager.Instance.LoadEvent("Guide_Evolution");
                break;
        }

        // This is independent of the switch, so when guide metadata was given its stageEvent is
        // loaded as well.
        if (GuideMeta != null)
        {
            StageEventManager.Instance.LoadEvent(GuideMeta.stageEvent);
        }
    }
}

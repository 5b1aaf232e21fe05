/*
 * Builds a card character's Spine display. Init stores the card data, and Refresh rebuilds the
 * main, optional sub and weapon skeletons from it.
 */
using UnityEngine;

public class SpineCharacter : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation WaephoneSkeleton;
    public Data.Card Data;
    public SpineObject SpineCharcter = new SpineObject();

    public SpineCharacter()
    {

    }

    public void Init(Data.Card data)
    {
        Data = data;
        Refresh();
    }

    public virtual void Refresh()
    {
        Metadata.Card metaData = Data.metadata;
        // A nonzero Skin id swaps in that card's metadata, falling back to the card's own metadata
        // when the lookup fails.
        if(Data.schemadata.Skin != 0)
        {
            metaData = TableDataManager.GetMetadata<Metadata.Card>(Data.schemadata.Skin);

            if(metaData == null)
            {
                metaData = Data.metadata;
            }
        }

        SpineCharcter.SetMainSkelleton(metaData.GetCharacterSpineData(), transform, metaData.Size);

        if(metaData.GetCharacterSubSpineData() != null)
            SpineCharcter.AddSkeleton(metaData.GetCharacterSubSpineData());

        // The old weapon skeleton is destroyed first, so repeated Refresh calls do not keep stale
        // weapon objects.
        if (WaephoneSkeleton != null)
            Destroy(WaephoneSkeleton.gameObject);
        if (Data.GetWeponSkeletonDataAsset() != null)
            WaephoneSkeleton = SpineCharcter.AddSkeleton(Data.GetWeponSkeletonDataAsset());
    }
}

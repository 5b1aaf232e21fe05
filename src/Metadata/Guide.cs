/*
 * Guide rows keyed by Id, with an open level, a stage event name, a guide type and an Icon name;
 * IconAsset is marked for bundle 2d_common.unity3d and paired with Icon.
 */
namespace Metadata
{
    using System;
    using UnityEngine;

    public class Guide : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Openlevel;
        public readonly string stageEvent;
        public readonly Enums.Ingame.Guide Type;
        public readonly string Icon;
        [ResourceManagerNew.AssetBundle("2d_common.unity3d", "Icon", true, 1)]
        public Sprite IconAsset;

        public Guide()
        {
        }
    }
}

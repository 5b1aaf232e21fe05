// Stands in for the Spine runtime for Unity (namespace Spine.Unity): the skeleton data asset and the SkeletonAnimation component, which plays animations on the engine's clock and draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        private SkeletonData skeletonData;

        public SkeletonData GetSkeletonData()
        {
            if (skeletonData == null)
                skeletonData = new SkeletonData();
            return skeletonData;
        }
    }

    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool loop;
        public float timeScale = 1;
        [SerializeField]
        protected string _animationName;
        [System.NonSerialized]
        public bool valid;
        public Skeleton skeleton;
        public AnimationState state;

        /// <summary>The animation on track 0. Setting another name plays it from its start with the
        /// current loop setting; null or empty clears the track.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid)
                    return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (value == AnimationName)
                    return;
                _animationName = value;
                if (!valid)
                    return;
                if (string.IsNullOrEmpty(value))
                    state.ClearTrack(0);
                else
                    state.SetAnimation(0, value, loop);
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
                return;
            valid = false;
            skeleton = null;
            state = null;
            if (skeletonDataAsset == null)
                return;
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData());
            state = new AnimationState();
            valid = true;
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            if (!valid)
                return;
            state.Update(deltaTime * timeScale);
        }
    }
}

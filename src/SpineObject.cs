/*
 * Builds and drives a Spine character from one active main SkeletonAnimation plus sub skeletons
 * whose bones are attached to the main skeleton's bones and whose slots are merged into its draw
 * order. CreateSkeleton makes every skeleton and records its Renderer in renderers, keyed by the
 * component's hash code. GetSkeletonFromPool and Clear recycle skeleton objects through
 * SkeletonPool and CreatedSkeletons. SetMainSkelleton has to run before sub skeletons are added or
 * enabled, because AddSkeleton and SetDrawOrder read MainSkeleton. The order in layer stored by
 * SetOrderInLayer is reapplied to every skeleton that AddSkeleton creates afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;
using Metadata;

[System.Serializable]
public class SpineObject
{
    /// <summary>
    /// The skeleton currently shown. Animation, alpha, speed, bone and draw-order calls all go to
    /// it, and it is also one entry of MainSkeletons.
    /// </summary>
    public SkeletonAnimation MainSkeleton = null;

    /// <summary>
    /// Records the scale last passed to SetMainSkelleton. SerializeField keeps this private value
    /// in Unity serialization.
    /// </summary>
    [SerializeField]
    private float Scale;
    /// <summary>
    /// Zero counts as not set: AddSkeleton reapplies the order only when it is nonzero, so an
    /// explicit order of 0 is not pushed onto new skeletons.
    /// </summary>
    private int OrderInLayer = 0;
    
    /// <summary>
    /// Candidates that ChangeMainSkeleton selects by index. Clear destroys their GameObjects
    /// instead of pooling them.
    /// </summary>
    public List<SkeletonAnimation> MainSkeletons = new List<SkeletonAnimation>();
    /// <summary>
    /// Sub skeletons whose slots are currently in the main draw order. DisabledSubSkeletons holds
    /// those whose slots have been taken out again.
    /// </summary>
    public List<SkeletonAnimation> EnabledSubSkeletons = new List<SkeletonAnimation>();
    public List<SkeletonAnimation> DisabledSubSkeletons = new List<SkeletonAnimation>();
    /// <summary>
    /// Skeletons handed out by GetSkeletonFromPool. Clear sends all of them back to SkeletonPool.
    /// </summary>
    public List<SkeletonAnimation> CreatedSkeletons = new List<SkeletonAnimation>();
    public List<SkeletonAnimation> SkeletonPool = new List<SkeletonAnimation>();
    /// <summary>
    /// Lets SetDrawOrder and ClearSkeletonList switch a skeleton's renderer on or off by looking up
    /// the component's hash code.
    /// </summary>
    public Util.SortedList<int, Renderer> renderers = new Util.SortedList<int, Renderer>();

    /// <summary>
    /// Creates an active GameObject named "Spine" and registers its renderer. Parent, active state
    /// and list membership are left to the caller.
    /// </summary>
    SkeletonAnimation CreateSkeleton()
    {
        GameObject gameObject = new GameObject("Spine");
        CustumSpineSkeletonAnimation anim = gameObject.AddComponent<CustumSpineSkeletonAnimation>();
        Renderer renderer = anim.GetComponent<Renderer>();
        renderers.Add(anim.GetHashCode(), renderer);
        return anim;
    }

    public SkeletonAnimation GetSkeletonFromPool(Transform parent)
    {
        // Applies only on the very first request that has a parent: three inactive skeletons are
        // pre-warmed under parent, and a fourth is returned as created, with no parent set here.
        if(SkeletonPool.Count == 0 && CreatedSkeletons.Count == 0 && parent != null)
        {
            SkeletonAnimation skeleton1 = CreateSkeleton();
            skeleton1.transform.SetParent(parent);
            skeleton1.gameObject.SetActive(false);
            SkeletonPool.Add(skeleton1);

            SkeletonAnimation skeleton2 = CreateSkeleton();
            skeleton2.transform.SetParent(parent);
            skeleton2.gameObject.SetActive(false);
            SkeletonPool.Add(skeleton2);

            SkeletonAnimation skeleton3 = CreateSkeleton();
            skeleton3.transform.SetParent(parent);
            skeleton3.gameObject.SetActive(false);
            SkeletonPool.Add(skeleton3);

            SkeletonAnimation skeleton = CreateSkeleton();
            CreatedSkeletons.Add(skeleton);
            return skeleton;
        }
        else if(SkeletonPool.Count == 0)
        {
            SkeletonAnimation anim = CreateSkeleton();
            CreatedSkeletons.Add(anim);
            return anim;
        }
        // Reuse takes the oldest pooled entry at index 0 and reactivates it. Its parent stays
        // whatever it was.
        SkeletonAnimation skeleton1_ = SkeletonPool[0];
        SkeletonPool.Remove(skeleton1_);
        CreatedSkeletons.Add(skeleton1_);

        skeleton1_.gameObject.SetActive(true);
        return skeleton1_;
    }

    /// <summary>
    /// Returns every skeleton in the list to the pool and then empties the list. A renderer that
    /// SetDrawOrder switched off is switched back on, so the reused object renders on its own
    /// again. Null entries are skipped.
    /// </summary>
    void ClearSkeletonList(List<SkeletonAnimation> skeletonList)
    {
        if(skeletonList == null)
        {
            return;
        }
        for (int i = 0; i < skeletonList.Count; i++)
        {
            SkeletonAnimation skeleton = skeletonList[i];
            if(skeleton == null)
            {
                continue;
            }
            skeleton.AnimationName = null;
            // Drops the old animation state so a reused skeleton does not carry it over.
            skeleton.state = null;
            if (renderers.ContainsKey(skeleton.GetHashCode()))
            {
                renderers[skeleton.GetHashCode()].enabled = true;
            }
            skeleton.gameObject.SetActive(false);
            // Prevents a skeleton from entering the pool twice when it is listed twice or is
            // already pooled.
            if(!SkeletonPool.Contains(skeleton))
            {
                SkeletonPool.Add(skeleton);
            }
        }
        skeletonList.Clear();
    }
    /// <summary>
    /// Afterwards MainSkeleton is null, so the null-guarded calls below do nothing until
    /// SetMainSkelleton runs. The sub-skeleton lists are emptied without touching those skeletons
    /// or any draw order.
    /// </summary>
    public void Clear()
    {
        ClearSkeletonList(CreatedSkeletons);

        for (int i = 0; i < MainSkeletons.Count; i++)
        {
            SkeletonAnimation skeleton = MainSkeletons[i];
            if (skeleton == null)
            {
                continue;
            }
            
            UnityEngine.Object.Destroy(skeleton.gameObject);
        }

        MainSkeleton = null;
        MainSkeletons.Clear();
        
        EnabledSubSkeletons.Clear();
        DisabledSubSkeletons.Clear();
    }

    // 메인 스켈레톤 세팅.
    public SkeletonAnimation SetMainSkelleton(SkeletonDataAsset skeletonDataAsset, Transform parent = null, float scale = 1f)
    {
        // Clear runs first, so the previous main skeletons are destroyed and the handed-out
        // skeletons are pooled before the new main skeleton exists.
        Clear();

        Scale = scale;
        // AddSkeleton returns null when initialization leaves the state null. In that case
        // MainSkeleton is null and MainSkeletons gets a null entry, which its loops skip.
        this.MainSkeleton = AddSkeleton(skeletonDataAsset, parent, scale, true);
        this.MainSkeletons.Add(this.MainSkeleton);
        return this.MainSkeleton;
    }
    // 메인 스켈레톤 추가.
    public SkeletonAnimation AddMainSkeletons(SkeletonDataAsset skeletonDataAsset, Transform parent = null, float scale = 1f)
    {
        // Matching is by data asset. An existing match is returned unchanged, ignoring parent and
        // scale. A newly added skeleton does not become MainSkeleton; ChangeMainSkeleton selects
        // it.
        for (int i = 0; i < MainSkeletons.Count; i++)
        {
            SkeletonAnimation skeleton = MainSkeletons[i];
            if (skeleton == null)
            {
                continue;
            }
            if(skeleton.skeletonDataAsset == skeletonDataAsset)
            {
                return skeleton;
            }
        }
        SkeletonAnimation skeletoncomponent = this.AddSkeleton(skeletonDataAsset, parent, scale, true);
        this.MainSkeletons.Add(skeletoncomponent);
        return skeletoncomponent;
    }

    /// <summary>
    /// Always creates a fresh skeleton rather than taking one from the pool. It is placed at the
    /// parent's origin with a uniform scale and looping on. For a sub skeleton a null parent falls
    /// back to the main skeleton's parent, which needs MainSkeleton to be set.
    /// </summary>
    public SkeletonAnimation AddSkeleton(SkeletonDataAsset skeletonDataAsset, Transform parent = null, float scale = 1f, bool isMainSkeleton = false)
    {
        if(parent == null && !isMainSkeleton)
        {
            parent = MainSkeleton.transform.parent;
        }
        SkeletonAnimation skeleton = CreateSkeleton();
        skeleton.skeletonDataAsset = skeletonDataAsset;
        skeleton.Initialize(false);
        // A null state after Initialize means the data could not be set up, and the caller gets
        // null.
        if(skeleton.state == null)
        {
            return null;
        }
        // The layer is taken from the parent when there is one.
        if (parent != null)
        {
            skeleton.gameObject.layer = parent.gameObject.layer;
        }
        skeleton.gameObject.transform.parent = parent;
        skeleton.gameObject.transform.localPosition = Vector3.zero;
        skeleton.gameObject.transform.localRotation = Quaternion.identity;
        skeleton.gameObject.transform.localScale = Vector3.one * scale;
        skeleton.loop = true;
        // An empty name means no animation plays until one is set.
        skeleton.AnimationName = string.Empty;

        if (!isMainSkeleton)
        {
            // Has to follow Initialize, because SetDrawOrder reads the bones and slots that
            // Initialize builds.
            SetDrawOrder(skeleton);

            // Looks for the exact name "Stay". If there is no match, AnimationName stays empty.
            for (int i = 0; i < skeleton.skeleton.Data.Animations.Count; i++)
            {
                Spine.Animation ani = skeleton.skeleton.Data.Animations.Items[i];
                if (ani == null)
                {
                    continue;
                }
                if (ani.name == "Stay")
                {
                    skeleton.AnimationName = "Stay";
                    break;
                }
            }
        }

        // When an order in layer was set earlier, the new skeleton gets the same order.
        if (OrderInLayer != 0)
        {
            SetOrderInLayer(skeleton, OrderInLayer);
        }

        return skeleton;
    }

    /// <summary>
    /// Attaches a sub skeleton to the main one. For each non-root main bone it takes the first
    /// non-root sub bone with the same name, or the same name plus _b, _B, _F or _f, and hands both
    /// to SetSubBone. For example, main "arm" matches sub "arm_F". Finally the sub skeleton's
    /// renderer is switched off, because its slots are now drawn through the main skeleton.
    /// </summary>
    void SetDrawOrder(SkeletonAnimation skeleton)
    {
        // With its own draw order empty, the sub skeleton draws nothing by itself.
        skeleton.skeleton.drawOrder.Clear();

        Bone subBone = null;

        for (int i = 0; i < MainSkeleton.skeleton.bones.Count; i++)
        {
            Bone bone = MainSkeleton.skeleton.bones.Items[i];
            if (bone == null)
            {
                continue;
            }
            if (bone.data.name == "root")
            {
                continue;
            }
            for (int a = 0; a < skeleton.skeleton.bones.Count; a++)
            {
                Bone subBone_ = skeleton.skeleton.bones.Items[a];
                if (subBone_ == null)
                {
                    continue;
                }
                if (subBone_.data.name == "root")
                {
                    continue;
                }
                if (subBone_.data.name != bone.data.name && subBone_.data.name != bone.data.name+"_b" && subBone_.data.name != bone.data.name + "_B" && subBone_.data.name != bone.data.name + "_F" && subBone_.data.name != bone.data.name + "_f")
                {
                    continue;
                }
                subBone = subBone_;
                SetSubBone(skeleton.skeleton, bone, subBone);
                break;
            }
        }
        if (renderers.ContainsKey(skeleton.GetHashCode()))
        {
            renderers[skeleton.GetHashCode()].enabled = false;
        }
    }

    /// <summary>
    /// Parents the sub bone to the main bone and zeroes its rotation so it follows that bone. All
    /// sub slots not yet in the main draw order are moved there, so the first bone pair that
    /// matches decides where every slot goes. Names containing "_F" (case-sensitive) go to the end
    /// and draw on top; the rest go to index 0, behind everything.
    /// </summary>
    void SetSubBone(Spine.Skeleton subSkeleton, Bone mainBone, Bone subBone)
    {
        subBone.parent = mainBone;
        subBone.rotation = 0;
        // Walking backwards while inserting at 0 keeps the original order of the back slots:
        // s0,s1,s2 are visited as s2,s1,s0 and end up as s0,s1,s2. Appended front slots end up
        // reversed.
        for (int i = subSkeleton.slots.Count - 1; i >= 0; i--)
        {
            Slot slot = subSkeleton.slots.Items[i];
            // This check makes repeated calls add no duplicate slots.
            if (MainSkeleton.skeleton.drawOrder.Contains(slot))
            {
                continue;
            }
            if (subBone.data.name.Contains("_F") || slot.bone.data.name.Contains("_F"))
            {
                MainSkeleton.skeleton.drawOrder.Insert(MainSkeleton.skeleton.drawOrder.Count, slot);
            }
            else
            {
                MainSkeleton.skeleton.drawOrder.Insert(0, slot);
            }
        }
    }

    public void ChangeMainSkeleton(int index)
    {
        // Out-of-range, null or already-current indexes are ignored. Sub slots merged earlier stay
        // in the previous main skeleton's draw order.
        if (index < 0 || index >= MainSkeletons.Count || MainSkeletons[index] == null || MainSkeletons[index] == this.MainSkeleton)
        {
            return;
        }
        MainSkeleton.gameObject.SetActive(false);
        MainSkeleton = MainSkeletons[index];
        MainSkeleton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Duplicates and null input are ignored, and nothing happens while there is no main skeleton.
    /// SetDrawOrder also switches the sub skeleton's own renderer off.
    /// </summary>
    public void EnableSubSkeleton(SkeletonAnimation subSkeleton)
    {
        if (EnabledSubSkeletons.Contains(subSkeleton))
        {
            return;
        }
        if (MainSkeleton == null)
        {
            return;
        }
        if (subSkeleton == null)
        {
            return;
        }
        SetDrawOrder(subSkeleton);
        EnabledSubSkeletons.Add(subSkeleton);
        DisabledSubSkeletons.Remove(subSkeleton);
    }

    /// <summary>
    /// Only takes the slots out of the main draw order. The bones stay parented to the main bones
    /// and the sub renderer stays off, so the skeleton shows nothing until it is enabled again.
    /// </summary>
    public void DisableSubSkeleton(SkeletonAnimation subSkeleton)
    {
        if (MainSkeleton == null)
        {
            return;
        }
        if (subSkeleton == null)
        {
            return;
        }
        for (int i = 0; i < subSkeleton.skeleton.slots.Count; i++)
        {
            Slot slot = subSkeleton.skeleton.slots.Items[i];
            if (slot == null)
            {
                continue;
            }
            MainSkeleton.skeleton.drawOrder.Remove(slot);
        }
        EnabledSubSkeletons.Remove(subSkeleton);
        DisabledSubSkeletons.Add(subSkeleton);
    }

    /// <summary>
    /// Disables first when needed so the slots leave the draw order. The skeleton object itself is
    /// kept.
    /// </summary>
    public void RemoveSubSkeleton(SkeletonAnimation subSkeleton)
    {
        if (EnabledSubSkeletons.Contains(subSkeleton))
        {
            DisableSubSkeleton(subSkeleton);
        }
        EnabledSubSkeletons.Remove(subSkeleton);
        DisabledSubSkeletons.Remove(subSkeleton);
    }

    public bool ContainsSubSkeleton(SkeletonAnimation subSkeleton)
    {
        return EnabledSubSkeletons.Contains(subSkeleton) || DisabledSubSkeletons.Contains(subSkeleton);
    }

    /// <summary>
    /// The value is stored so that AddSkeleton applies it to later skeletons. Main skeletons other
    /// than the current MainSkeleton are not updated here.
    /// </summary>
    public void SetOrderInLayer(int order)
    {
        OrderInLayer = order;

        SetOrderInLayer(MainSkeleton, order);
        SetOrderInLayer(EnabledSubSkeletons, order);
        SetOrderInLayer(DisabledSubSkeletons, order);
    }

    void SetOrderInLayer(List<SkeletonAnimation> skelAnims, int order)
    {
        for (int i = 0; i < skelAnims.Count; i++)
        {
            SkeletonAnimation skelAnim = skelAnims[i];
            if (skelAnim == null)
            {
                continue;
            }
            SetOrderInLayer(skelAnim, order);
        }
    }
    /// <summary>
    /// Sets the sorting order on the skeleton's Renderer. A skeleton without a renderer is skipped.
    /// </summary>
    void SetOrderInLayer(SkeletonAnimation skelAnim, int order)
    {
        if (skelAnim == null)
        {
            return;
        }

        Renderer renderer = skelAnim.GetComponent<Renderer>();
        if (renderer == null)
        {
            return;
        }

        renderer.sortingOrder = order;
    }

    // 메인 스켈레톤 조작 함수.
    public void SetMainSkeletonAnimation(string name, bool loop = true)
    {
        if (MainSkeleton == null)
        {
            return;
        }
        // Loop is set before the name, because assigning AnimationName is what starts the
        // animation with the current loop flag.
        MainSkeleton.loop = loop;
        MainSkeleton.AnimationName = name;
    }

    /// <summary>
    /// Requires MainSkeleton to be set.
    /// </summary>
    public string GetAnimationName()
    {
        return MainSkeleton.AnimationName;
    }

    /// <summary>
    /// Same as SetMainSkeletonAnimation but without the null guard.
    /// </summary>
    public void SetMainSkeletonAnimationSameAni(string name, bool loop = true)
    {
        MainSkeleton.loop = loop;
        MainSkeleton.AnimationName = name;
    }

    // 서브 스켈레톤 조작 함수.
    public void SetSubSkeletonAnimation(SkeletonAnimation subSkeleton, string name)
    {
    }
    internal void SetAlpha(float alpha)
    {
        if (MainSkeleton == null)
        {
            return;
        }

        // Changes the alpha of the main skeleton's tint color.
        MainSkeleton.skeleton.A = alpha;
    }
    internal void SetSpeed(float speed)
    {
        if (MainSkeleton == null)
        {
            return;
        }
        // Playback speed multiplier: 1 is normal speed and 0.5 is half speed.
        MainSkeleton.timeScale = speed;
    }

    /// <summary>
    /// The handler is bound to the current main skeleton's state. After SetMainSkelleton creates a
    /// new skeleton, earlier handlers stay on the old state, so DeleteAnimationComplete has to run
    /// while the same MainSkeleton is active.
    /// </summary>
    public void AnimationComplete(Spine.AnimationState.TrackEntryDelegate gate)
    {
        if (MainSkeleton != null)
        {
            MainSkeleton.state.Complete += gate;
        }
    }
    public void DeleteAnimationComplete(Spine.AnimationState.TrackEntryDelegate gate)
    {
        if(MainSkeleton == null)
        {
            return;
        }
        MainSkeleton.state.Complete -= gate;
    }

    public string GetCurAnimationName()
    {
        return MainSkeleton.AnimationName;
    }
    
    public bool GetSkeletonPos(string boneName, ref Vector3 outPos, ref float outRot)
    {
        // worldX and worldY are in the skeleton's own coordinate space, not Unity world space.
        // outPos.z is left untouched, and the method returns false when no bone has that name.
        Bone bone = MainSkeleton.skeleton.FindBone(boneName);
        if (bone == null)
        {
            return false;
        }
        outPos.x = bone.worldX;
        outPos.y = bone.worldY;
        outRot = bone.Rotation;
        return true;
    }
    public bool SetSkeletonScale(string boneName, Vector2 scale)
    {
        // Sets the bone's local scale, which takes effect when the world transforms are next
        // updated.
        Bone bone = MainSkeleton.skeleton.FindBone(boneName);
        if (bone == null)
        {
            return false;
        }
        bone.scaleX = scale.x;
        bone.scaleY = scale.y;
        return true;
    }
    public bool SetSkeletonRotation(string boneName, float rot)
    {
        Bone bone = MainSkeleton.skeleton.FindBone(boneName);
        if (bone == null)
        {
            return false;
        }
        bone.rotation = rot;
        return true;
    }
}

// Stands in for the Spine runtime (namespace Spine): skeleton data, bones, slots and animations. The bundles hold no Spine export, so a skeleton is its root bone alone and an animation lasts Animation.DefaultDuration.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            Insert(Count, item);
        }

        public void Insert(int index, T item)
        {
            if (Count == Items.Length)
                Array.Resize(ref Items, Count * 2);
            Array.Copy(Items, index, Items, index + 1, Count - index);
            Items[index] = item;
            Count++;
        }

        public bool Contains(T item)
        {
            return Array.IndexOf(Items, item, 0, Count) >= 0;
        }

        public bool Remove(T item)
        {
            int index = Array.IndexOf(Items, item, 0, Count);
            if (index < 0)
                return false;
            Count--;
            Array.Copy(Items, index + 1, Items, index, Count - index);
            Items[Count] = default(T);
            return true;
        }

        public void Clear()
        {
            Array.Clear(Items, 0, Count);
            Count = 0;
        }
    }

    public class BoneData
    {
        public string name;
    }

    public class Animation
    {
        /// <summary>The length of an animation that the skeleton data does not hold.</summary>
        public const float DefaultDuration = 1f;

        public string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name { get { return name; } }
    }

    /// <summary>With no Spine export to read: the root bone and no animations.</summary>
    public class SkeletonData
    {
        public ExposedList<BoneData> bones = new ExposedList<BoneData>();
        public ExposedList<Animation> animations = new ExposedList<Animation>();

        public SkeletonData()
        {
            bones.Add(new BoneData() { name = "root" });
        }

        public ExposedList<Animation> Animations { get { return animations; } }
    }

    public class Bone
    {
        public BoneData data;
        public Bone parent;
        public float rotation, scaleX = 1, scaleY = 1, worldX, worldY;

        public Bone(BoneData data)
        {
            this.data = data;
        }

        public float Rotation { get { return rotation; } set { rotation = value; } }
    }

    public class Slot
    {
        public Bone bone;
    }

    public class Skeleton
    {
        public SkeletonData data;
        public ExposedList<Bone> bones = new ExposedList<Bone>();
        public ExposedList<Slot> slots = new ExposedList<Slot>();
        public ExposedList<Slot> drawOrder = new ExposedList<Slot>();
        public float a = 1;
        public bool flipX;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            for (int i = 0; i < data.bones.Count; i++)
                bones.Add(new Bone(data.bones.Items[i]));
        }

        public SkeletonData Data { get { return data; } }
        public float A { get { return a; } set { a = value; } }

        public Bone FindBone(string boneName)
        {
            for (int i = 0; i < bones.Count; i++)
                if (bones.Items[i].data.name == boneName)
                    return bones.Items[i];
            return null;
        }
    }
}

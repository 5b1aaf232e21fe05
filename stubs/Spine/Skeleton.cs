// Stands in for the Spine runtime (namespace Spine): skeleton data read from Spine JSON, bones, slots, animations and events.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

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
        public BoneData parent;
        public float x, y, rotation, scaleX = 1, scaleY = 1;
    }

    public class SlotData
    {
        public string name;
        public BoneData boneData;
    }

    public class EventData
    {
        public string name;
        public int Int;
        public float Float;
        public string String;

        public string Name { get { return name; } }
    }

    public class Event
    {
        public EventData Data;
        public float Time;
        public int Int;
        public float Float;
        public string String;
    }

    public class Animation
    {
        /// <summary>The length of an animation that the skeleton data does not hold.</summary>
        public const float DefaultDuration = 1f;

        public string name;
        public float duration;
        public ExposedList<Event> events = new ExposedList<Event>();

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name { get { return name; } }
        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class SkeletonData
    {
        public string name;
        public ExposedList<BoneData> bones = new ExposedList<BoneData>();
        public ExposedList<SlotData> slots = new ExposedList<SlotData>();
        public ExposedList<EventData> events = new ExposedList<EventData>();
        public ExposedList<Animation> animations = new ExposedList<Animation>();

        public ExposedList<Animation> Animations { get { return animations; } }

        public BoneData FindBone(string boneName)
        {
            for (int i = 0; i < bones.Count; i++)
                if (bones.Items[i].name == boneName)
                    return bones.Items[i];
            return null;
        }

        public EventData FindEvent(string eventName)
        {
            for (int i = 0; i < events.Count; i++)
                if (events.Items[i].name == eventName)
                    return events.Items[i];
            return null;
        }

        public Animation FindAnimation(string animationName)
        {
            for (int i = 0; i < animations.Count; i++)
                if (animations.Items[i].name == animationName)
                    return animations.Items[i];
            return null;
        }
    }

    /// <summary>Reads the bones, slots, events and animations of Spine's JSON export; an animation
    /// lasts until its last key. Empty text gives a skeleton of one root bone.</summary>
    public class SkeletonJson
    {
        public float Scale = 1;

        public SkeletonData ReadSkeletonData(string json, string name)
        {
            JObject root = string.IsNullOrEmpty(json) ? new JObject() : JObject.Parse(json);
            SkeletonData data = new SkeletonData();
            data.name = name;
            foreach (JToken b in root["bones"] ?? new JArray(new JObject(new JProperty("name", "root"))))
            {
                BoneData bone = new BoneData();
                bone.name = (string)b["name"];
                bone.parent = data.FindBone((string)b["parent"]);
                bone.x = Float(b, "x", 0) * Scale;
                bone.y = Float(b, "y", 0) * Scale;
                bone.rotation = Float(b, "rotation", 0);
                bone.scaleX = Float(b, "scaleX", 1);
                bone.scaleY = Float(b, "scaleY", 1);
                data.bones.Add(bone);
            }
            foreach (JToken s in root["slots"] ?? new JArray())
            {
                SlotData slot = new SlotData();
                slot.name = (string)s["name"];
                slot.boneData = data.FindBone((string)s["bone"]);
                data.slots.Add(slot);
            }
            foreach (JProperty e in root["events"] ?? new JObject())
            {
                EventData eventData = new EventData();
                eventData.name = e.Name;
                eventData.Int = (int)Float(e.Value, "int", 0);
                eventData.Float = Float(e.Value, "float", 0);
                eventData.String = (string)e.Value["string"];
                data.events.Add(eventData);
            }
            foreach (JProperty a in root["animations"] ?? new JObject())
            {
                Animation animation = new Animation(a.Name, 0);
                foreach (JToken time in a.Value.SelectTokens("..time"))
                    animation.duration = Math.Max(animation.duration, (float)time);
                foreach (JToken k in a.Value["events"] ?? new JArray())
                {
                    Event e = new Event();
                    e.Data = data.FindEvent((string)k["name"]);
                    e.Time = Float(k, "time", 0);
                    e.Int = (int)Float(k, "int", e.Data.Int);
                    e.Float = Float(k, "float", e.Data.Float);
                    e.String = (string)k["string"] ?? e.Data.String;
                    animation.events.Add(e);
                }
                data.animations.Add(animation);
            }
            return data;
        }

        private static float Float(JToken token, string key, float defaultValue)
        {
            JToken value = token[key];
            return value == null ? defaultValue : (float)value;
        }
    }

    public class Bone
    {
        public BoneData data;
        public Skeleton skeleton;
        public Bone parent;
        public float x, y, rotation, scaleX, scaleY;
        public float a, b, c, d, worldX, worldY;

        public Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            this.data = data;
            this.skeleton = skeleton;
            this.parent = parent;
            SetToSetupPose();
        }

        public float Rotation { get { return rotation; } set { rotation = value; } }

        public void SetToSetupPose()
        {
            x = data.x;
            y = data.y;
            rotation = data.rotation;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
        }

        public void UpdateWorldTransform()
        {
            float cos = Mathf.Cos(rotation * Mathf.Deg2Rad), sin = Mathf.Sin(rotation * Mathf.Deg2Rad);
            float la = cos * scaleX, lb = -sin * scaleY, lc = sin * scaleX, ld = cos * scaleY;
            if (parent == null)
            {
                float flip = skeleton.flipX ? -1 : 1;
                a = la * flip;
                b = lb * flip;
                c = lc;
                d = ld;
                worldX = x * flip;
                worldY = y;
                return;
            }
            worldX = parent.a * x + parent.b * y + parent.worldX;
            worldY = parent.c * x + parent.d * y + parent.worldY;
            a = parent.a * la + parent.b * lc;
            b = parent.a * lb + parent.b * ld;
            c = parent.c * la + parent.d * lc;
            d = parent.c * lb + parent.d * ld;
        }
    }

    public class Slot
    {
        public SlotData data;
        public Bone bone;

        public Slot(SlotData data, Bone bone)
        {
            this.data = data;
            this.bone = bone;
        }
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
            {
                BoneData boneData = data.bones.Items[i];
                bones.Add(new Bone(boneData, this, boneData.parent == null ? null : FindBone(boneData.parent.name)));
            }
            for (int i = 0; i < data.slots.Count; i++)
            {
                Slot slot = new Slot(data.slots.Items[i], FindBone(data.slots.Items[i].boneData.name));
                slots.Add(slot);
                drawOrder.Add(slot);
            }
            UpdateWorldTransform();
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

        public void UpdateWorldTransform()
        {
            for (int i = 0; i < bones.Count; i++)
                bones.Items[i].UpdateWorldTransform();
        }
    }
}

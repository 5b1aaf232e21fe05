// Stands in for the Spine runtime's AnimationState and TrackEntry: tracks that play, queue and loop animations and raise their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal Animation animation;
        internal TrackEntry next;
        internal bool loop, completed;
        internal float delay, trackTime, timeScale = 1;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public Animation Animation { get { return animation; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        public float Delay { get { return delay; } set { delay = value; } }
        public float TrackTime { get { return trackTime; } set { trackTime = value; } }
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }
        public bool IsComplete { get { return trackTime >= animation.duration; } }

        internal void Raise(int kind, Event e)
        {
            AnimationState.TrackEntryDelegate handler = kind == 0 ? Start : kind == 1 ? End : kind == 2 ? Complete : null;
            if (handler != null)
                handler(this);
            if (kind == 3 && Event != null)
                Event(this, e);
        }
    }

    /// <summary>Plays animations on numbered tracks. Start and End are raised as an entry becomes
    /// current or is replaced, Complete each time an entry reaches the end of its animation (each
    /// loop when looping), Event as the animation passes a key of its event timeline. A
    /// non-looping entry stays current after it completes until another replaces it.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly List<Action> queue = new List<Action>();
        private bool draining;
        private float timeScale = 1;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public float TimeScale { get { return timeScale; } set { timeScale = value; } }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, FindAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            TrackEntry current = tracks[trackIndex];
            if (current != null)
                Queue(current, 1, null);
            TrackEntry entry = NewEntry(animation, loop);
            tracks[trackIndex] = entry;
            Queue(entry, 0, null);
            Drain();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, FindAnimation(animationName), loop, delay);
        }

        /// <summary>Queues the animation after the last entry of the track: delay is the time after
        /// that entry starts; zero or less counts back from the end of its animation (for a looping
        /// entry, the end of its current loop).</summary>
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animation, loop);
                first.delay = delay;
                return first;
            }
            while (last.next != null)
                last = last.next;
            if (delay <= 0)
            {
                float duration = last.animation.duration;
                if (last.loop && duration > 0)
                    duration *= 1 + (int)(last.trackTime / duration);
                delay = Math.Max(delay + duration, 0);
            }
            TrackEntry entry = NewEntry(animation, loop);
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
                return;
            tracks[trackIndex] = null;
            Queue(current, 1, null);
            Drain();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
                ClearTrack(i);
        }

        public void Update(float delta)
        {
            delta *= timeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                    continue;
                float entryDelta = delta * current.timeScale;
                if (current.delay > 0)
                {
                    current.delay -= entryDelta;
                    if (current.delay > 0)
                        continue;
                    entryDelta = -current.delay;
                    current.delay = 0;
                }
                TrackEntry next = current.next;
                if (next != null && current.trackTime + entryDelta >= next.delay)
                {
                    float rest = current.trackTime + entryDelta - next.delay;
                    Advance(current, next.delay - current.trackTime);
                    Queue(current, 1, null);
                    tracks[i] = next;
                    next.delay = 0;
                    Queue(next, 0, null);
                    Advance(next, rest);
                }
                else
                {
                    Advance(current, entryDelta);
                }
            }
            Drain();
        }

        private Animation FindAnimation(string animationName)
        {
            return data.FindAnimation(animationName) ?? new Animation(animationName, Animation.DefaultDuration);
        }

        private TrackEntry NewEntry(Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry();
            entry.animation = animation;
            entry.loop = loop;
            return entry;
        }

        private void Advance(TrackEntry entry, float delta)
        {
            float last = entry.trackTime, now = last + delta, duration = entry.animation.duration;
            entry.trackTime = now;
            bool looping = entry.loop && duration > 0;
            ExposedList<Event> events = entry.animation.events;
            for (int i = 0; i < events.Count; i++)
            {
                Event e = events.Items[i];
                if (!looping)
                {
                    if (e.Time >= last && e.Time < now)
                        Queue(entry, 3, e);
                    continue;
                }
                for (float t = e.Time + duration * Mathf.Floor(last / duration); t < now; t += duration)
                {
                    if (t >= last)
                        Queue(entry, 3, e);
                }
            }
            if (looping)
            {
                for (int n = (int)(now / duration) - (int)(last / duration); n > 0; n--)
                    Queue(entry, 2, null);
            }
            else if (!entry.completed && now >= duration)
            {
                entry.completed = true;
                Queue(entry, 2, null);
            }
        }

        private void Queue(TrackEntry entry, int kind, Event e)
        {
            queue.Add(delegate
            {
                entry.Raise(kind, e);
                TrackEntryDelegate handler = kind == 0 ? Start : kind == 1 ? End : kind == 2 ? Complete : null;
                if (handler != null)
                    handler(entry);
                if (kind == 3 && Event != null)
                    Event(entry, e);
            });
        }

        /// <summary>Raises the queued callbacks in order; callbacks that change the tracks queue
        /// theirs behind.</summary>
        private void Drain()
        {
            if (draining)
                return;
            draining = true;
            try
            {
                for (int i = 0; i < queue.Count; i++)
                    queue[i]();
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }
    }
}

// Stands in for the Spine runtime's AnimationState and TrackEntry: tracks that play and loop animations and raise Complete.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop, completed;
        internal float trackTime;

        public Animation Animation { get { return animation; } }
    }

    /// <summary>Plays animations on numbered tracks. Complete is raised, after the update that
    /// reaches it, each time an entry reaches the end of its animation (each loop when looping). A
    /// non-looping entry stays current after it completes until another replaces it.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            TrackEntry entry = new TrackEntry();
            entry.animation = new Animation(animationName, Animation.DefaultDuration);
            entry.loop = loop;
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
                tracks[trackIndex] = null;
        }

        public void Update(float delta)
        {
            List<TrackEntry> completed = new List<TrackEntry>();
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                    continue;
                float last = entry.trackTime, now = last + delta, duration = entry.animation.duration;
                entry.trackTime = now;
                if (entry.loop && duration > 0)
                {
                    for (int n = (int)(now / duration) - (int)(last / duration); n > 0; n--)
                        completed.Add(entry);
                }
                else if (!entry.completed && now >= duration)
                {
                    entry.completed = true;
                    completed.Add(entry);
                }
            }
            for (int i = 0; i < completed.Count; i++)
            {
                if (Complete != null)
                    Complete(completed[i]);
            }
        }
    }
}

// Stand-in for the Spine runtime (spine-csharp): AnimationState plays animations on tracks,
// queues entries, and raises Complete and the keyed events as its time advances.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data) { this.data = data; }

        /// <summary>Replaces the track's entry and drops what was queued after it.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(Find(animationName), loop, 0);
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues after the last entry of the track. A delay of 0 or less is counted from the end of
        /// that entry (its next loop end when looping); a positive delay from its start.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
                return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null)
                last = last.next;
            float duration = last.AnimationEnd;
            if (delay <= 0)
                delay += duration == 0 ? last.TrackTime : last.Loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime);
            last.next = new TrackEntry(Find(animationName), loop, delay);
            return last.next;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>
        /// Advances every track. Keyed events and Complete (each loop end, or once at the end of a
        /// non-looping entry) fire for the time passed; then a due queued entry starts.
        /// </summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                    continue;
                float last = entry.lastTime, now = entry.TrackTime + delta, duration = entry.AnimationEnd;
                entry.TrackTime = entry.lastTime = now;
                bool cycles = entry.Loop && duration > 0;
                List<Event> fired = new List<Event>(); // null stands for Complete
                for (int k = cycles ? (int)(Math.Max(last, 0) / duration) : 0; k <= (cycles ? (int)(now / duration) : 0); k++)
                {
                    foreach (Event e in entry.Animation.events)
                        if (last < k * duration + e.Time && k * duration + e.Time <= now)
                            fired.Add(e);
                    if (last < (k + 1) * duration && (k + 1) * duration <= now)
                        fired.Add(null);
                }
                foreach (Event e in fired)
                {
                    if (e == null)
                        Complete?.Invoke(entry);
                    else
                        Event?.Invoke(entry, e);
                }
                TrackEntry next = entry.next;
                if (next != null && tracks[i] == entry && now >= next.delay)
                {
                    tracks[i] = next;
                    next.TrackTime = now - next.delay;
                }
            }
        }

        /// <summary>The animations of the tracks, as Spine prints them.</summary>
        public override string ToString()
        {
            string names = string.Join(", ", tracks.FindAll(t => t != null));
            return names.Length == 0 ? "<none>" : names;
        }

        Animation Find(string animationName)
        {
            return data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, "animationName");
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        /// <summary>Seconds this entry has played.</summary>
        public float TrackTime { get; set; }
        public float AnimationEnd { get { return Animation.Duration; } }
        internal float delay;
        internal float lastTime = -1;
        internal TrackEntry next;

        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation;
            Loop = loop;
            this.delay = delay;
        }

        public override string ToString() { return Animation.Name; }
    }
}

// Stand-in for Spine's AnimationState and TrackEntry: per-track queues of animations advanced
// by time. No skeleton is posed (the art is not shipped); only which entry plays where and when.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public Animation Animation { get; private set; }
        public int trackIndex;
        public bool loop;
        public float delay;
        // Seconds since the entry's animation began; negative while its delay runs.
        public float trackTime;
        // The entry queued to start when this one ends.
        public TrackEntry next;

        public TrackEntry(int trackIndex, Animation animation, bool loop, float delay)
        {
            this.trackIndex = trackIndex;
            Animation = animation;
            this.loop = loop;
            this.delay = delay;
        }
    }

    public class AnimationState
    {
        readonly List<Animation> animations;

        // Tracks.Items[i] is the entry playing on track i, or null when none.
        public ExposedList<TrackEntry> Tracks { get; private set; }

        // animations: the ones AddAnimation may name.
        public AnimationState(IEnumerable<Animation> animations)
        {
            this.animations = new List<Animation>(animations);
            Tracks = new ExposedList<TrackEntry>();
        }

        // Queues the named animation on a track after what is already there; on an empty track
        // it starts at once, after its delay. A queued entry starts (after its delay) when the one
        // before it ends; a looping entry ends at the end of a loop once something is queued behind it.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException("trackIndex");
            Animation animation = animations.Find(a => a.Name == animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");

            var entry = new TrackEntry(trackIndex, animation, loop, delay);
            while (Tracks.Count <= trackIndex) Tracks.Add(null);
            TrackEntry last = Tracks.Items[trackIndex];
            if (last == null)
            {
                entry.trackTime = -delay;
                Tracks.Items[trackIndex] = entry;
            }
            else
            {
                while (last.next != null) last = last.next;
                last.next = entry;
            }
            return entry;
        }

        // Advances every track by delta seconds. A non-looping entry, or a looping one with an entry
        // queued behind it, leaves its track when its animation's duration is reached; the next queued entry (or null) takes the slot and
        // gets the time left over.
        public void Update(float delta)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                TrackEntry entry = Tracks.Items[i];
                if (entry == null) continue;
                entry.trackTime += delta;
                while (entry != null && (!entry.loop || entry.next != null) && entry.trackTime >= entry.Animation.Duration)
                {
                    float left = entry.trackTime - entry.Animation.Duration;
                    TrackEntry next = entry.next;
                    entry.next = null;
                    if (next != null) next.trackTime = left - next.delay;
                    entry = next;
                }
                Tracks.Items[i] = entry;
            }
        }
    }
}

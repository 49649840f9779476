// Stand-in for the Spine runtime's AnimationState and TrackEntry (Spine, Esoteric Software; not served by any registry): which animation plays on each track, its time, and the Complete event.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        // Raised each time an animation reaches its end (every loop for a looping one).
        public event TrackEntryDelegate Complete;

        // An animation the data does not name plays for this long.
        internal const float DefaultDuration = 1f;

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = _data != null ? _data.FindAnimation(animationName) : null;
            if (animation == null)
            {
                animation = new Animation(animationName, DefaultDuration);
            }
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(animation, loop);
            _tracks[trackIndex] = entry;
            return entry;
        }

        // Advances every track by delta seconds and raises Complete for the ends passed.
        internal void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float before = entry.trackTime;
                entry.trackTime += delta;
                float length = entry.Animation.duration;
                int completions;
                if (length <= 0f)
                {
                    completions = entry.completed == 0 || entry.Loop ? 1 : 0;
                }
                else if (entry.Loop)
                {
                    completions = (int)(entry.trackTime / length) - (int)(before / length);
                }
                else
                {
                    completions = entry.completed == 0 && entry.trackTime >= length ? 1 : 0;
                }
                for (int c = 0; c < completions && _tracks[i] == entry; c++)
                {
                    entry.completed++;
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                }
            }
        }
    }

    public class TrackEntry
    {
        internal float trackTime;
        internal int completed;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; private set; }
        public bool Loop { get; private set; }
    }
}

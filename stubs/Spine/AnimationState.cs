// Stand-in for the Spine runtime (Spine): animation tracks that play over simulated time and raise Complete.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    /// <summary>
    /// Tracks advance only when Update is called with a delta, and each animation lasts
    /// DefaultDuration whatever its name. A name that no skeleton defines is accepted, whereas
    /// Spine's SetAnimation throws when it cannot find the animation.
    /// </summary>
    public class Animation
    {
        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }

        internal float Duration { get; private set; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        internal float Delay;
        internal float TrackTime;
        internal int Completions;
        internal bool Loop;

        public Animation Animation { get; internal set; }

        public float AnimationEnd
        {
            get { return Animation.Duration; }
        }
    }

    public class AnimationState
    {
        // No skeleton data ships with the project, so every animation lasts this long (seconds).
        internal const float DefaultDuration = 1f;

        private readonly Dictionary<int, List<TrackEntry>> _tracks = new Dictionary<int, List<TrackEntry>>();

        public float TimeScale { get; set; } = 1f;

        /// <summary>
        /// Complete is the only event this state raises; Spine's AnimationState also raises Start,
        /// Interrupt, End, Dispose and Event.
        /// </summary>
        public event TrackEntryDelegate Complete;

        public TrackEntry GetCurrent(int trackIndex)
        {
            List<TrackEntry> queue;
            return _tracks.TryGetValue(trackIndex, out queue) && queue.Count > 0 ? queue[0] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(animationName, loop);
            _tracks[trackIndex] = new List<TrackEntry> { entry };
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex) == null ? null : _tracks[trackIndex].Last();
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.TrackTime = -delay;
                return first;
            }
            if (delay <= 0f)
            {
                var duration = last.Animation.Duration;
                delay += last.Loop ? duration * (1 + (int)(Math.Max(last.TrackTime, 0f) / duration)) : duration;
            }
            var entry = NewEntry(animationName, loop);
            entry.Delay = delay;
            _tracks[trackIndex].Add(entry);
            return entry;
        }

        internal void ClearTrack(int trackIndex)
        {
            _tracks.Remove(trackIndex);
        }

        internal void Update(float delta)
        {
            foreach (var track in _tracks.Keys.ToArray())
            {
                var current = GetCurrent(track);
                var left = delta * TimeScale;
                while (current != null)
                {
                    current.TrackTime += left;
                    while ((current.Loop || current.Completions == 0) && GetCurrent(track) == current
                        && current.TrackTime >= current.Animation.Duration * (current.Completions + 1))
                    {
                        current.Completions++;
                        if (Complete != null)
                        {
                            Complete(current);
                        }
                    }
                    var queue = GetCurrent(track) == current ? _tracks[track] : null;
                    if (queue == null || queue.Count < 2 || current.TrackTime < queue[1].Delay)
                    {
                        break;
                    }
                    left = current.TrackTime - queue[1].Delay;
                    queue.RemoveAt(0);
                    current = queue[0];
                }
            }
        }

        private static TrackEntry NewEntry(string animationName, bool loop)
        {
            return new TrackEntry { Animation = new Animation(animationName, DefaultDuration), Loop = loop };
        }
    }
}

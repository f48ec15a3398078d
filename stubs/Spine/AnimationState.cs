// Stand-in for the Spine runtime's AnimationState and TrackEntry (namespace Spine). No skeleton data is loaded, so
// every animation lasts AnimationState.DefaultDuration seconds. SetAnimation starts a track entry; the skeleton
// component that owns the state advances it each frame (Update), and when the entry's time is up it fires
// TrackEntry.Complete and AnimationState.Complete (a looping entry fires them at the end of each cycle).
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public event AnimationState.TrackEntryDelegate Complete;

        public float mixDuration;

        internal string animationName;
        internal bool loop;
        internal float duration = AnimationState.DefaultDuration;
        internal float trackTime;

        internal void OnComplete() { Complete?.Invoke(this); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Length of every animation, in seconds.</summary>
        public static float DefaultDuration = 1f;

        public event TrackEntryDelegate Complete;

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        internal TrackEntry Current(int trackIndex)
        {
            tracks.TryGetValue(trackIndex, out TrackEntry entry);
            return entry;
        }

        /// <summary>Advances every track by delta seconds.</summary>
        internal void Update(float delta)
        {
            if (!(delta > 0)) return; // also NaN: 0 * infinity when a timeScale is 1 / Time.timeScale while paused
            foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(tracks))
            {
                TrackEntry entry = pair.Value;
                float before = entry.trackTime;
                entry.trackTime += delta;
                if (entry.duration <= 0) continue;
                // A looping entry completes at the end of each cycle; a single one completes once and holds its end.
                int fires = entry.loop
                    ? (int)(entry.trackTime / entry.duration) - (int)(before / entry.duration)
                    : (before < entry.duration && entry.trackTime >= entry.duration ? 1 : 0);
                for (int i = 0; i < fires; i++)
                {
                    if (tracks[pair.Key] != entry) break; // replaced by a Complete handler
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                }
            }
        }
    }
}

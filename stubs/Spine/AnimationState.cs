// Stand-in for Spine's AnimationState (Spine runtime): keeps the animation set on each track and lets its track time run on.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        // Replaces whatever plays on the track with the named animation, starting from its beginning.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        // Advances every track by the elapsed time, each at its own speed.
        public void Update(float delta)
        {
            foreach (TrackEntry entry in tracks)
            {
                if (entry != null)
                {
                    entry.TrackTime += delta * entry.timeScale;
                }
            }
        }
    }
}

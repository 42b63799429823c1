// Stand-in for Spine's AnimationState (Spine runtime): keeps the animation set on each track.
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
    }
}

// Stand-in for Spine's TrackEntry (Spine runtime): one animation playing on a track, with its speed and elapsed time.
namespace Spine
{
    public class TrackEntry
    {
        public float timeScale = 1f;

        public TrackEntry(int trackIndex, string animationName, bool loop)
        {
            TrackIndex = trackIndex;
            AnimationName = animationName;
            Loop = loop;
        }

        public int TrackIndex { get; private set; }
        public string AnimationName { get; private set; }
        public bool Loop { get; private set; }
        public float TrackTime { get; set; }
    }
}

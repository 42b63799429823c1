// Stand-in for Spine's TrackEntry (Spine runtime): one animation playing on a track, with its speed.
namespace Spine
{
    public class TrackEntry
    {
        public float timeScale = 1f;

        public TrackEntry(int trackIndex, string animationName, bool loop)
        {
            AnimationName = animationName;
        }

        public string AnimationName { get; private set; }
    }
}

// Stand-in for DOTween's Ease, LoopType and TweenCallback (DG.Tweening), with the ease curves the game uses.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, and Linear is the first value, whereas DOTween's Ease begins
    /// with Unset, so the numeric values differ.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        InOutBack,
        OutBounce
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which is missing here.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    internal static class EaseCurve
    {
        private const float Overshoot = 1.70158f;

        // The eased fraction for a time fraction t from 0 to 1 (the back eases overshoot).
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.InOutBack:
                {
                    float s = Overshoot * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s + 1f) * t - s));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                }
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }
}

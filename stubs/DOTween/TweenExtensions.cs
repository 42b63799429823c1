// Stand-in for DOTween's TweenExtensions (DG.Tweening): the control the game calls on a running tween or sequence.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Stops the tween where it is, without its OnComplete; a null tween is left alone.
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                TweenManager.Remove(t);
            }
        }
    }
}

// Stand-in for DOTween's TweenExtensions (no DOTween here): the controls the game calls on a tween
// in play.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween where it stands, without completing it.
        /// </summary>
        public static void Kill(this Tween t)
        {
            t.isActive = false;
        }
    }
}

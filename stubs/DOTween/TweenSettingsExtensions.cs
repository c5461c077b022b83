// Stand-in for DOTween's TweenSettingsExtensions (no DOTween here): the settings the game chains
// onto a tween, each returning the tween itself.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Waits delay seconds before the tween starts.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.hasEase = true;
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// Called once the tween has reached its end value.
        /// </summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// With isIndependentUpdate true the tween runs on unscaled time, so it goes on while
        /// Time.timeScale is 0.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }
}

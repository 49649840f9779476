// Stand-in for DOTween's DOVirtual (DG.Tweening, Demigiant; not served by any registry): DelayedCall, a callback after a delay.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        // Calls back after delay seconds; by default the delay runs on unscaled time.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.DoAppendInterval(delay);
            sequence.onComplete = callback;
            sequence.isIndependentUpdate = ignoreTimeScale;
            return sequence;
        }
    }
}

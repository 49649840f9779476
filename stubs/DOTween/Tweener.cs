// Stand-in for DOTween's Tweener (DG.Tweening, Demigiant; not served by any registry): a tween that moves one value from its start to an end value.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }

    // The one kind of tweener behind DOTween.To and the DO shortcuts: reads the start value when it first
    // plays and writes lerp(start, end, eased time) through the setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;
        private T _endValue;

        // Optional: given the start value and the configured end, the end to tween to (rotation modes, paths).
        internal Func<T, T, T> resolveEnd;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            this.duration = duration < 0f ? 0f : duration;
        }

        internal override void Startup()
        {
            base.Startup();
            _startValue = _getter();
            if (resolveEnd != null)
            {
                _endValue = resolveEnd(_startValue, _endValue);
            }
        }

        internal override void ApplyPosition(float prev, float position, bool fireCallbacks)
        {
            int loop;
            float local;
            Split(position, out loop, out local);
            float eased;
            if (duration <= 0f)
            {
                eased = loopType == LoopType.Yoyo && loop % 2 == 1 ? 0f : 1f;
            }
            else
            {
                bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
                eased = EasedFraction(backwards ? duration - local : local);
            }
            _setter(_lerp(_startValue, _endValue, eased));
        }

        internal override void ApplyRewind()
        {
            _setter(_lerp(_startValue, _endValue, 0f));
        }
    }
}

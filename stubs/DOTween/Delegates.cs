// Stand-in for DOTween's delegates (DG.Tweening, Demigiant; not served by any registry): TweenCallback, EaseFunction, and DOGetter/DOSetter in DG.Tweening.Core.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

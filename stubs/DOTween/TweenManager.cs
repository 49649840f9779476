// Stand-in for DOTween's tween manager and its DOTweenComponent (DG.Tweening.Core, Demigiant; not served by any registry): holds the live tweens and moves them once a frame from a hidden DontDestroyOnLoad component.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        // When the engine tears everything down, the live tweens go with it.
        private void OnDestroy()
        {
            TweenManager.KillAll();
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> ActiveTweens = new List<Tween>();
        private static DOTweenComponent _component;

        internal static void Add(Tween tween)
        {
            EnsureComponent();
            ActiveTweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            ActiveTweens.Remove(tween);
        }

        // Live top-level tweens (not the ones nested in a sequence).
        internal static List<Tween> Snapshot()
        {
            return new List<Tween>(ActiveTweens);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            // Tweens created during this pass start on the next frame.
            List<Tween> tweens = Snapshot();
            for (int i = 0; i < tweens.Count; i++)
            {
                Tween tween = tweens[i];
                if (tween.active && !tween.isSequenced)
                {
                    tween.Update(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
        }

        internal static void KillAll()
        {
            foreach (Tween tween in Snapshot())
            {
                tween.DoKill();
            }
        }

        private static void EnsureComponent()
        {
            if (_component != null)
            {
                return;
            }
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            _component = go.AddComponent<DOTweenComponent>();
        }
    }
}

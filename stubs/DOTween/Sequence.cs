// Stand-in for DOTween's Sequence (DG.Tweening, Demigiant; not served by any registry): a timeline of tweens, intervals and callbacks played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastInsertTime;
        private int _currentLoop;
        // Last applied position on the timeline; -1 before the first frame of a loop run.
        private float _lastTimeline = -1f;

        /// <summary>
        /// The Sequence starts with a Linear ease, and ApplyPosition never reads easeType, so an
        /// ease set on it later has no effect and the timeline always plays at even speed. DOTween
        /// instead eases the whole Sequence timeline.
        /// </summary>
        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(Tween tween, float atPosition)
        {
            if (tween == null || !tween.active || tween.isSequenced || ReferenceEquals(tween, this))
            {
                UnityEngine.Debug.LogWarning("DOTween: a null, killed or already nested tween cannot be added to a Sequence");
                return;
            }
            Core.TweenManager.Remove(tween);
            tween.isSequenced = true;
            tween.isPlaying = true;
            if (tween.loops == -1)
            {
                tween.loops = 1;
            }
            float start = atPosition + tween.delay;
            tween.delay = 0f;
            tween.elapsedDelay = 0f;
            _items.Add(new Item { time = start, tween = tween });
            float end = start + tween.FullDuration();
            if (end > duration)
            {
                duration = end;
            }
        }

        internal void DoAppend(Tween tween)
        {
            _lastInsertTime = duration;
            AddTween(tween, duration);
        }

        internal void DoJoin(Tween tween)
        {
            AddTween(tween, _lastInsertTime);
        }

        internal void DoAppendInterval(float interval)
        {
            _lastInsertTime = duration;
            duration += interval;
        }

        internal void DoPrependInterval(float interval)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].time += interval;
            }
            _lastInsertTime += interval;
            duration += interval;
        }

        internal void DoAppendCallback(TweenCallback callback)
        {
            _items.Add(new Item { time = duration, callback = callback });
        }

        internal override void ApplyPosition(float prev, float position, bool fireCallbacks)
        {
            int loop;
            float local;
            Split(position, out loop, out local);
            if (loop < _currentLoop)
            {
                ApplyRewind();
            }
            while (_currentLoop < loop)
            {
                float loopEnd = Timeline(_currentLoop, duration);
                ApplyRange(_lastTimeline, loopEnd, fireCallbacks);
                if (!active)
                {
                    return;
                }
                _currentLoop++;
                if (loopType == LoopType.Yoyo)
                {
                    _lastTimeline = loopEnd;
                }
                else
                {
                    ApplyRange(loopEnd, 0f, false);
                    _lastTimeline = -1f;
                }
            }
            float target = Timeline(loop, local);
            ApplyRange(_lastTimeline, target, fireCallbacks);
            _lastTimeline = target;
        }

        internal override void ApplyRewind()
        {
            if (_lastTimeline > 0f)
            {
                ApplyRange(_lastTimeline, 0f, false);
            }
            _currentLoop = 0;
            _lastTimeline = -1f;
        }

        private float Timeline(int loop, float local)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local;
        }

        // Plays the timeline from one position to another: forwards in insertion order, backwards in reverse.
        private void ApplyRange(float from, float to, bool fireCallbacks)
        {
            if (to >= from)
            {
                for (int i = 0; i < _items.Count && active; i++)
                {
                    Item item = _items[i];
                    if (item.callback != null)
                    {
                        if (fireCallbacks && from < item.time && item.time <= to)
                        {
                            Fire(item.callback);
                        }
                        continue;
                    }
                    float length = item.tween.FullDuration();
                    if (to < item.time || (from >= item.time + length && item.tween.isComplete))
                    {
                        continue;
                    }
                    item.tween.SequenceGoto(Clamp(to - item.time, 0f, length), fireCallbacks);
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0 && active; i--)
                {
                    Item item = _items[i];
                    if (item.callback != null)
                    {
                        if (fireCallbacks && to <= item.time && item.time < from)
                        {
                            Fire(item.callback);
                        }
                        continue;
                    }
                    float length = item.tween.FullDuration();
                    if (from < item.time || to > item.time + length || !item.tween.startupDone)
                    {
                        continue;
                    }
                    item.tween.SequenceGoto(Clamp(to - item.time, 0f, length), fireCallbacks);
                }
            }
        }

        internal override void DoKill()
        {
            if (!active)
            {
                return;
            }
            base.DoKill();
            KillNested();
        }

        private void KillNested()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].tween != null)
                {
                    Sequence nested = _items[i].tween as Sequence;
                    if (nested != null)
                    {
                        nested.KillNested();
                    }
                    _items[i].tween.active = false;
                    _items[i].tween.isPlaying = false;
                }
            }
        }

        private static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }
}

/*
 * Small shared helpers of the match-3 engine: the direction tables (the four straight sides, the
 * eight neighbour offsets, the bit-flag direction map and the corner tables that BorderedTile
 * draws its borders from), waits that last until a condition has held for a while, random picks
 * from a list, a 2D vector rotation, a child sprite maker and the name of a playing animation.
 * Field y grows upwards: the Top neighbour of (x, y) is (x, y + 1).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public static class Utils
    {
        /// <summary>
        /// The corners of a tile; BorderedTile indexes its border renderers by this value.
        /// </summary>
        public enum TileBorder
        {
            LeftTop,
            LeftBottom,
            RightTop,
            RightBottom
        }

        public const int DIR_TOP = 1;
        public const int DIR_BOTTOM = 2;
        public const int DIR_LEFT = 4;
        public const int DIR_RIGHT = 8;
        public const int DIR_TOP_LEFT = 16;
        public const int DIR_TOP_RIGHT = 32;
        public const int DIR_BOTTOM_LEFT = 64;
        public const int DIR_BOTTOM_RIGHT = 128;

        public static readonly Side[] straightSides = { Side.Top, Side.Bottom, Side.Left, Side.Right };

        /// <summary>
        /// The eight neighbour offsets, one row a neighbour: [i, 0] is dx and [i, 1] is dy.
        /// </summary>
        public static readonly int[,] Dir8 =
        {
            { 0, 1 }, { 1, 1 }, { 1, 0 }, { 1, -1 },
            { 0, -1 }, { -1, -1 }, { -1, 0 }, { -1, 1 }
        };

        /// <summary>
        /// Single-bit direction flag -> { dx, dy } of the neighbour in that direction.
        /// </summary>
        public static readonly Dictionary<int, int[]> DirMap = new Dictionary<int, int[]>
        {
            { DIR_TOP, new[] { 0, 1 } },
            { DIR_BOTTOM, new[] { 0, -1 } },
            { DIR_LEFT, new[] { -1, 0 } },
            { DIR_RIGHT, new[] { 1, 0 } },
            { DIR_TOP_LEFT, new[] { -1, 1 } },
            { DIR_TOP_RIGHT, new[] { 1, 1 } },
            { DIR_BOTTOM_LEFT, new[] { -1, -1 } },
            { DIR_BOTTOM_RIGHT, new[] { 1, -1 } }
        };

        /// <summary>
        /// For each corner, the direction flags that touch it: its vertical side, its horizontal
        /// side and the diagonal between them.
        /// </summary>
        public static readonly Dictionary<TileBorder, int[]> GroundBorderNears = new Dictionary<TileBorder, int[]>
        {
            { TileBorder.LeftTop, new[] { DIR_LEFT, DIR_TOP, DIR_TOP_LEFT } },
            { TileBorder.LeftBottom, new[] { DIR_LEFT, DIR_BOTTOM, DIR_BOTTOM_LEFT } },
            { TileBorder.RightTop, new[] { DIR_RIGHT, DIR_TOP, DIR_TOP_RIGHT } },
            { TileBorder.RightBottom, new[] { DIR_RIGHT, DIR_BOTTOM, DIR_BOTTOM_RIGHT } }
        };

        /// <summary>
        /// For each corner, the open-side combinations that get a sprite; the position in the
        /// array is the sprite index: 0 outer corner (both sides and the diagonal open), 1 edge
        /// along the horizontal side, 2 edge along the vertical side, 3 inner corner (only the
        /// diagonal open). Any other combination hides the corner.
        /// </summary>
        public static readonly Dictionary<TileBorder, int[]> GroundBorderMasks = new Dictionary<TileBorder, int[]>
        {
            { TileBorder.LeftTop, CornerMasks(DIR_LEFT, DIR_TOP, DIR_TOP_LEFT) },
            { TileBorder.LeftBottom, CornerMasks(DIR_LEFT, DIR_BOTTOM, DIR_BOTTOM_LEFT) },
            { TileBorder.RightTop, CornerMasks(DIR_RIGHT, DIR_TOP, DIR_TOP_RIGHT) },
            { TileBorder.RightBottom, CornerMasks(DIR_RIGHT, DIR_BOTTOM, DIR_BOTTOM_RIGHT) }
        };

        static int[] CornerMasks(int vertical, int horizontal, int diagonal)
        {
            return new[]
            {
                vertical | horizontal | diagonal,
                horizontal | diagonal,
                vertical | diagonal,
                diagonal
            };
        }

        public static int SideOffsetX(Side side)
        {
            switch (side)
            {
                case Side.Left: return -1;
                case Side.Right: return 1;
                default: return 0;
            }
        }

        public static int SideOffsetY(Side side)
        {
            switch (side)
            {
                case Side.Top: return 1;
                case Side.Bottom: return -1;
                default: return 0;
            }
        }

        /// <summary>
        /// Keeps a coroutine waiting until the condition has held for delay seconds without a
        /// break. One instance can be yielded again and again: it starts over after each finish.
        /// </summary>
        public class WaitWhile : CustomYieldInstruction
        {
            readonly Func<bool> _condition;
            readonly float _delay;
            float _trueSince = -1f;

            public WaitWhile(Func<bool> condition, float delay)
            {
                _condition = condition;
                _delay = delay;
            }

            public override bool keepWaiting
            {
                get
                {
                    if (!_condition())
                    {
                        _trueSince = -1f;
                        return true;
                    }
                    if (_trueSince < 0f)
                        _trueSince = Time.time;
                    if (Time.time - _trueSince >= _delay)
                    {
                        _trueSince = -1f;
                        return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// A coroutine that ends once the condition has held for delay seconds without a break.
        /// </summary>
        public static IEnumerator WaitFor(Func<bool> condition, float delay = 0f)
        {
            yield return new WaitWhile(condition, delay);
        }

        /// <summary>
        /// Up to count distinct elements of source that pass the filter, in random order.
        /// </summary>
        public static List<T> GetRandomElements<T>(List<T> source, Func<T, bool> filter, int count)
        {
            List<T> candidates = new List<T>();
            foreach (T item in source)
            {
                if (filter(item))
                    candidates.Add(item);
            }
            List<T> result = new List<T>();
            while (result.Count < count && candidates.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, candidates.Count);
                result.Add(candidates[index]);
                candidates.RemoveAt(index);
            }
            return result;
        }

        /// <summary>
        /// Turns v about the z axis by angle degrees (counter-clockwise); z is kept.
        /// </summary>
        public static Vector3 Rotate2DVec(Vector3 v, float angle)
        {
            float rad = angle * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float sin = Mathf.Sin(rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        /// <summary>
        /// Adds a child GameObject with a SpriteRenderer at the parent's origin, drawn at the given
        /// sorting order.
        /// </summary>
        public static SpriteRenderer CreateChildSprite(Transform parent, string name, int sortingOrder)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sortingOrder = sortingOrder;
            return sr;
        }

        /// <summary>
        /// The name of the first clip the Animation is playing, or null when none plays.
        /// </summary>
        public static string GetCurrAnimationName(Animation animation)
        {
            foreach (AnimationState state in animation)
            {
                if (animation.IsPlaying(state.name))
                    return state.name;
            }
            return null;
        }
    }
}

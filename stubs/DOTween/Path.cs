// Stand-in for DOTween's path plugin (DG.Tweening.Plugins.Core.PathCore, Demigiant; not served by any registry): a linear or Catmull-Rom path through waypoints, walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class Path
    {
        private readonly Vector3[] _waypoints;
        private readonly PathType _type;
        private readonly int _resolution;
        private readonly List<Vector3> _points = new List<Vector3>();
        private readonly List<float> _lengths = new List<float>();

        internal Path(Vector3[] waypoints, PathType type, int resolution)
        {
            _waypoints = waypoints ?? new Vector3[0];
            _type = type;
            _resolution = resolution < 1 ? 1 : resolution;
        }

        // Samples the path from the start position through the waypoints into a polyline.
        internal void Build(Vector3 start)
        {
            List<Vector3> nodes = new List<Vector3>();
            nodes.Add(start);
            nodes.AddRange(_waypoints);
            _points.Clear();
            _lengths.Clear();
            _points.Add(start);
            _lengths.Add(0f);
            for (int i = 0; i < nodes.Count - 1; i++)
            {
                int steps = _type == PathType.CatmullRom ? _resolution : 1;
                for (int s = 1; s <= steps; s++)
                {
                    float u = (float)s / steps;
                    Vector3 p = _type == PathType.CatmullRom
                        ? CatmullRom(nodes[Math.Max(i - 1, 0)], nodes[i], nodes[i + 1], nodes[Math.Min(i + 2, nodes.Count - 1)], u)
                        : Lerp.Vec3(nodes[i], nodes[i + 1], u);
                    Vector3 prev = _points[_points.Count - 1];
                    float dx = p.x - prev.x, dy = p.y - prev.y, dz = p.z - prev.z;
                    _lengths.Add(_lengths[_lengths.Count - 1] + (float)Math.Sqrt(dx * dx + dy * dy + dz * dz));
                    _points.Add(p);
                }
            }
        }

        // The point at this fraction of the path's length.
        internal Vector3 Evaluate(float fraction)
        {
            if (_points.Count == 0)
            {
                return Vector3.zero;
            }
            float total = _lengths[_lengths.Count - 1];
            if (fraction <= 0f)
            {
                return _points[0];
            }
            if (fraction >= 1f || total <= 0f)
            {
                return _points[_points.Count - 1];
            }
            float distance = fraction * total;
            for (int i = 1; i < _points.Count; i++)
            {
                if (_lengths[i] >= distance)
                {
                    float span = _lengths[i] - _lengths[i - 1];
                    float u = span > 0f ? (distance - _lengths[i - 1]) / span : 1f;
                    return Lerp.Vec3(_points[i - 1], _points[i], u);
                }
            }
            return _points[_points.Count - 1];
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u), CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float u)
        {
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }
    }
}

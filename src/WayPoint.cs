using System;
using UnityEngine;

// One point of a garden animal's way: where to go, and how long to stay there before the next point
// (WaypointsMovementAI waits pauseTime seconds when it is above zero).
[Serializable]
public class WayPoint
{
    public Vector3 wayPoint;
    public float pauseTime;
}

/*
 * Scene-wide access point to one WaypointPathfinder per zone. Awake stores the instance and
 * activates every pathfinder.
 */
using UnityEngine;

public class PathfinderManager : MonoBehaviour
{
    private static PathfinderManager instance;

    public static PathfinderManager Instance
    {
        get { return instance; }
        private set { }
    }

    public WaypointPathfinder[] waypointPathfinders;

    public WaypointPathfinder ZonePathfinder(WaypointsZone zone)
    {
        // The zone enum's integer value is used as the array index, so the array order must match
        // the enum order.
        return waypointPathfinders[(int) zone];
    }

    private void Awake() {
        instance = this;        
        foreach( var w in waypointPathfinders ) w.gameObject.SetActive(true);
    }
}

// Zone of the garden's waypoint graphs: its number is the index of the zone's WaypointPathfinder in
// PathfinderManager.waypointPathfinders. Characters and passers get their zone set in the inspector,
// by number, so no zone is named in code.
public enum WaypointsZone
{
}

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class WaypointCreator : MonoBehaviour
{
    GameObject _waypointPrefab;
    GameObject _plane = null;
    Transform _selectedWaypoint;
}

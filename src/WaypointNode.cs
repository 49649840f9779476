/*
 * Stores one graph node as a scene component, with position, ID, name, locked flag and neighbours,
 * plus the parent and F, G, H values a path search fills in.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class WaypointNode : MonoBehaviour {
	public bool locked;
	public Vector3 position;
	public int ID; //Node Unique ID
	public WaypointNode parent;//To be set the parent node
	public float F; //Evaluation Function used in AStar
	public float H; //Heuristic
	public float G; //Cost

	public string nodeName = string.Empty;
	public List<WaypointNode> neighbors; //childern - next nodes
	public WaypointNode(){}

	/// <summary>
	/// F, G and H default to zero and neighbours to null unless passed.
	/// </summary>
	public WaypointNode(Vector3 p, int id, WaypointNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
		this.position = p;
		this.ID = id;
		this.parent = wpParent;
		this.neighbors = n;
		this.F = f;
		this.G = g;
		this.H = h;
	}

    /// <summary>
    /// Hidden in the Inspector but still public and serialized; starts false.
    /// </summary>
    [HideInInspector]
    public bool isActive = false;
}

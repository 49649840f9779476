/*
 * Serializable per-bubble data: an image name, a position, a debug color and 2D path points that
 * GetPath turns into 3D waypoints, in stored or reversed order.
 */
using System;
using UnityEngine;

[Serializable]
public class BubbleSettings
{
    public string imageName;
    public Vector2 position;
    public Vector2[] path;
    public Color debugColor;

        public Vector3[] GetPath(bool inDirect = false)
        {
            Vector3[] newPath = new Vector3[path.Length];

            for (int i = 0; i < path.Length; i++)
            {
                newPath[i] = inDirect ? path[path.Length - 1 - i] : path[i];
            }

            return newPath;
        }

	/// <summary>
	/// Same order rule, plus target as one extra final point: path [A,B] reversed with target S
	/// gives [B,A,S].
	/// </summary>
	public Vector3[] GetPath(Vector3 target, bool inDirect = false)
	{
		Vector3[] array = new Vector3[path.Length + 1];
		for (int i = 0; i < path.Length; i++)
		{
			array[i] = ((!inDirect) ? ((Vector3)path[i]) : ((Vector3)path[path.Length - 1 - i]));
		}
        array[path.Length] = target;
		return array;
	}
}

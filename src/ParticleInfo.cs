using UnityEngine;

// Where a cached object's particle system sat (its parent and local position, rotation and scale),
// so ScriptablePSAnimation can put a new particle holder back in the same place.
public struct ParticleInfo
{
    public Transform parentObj;
    public Vector3 pos;
    public Vector3 rot;
    public Vector3 scale;
}

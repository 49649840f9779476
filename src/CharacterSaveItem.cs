/*
 * Holds one character's saved placement and look: name, prefab name, current skin, idle flag, an
 * AnimBoolParameter string, and position and rotation split into six float properties with short
 * serializer keys. SetPosition and SetRotation copy a Vector3's components into those floats, and
 * GetPosition and GetRotation build a new Vector3 from them, so callers work with vectors while
 * the serializer sees plain numbers.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(CharacterSaveItemSerializer))]
public class CharacterSaveItem
{
	[ExtendedDataMember("name")]
	public string Name { get; set; }

	[ExtendedDataMember("x")]
	public float X { get; set; }

    [ExtendedDataMember("y")]
	public float Y { get; set; }

	[ExtendedDataMember("z")]
	public float Z { get; set; }

	[ExtendedDataMember("rx")]
	public float RX { get; set; }

	[ExtendedDataMember("ry")]
	public float RY { get; set; }

	[ExtendedDataMember("rz")]
	public float RZ { get; set; }

	[ExtendedDataMember("prefabname")]
	public string PrefabName { get; set; }

	[ExtendedDataMember("currentskin")]
	public string CurrentSkin { get; set; }

    [ExtendedDataMember("idleenabled")]
    public bool IdleEnabled { get; set; }

    [ExtendedDataMember("aPar")]
    public string AnimBoolParameter { get; set; }


    public void SetPosition(UnityEngine.Vector3 v3)
    {
		X = v3.x;
		Y = v3.y;
		Z = v3.z;
    }

    public void SetRotation(UnityEngine.Vector3 v3)
    {
        RX = v3.x;
        RY = v3.y;
        RZ = v3.z;
    }

	public UnityEngine.Vector3 GetPosition()
	{
		return new UnityEngine.Vector3 {x = X, y = Y, z = Z};
	}

	public UnityEngine.Vector3 GetRotation()
    {
        return new UnityEngine.Vector3 { x = RX, y = RY, z = RZ };
    }
}

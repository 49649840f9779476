/*
 * An asset that maps sprite names to the sprites in its serialized list, building the lookup
 * dictionary lazily on the first request.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocationSpriteMapper : ScriptableObject
{
	[SerializeField]
	private Texture2D[] _atlases;

	[SerializeField]
	private Sprite[] _sprites;

	private Dictionary<string, Sprite> _dict;

	/// <summary>
	/// Arrays are equal only with the same length and the same instance at each index, so order
	/// matters.
	/// </summary>
	private bool CompareArrayElements(Sprite[] array1, Sprite[] array2)
	{
		if (array1.Length != array2.Length)
		{
			return false;
		}
		for (int i = 0; i < array1.Length; i++)
		{
			if (array1[i].GetInstanceID() != array2[i].GetInstanceID())
			{
				return false;
			}
		}
		return true;
	}

	public Sprite GetSpriteByName(string name)
	{
		if (this._dict == null)
		{
			// The dictionary is built once and throws on duplicate sprite names; later changes to
			// _sprites are not seen.
			this._dict = this._sprites.ToDictionary((Sprite x) => x.name);
		}
		Sprite result;
		// An unknown name leaves the result null.
		this._dict.TryGetValue(name, out result);
		return result;
	}
}

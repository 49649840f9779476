/*
 * A scene component that lists location parts, each naming a bundle plus sprite paths with the
 * renderers that should show each sprite. The most recently awakened instance is exposed
 * statically and cleared when it is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocationAssetsHolder : MonoBehaviour
{
	[Serializable]
	public struct LocationSprites
	{
		public string spritePath;

		public List<SpriteRenderer> spriteRenderers;
	}

	[Serializable]
	public struct LocationPart
	{
		public string bundleName;

		public List<LocationSprites> sprites;
	}

	public static LocationAssetsHolder Instance;

	[SerializeField]
	private bool _spritesLoaded;

	public bool IsSpritesLoaded
	{
		get
		{
			return this._spritesLoaded;
		}
	}

	public List<LocationPart> locationParts = new List<LocationPart>();

	private void Awake()
	{
		LocationAssetsHolder.Instance = this;
	}

	private void OnDestroy()
	{
		LocationAssetsHolder.Instance = null;
	}

	public LocationPart GetPart(string bundleName)
	{
		// When nothing matches, this returns a default LocationPart with null bundleName and null
		// sprites.
		return this.locationParts.Find((LocationPart x) => x.bundleName == bundleName);
	}
}

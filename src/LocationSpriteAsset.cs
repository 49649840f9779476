/*
 * Acts as a SpriteRenderer placeholder filled with a bundle sprite. It stores renderer settings
 * (sorting layer and order, flips, material): FillFieldsBySpriteRenderer captures them, and
 * FillSpriteRendererFields reapplies them when PutObject receives the sprite. It always reports
 * that it needs loading, its key is spritePath, and ClearObject removes only the sprite.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class LocationSpriteAsset : BaseLocationAsset
{
	public string spritePath;

	public string sortingLayerName;

	public int sortingOrder;

	public bool flipX;

	public bool flipY;

	public Material material;

	public void FillFieldsBySpriteRenderer(SpriteRenderer sr)
	{
		this.sortingLayerName = sr.sortingLayerName;
		this.sortingOrder = sr.sortingOrder;
		this.flipX = sr.flipX;
		this.flipY = sr.flipY;
		this.material = sr.sharedMaterial;
	}

	public void FillSpriteRendererFields(SpriteRenderer sr)
	{
		sr.sortingLayerName = this.sortingLayerName;
		sr.sortingOrder = this.sortingOrder;
		sr.flipX = this.flipX;
		sr.flipY = this.flipY;
		// A null stored material leaves the renderer's current material in place.
		if (this.material != null)
		{
			sr.sharedMaterial = this.material;
		}
	}

	public override bool NeedLoad()
	{
		return true;
	}

	public override void PutObject(UnityEngine.Object obj)
	{
		Sprite sprite = obj as Sprite;
		// A null or non-Sprite object is logged, and the renderer is left unchanged.
		if (sprite == null)
		{
			Debug.LogError("sprite not found at path: " + this.spritePath, base.gameObject);
			return;
		}
		SpriteRenderer spriteRenderer = base.gameObject.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = sprite;
		this.FillSpriteRendererFields(spriteRenderer);
	}

	public override string GetFullPath()
	{
		return this.spritePath;
	}

	public override BaseLocationAsset.LoadAssetType GetLoadAssetType()
	{
		return BaseLocationAsset.LoadAssetType.Sprite;
	}

	public override void ClearObject()
	{
		SpriteRenderer component = base.gameObject.GetComponent<SpriteRenderer>();
		if (component != null)
		{
			// Only the sprite is cleared; sorting, flips and material stay as they are.
			component.sprite = null;
		}
	}
}

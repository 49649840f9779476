/*
 * Keeps a small mask texture with one PixelsPerCell-square block per grid cell, red where a cell
 * is active and clear elsewhere, and binds it to the sprite material under TextureParamName.
 * SetSprite maps MaskRect, given as fractions of the sprite, to the material's mask offset and
 * scale, and to a pixel rectangle that the offset queries measure from. SetCell edits only the
 * texture in memory, and nothing shows until Apply uploads it and sets it on the material.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteGridMask : MonoBehaviour
{
    public SpriteRenderer Sr;
    public FilterMode TexFilterMode = FilterMode.Point;
    public int GridSizeX;
    public int GridSizeY;
    public int PixelsPerCell = 1;
    public TextureWrapMode TexWrapMode = TextureWrapMode.Clamp;
    public string TextureParamName = "_MaskTex";
    public Rect MaskRect;

    Texture2D _maskTex = null;
    Rect _maskRect = new Rect();
    Rect _maskRectInPixels = new Rect();
    int texSizeX;
    int texSizeY;

    void Awake()
    {
        if (Sr == null)
        {
            Sr = GetComponent<SpriteRenderer>();
        }

        // Grid sizes are forced to at least 1, so the texture is never zero-sized and the offset
        // methods never divide by zero.
        GridSizeX = Mathf.Max(1, GridSizeX);
        GridSizeY = Mathf.Max(1, GridSizeY);
        // Example: an 8 by 9 grid at 4 pixels per cell gives a 32 by 36 texture.
        texSizeX = GridSizeX * PixelsPerCell;
        texSizeY = GridSizeY * PixelsPerCell;

        _maskTex = new Texture2D(texSizeX, texSizeY, TextureFormat.ARGB32, false);
        _maskTex.filterMode = TexFilterMode;
        _maskTex.wrapMode = TexWrapMode;

        for (int x = 0; x < texSizeX; x++)
        {
            for (int y = 0; y < texSizeY; y++)
            {
                _maskTex.SetPixel(x, y, Color.clear);
            }
        }
    }

    void OnDestroy()
    {
        if (_maskTex != null)
        {
            Destroy(_maskTex);
            _maskTex = null;
        }
    }

    /// <summary>
    /// Returns the distance from the sprite pivot to the centre of cell (x, y) inside the mask
    /// rectangle, converted from pixels to world units through pixelsPerUnit.
    /// </summary>
    public Vector2 GetOffsetInUnits(int x, int y)
    {
        var worldScale = Sr.transform.localScale;
        var sourceCenter = new Vector2(Sr.sprite.pivot.x * worldScale.x, Sr.sprite.pivot.y * worldScale.y);
        var targetSize = new Vector2(_maskRectInPixels.width / GridSizeX, _maskRectInPixels.height / GridSizeY);
        var targetCenter = _maskRectInPixels.min + new Vector2(x * targetSize.x + targetSize.x * 0.5f, y * targetSize.y + targetSize.y * 0.5f);
        var diff = sourceCenter - targetCenter;
        return new Vector2(diff.x / Sr.sprite.pixelsPerUnit, diff.y / Sr.sprite.pixelsPerUnit);
    }

    public Vector2 GetOffsetInPixels(int x, int y)
    {
        return _maskRectInPixels.min + new Vector2(x * _maskRectInPixels.width / GridSizeX, y * _maskRectInPixels.height / GridSizeY);
    }    

    public void SetSprite(Sprite sprite)
    {
        Sr.sprite = sprite;

        UpdateMaskRect(MaskRect);
    }

    void UpdateMaskRect(Rect rect)
    {
        var spriteRect = Sr.sprite.rect;
        var worldScale = Sr.transform.localScale;
        _maskRect = rect;
        // MaskRect is a fraction of the sprite. For example, x 0.25 on a 200-pixel-wide sprite at
        // scale 1 gives a pixel origin of 50, truncated to whole pixels.
        _maskRectInPixels = new Rect((int)(rect.x * spriteRect.width * worldScale.x), (int)(rect.y * spriteRect.height * worldScale.y), (int)(rect.width * spriteRect.width * worldScale.x), (int)(rect.height * spriteRect.height * worldScale.y));
        // The negated origin divided by the size, and the inverse size, stretch the mask texture
        // over exactly MaskRect, so a rect 0.5 wide gives a scale of 2.
        Sr.material.SetTextureOffset(TextureParamName, new Vector2(-_maskRect.x / _maskRect.size.x, -_maskRect.y / _maskRect.size.y));
        Sr.material.SetTextureScale(TextureParamName, new Vector2(1f / _maskRect.size.x, 1f / _maskRect.size.y));
    }

    public void SetCell(int x, int y, bool active)
    {
        // Columns or rows at or above the grid size are ignored, as is any call before Awake has
        // created the texture.
        if (_maskTex != null && x < GridSizeX && y < GridSizeY)
        {
            var color = active ? Color.red : Color.clear;
            var cellGridX = x * PixelsPerCell;
            var cellGridY = y * PixelsPerCell;
            for (int dx = 0; dx < PixelsPerCell; dx++)
            {
                for (int dy = 0; dy < PixelsPerCell; dy++)
                {
                    _maskTex.SetPixel(cellGridX + dx, cellGridY + dy, color);
                }
            }
        }
    }

    public void Apply()
    {
        if (_maskTex != null)
        {
            _maskTex.Apply();
        }
        if (Sr == null)
        {
            Sr = GetComponent<SpriteRenderer>();
        }
        Sr.material.SetTexture(TextureParamName, _maskTex);
    }
}

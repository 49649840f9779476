/*
 * Replaces the highlighted, pressed and disabled sprites of the Button on the same object from
 * their references. Any state whose reference yields no sprite keeps its current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonAssetReference : BaseAssetReference
{
    public RefInfo HighLightedSpriteInfo;
    public RefInfo PressedSpriteInfo;
    public RefInfo DisabledSpriteInfo;


    public override AssetType GetAssetType()
    {
        return AssetType.Sprite;
    }

    public override void LoadObject()
    {
        Button button = GetComponent<Button>();
        if (button == null)
        {
            Debug.LogError("button component is null");
            return;
        }

        // SpriteState is a struct, so the copy is edited and then assigned back; without the final
        // assignment the button would not change.
        SpriteState spriteState = button.spriteState;

        Sprite sprite = GetAssetObject<Sprite>(HighLightedSpriteInfo);
        if (sprite != null)
        {
            spriteState.highlightedSprite= sprite;
        }

        sprite = GetAssetObject<Sprite>(PressedSpriteInfo);
        if (sprite != null)
        {
            spriteState.pressedSprite = sprite;
        }

        sprite = GetAssetObject<Sprite>(DisabledSpriteInfo);
        if (sprite != null)
        {
            spriteState.disabledSprite = sprite;
        }

        button.spriteState = spriteState;
    }

    public override bool NeedLoad()
    {
        return true;
    }
}

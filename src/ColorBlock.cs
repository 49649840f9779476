/*
 * A coloured block that breaks only from explosions or from matches of its own colour, showing
 * several sprite layers chosen by colour. Initialize loads the sprites from an asset bundle and,
 * as Block does, switches off slot gravity and locks and hides the chip underneath. TryCrush
 * lowers the level and hides a layer at level 1. At zero it restores the slot and chip, sends a
 * flying toy to the collect logic and removes the block after its Destroy clip.
 */
using UnityEngine;
using Match3Engine;
using DG.Tweening;

public class ColorBlock : Block
{
    public SpriteRenderer[] spritesToSet;

	[SerializeField] private string _spriteCollectionName;

    public override void Initialize()
    {
		SpriteCollection spriteCollection = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpriteCollection>("uibundle", _spriteCollectionName, true);
		
		
        _birth = SessionAssistant.EventCount;
        _defSlotGravity = slot.gravity;
        slot.gravity = false;
        Chip chip = slot.GetChip();
        if (chip)
        {
            _defChipLockMatch = chip.lockMatch;
            _defChipLockSwap = chip.lockSwap;
            _defChipLockGravity = chip.lockGravity;
            _defChipLockReplace = chip.lockReplace;
            chip.lockSwap = true;
            chip.lockMatch = true;
            chip.lockGravity = true;
            chip.lockReplace = true;
            chip.artRoot.SetActive(false);
        }
		
		// The sprite group is picked by color from the collection named by _spriteCollectionName
		// in uibundle.
		Sprite[] _sprites = spriteCollection.GetSpriteGroup( color ).sprites;

        if ( color >= 0 && _sprites != null)
        {
            // Copies as many sprites as both arrays allow: with 3 renderers and 2 sprites, only
            // the first two renderers change.
            for (int i = 0; i < Mathf.Clamp(spritesToSet.Length, 0, _sprites.Length); i++)
			{
				spritesToSet[i].sprite = _sprites[i];
			}
		}
        {
            // This block runs in every case, so a level 1 block starts with its second layer
            // hidden.
            if (level == 1)
                spritesToSet[level].gameObject.SetActive(false);
        }
    }
    public override bool ProcessMatchIn()
    {
        return true;
    }
    public override bool ProcessExplodeIn()
    {
        TryCrush();
        return true;
    }
    public override bool ProcessMatchNear(int nearId)
    {
        // A match of another colour leaves the block untouched and returns false.
        if (nearId != color)
            return false;
        TryCrush();
        return true;
    }

    public override void TryCrush(bool force = false)
    {       
        // Force is ignored, so at most one level is lost per event.
        if (_birth == SessionAssistant.EventCount)
            return;
        _birth = SessionAssistant.EventCount;
        Animation animation = GetComponent<Animation>();
        var eff = MonoSingleton<Match3Engine.PoolManager>.Instance.ColorBoxCrushEffect_Pool.GetObject().Spawn(null, gameObject.transform.position);
        eff.GetComponent<IPainter>().SetColor(color);
        AudioAssistant.Shot("GrassCrush");
        level--;
        FieldAssistant.main.field.blocks[slot.x, slot.y] = level;      
        // Example: a level 2 block hit once becomes 1, hides spritesToSet[1] and plays Damage. The
        // next hit plays Destroy and frees the slot.
        if (level == 1)
            spritesToSet[level].gameObject.SetActive(false);
        if (level > 0)
            animation.Play("Damage");
        if (level == 0)
        {
            animation.Play("Destroy");
            slot.gravity = _defSlotGravity;
            SlotGravity.Reshading();
            if (slot.GetChip())
            {
                slot.GetChip().lockSwap = _defChipLockSwap;
                slot.GetChip().lockMatch = _defChipLockMatch;
                slot.GetChip().lockGravity = _defChipLockGravity;
                slot.GetChip().lockReplace = _defChipLockReplace;
                slot.GetChip().artRoot.SetActive(true);
            }
            CollectLevelLogic logic = SessionAssistant.logic;
            var colData = new CollectItemData()
            {
                id = (int)Collectable.Color,
                bornPos = transform.position,
                item = transform,
                objGenerator = () =>
                {
                    return MonoSingleton<Match3Engine.PoolManager>.Instance.FlyToy_Pool.GetObject().Spawn(null, gameObject.transform.position).gameObject;
                }
            };
            logic.Collect(colData);
            float animTime = animation.GetClip("Destroy").length;
            // The object is destroyed only after the Destroy clip has had time to play.
            Destroy(gameObject, animTime);
        }
    }
}

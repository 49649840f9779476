/*
 * A field obstacle with several levels that sits on a slot. It switches off the slot's gravity,
 * locks and hides any chip under it, and restores all of it when its last level is crushed.
 * Initialize records the slot and chip settings. TryCrush lowers the level at most once per event
 * and copies the new level into the field's blocks grid. The Process methods decide which game
 * events reach TryCrush.
 */
using UnityEngine;
using Match3Engine;
using DG.Tweening;

public class Block : Immovable
{
    public int level = 1;
    public int color = -1;
    public bool persistant;
    public Sprite[] sprites;

    protected Animation _animation;
    protected SpriteRenderer _sr;
    /// <summary>
    /// Event count at creation or at the last crush. TryCrush compares it with
    /// SessionAssistant.EventCount, so one event breaks at most one level unless the crush is
    /// forced.
    /// </summary>
    protected int _birth;
    protected bool _defChipLockSwap;
    protected bool _defChipLockMatch;
    protected bool _defChipLockGravity;
    protected bool _defChipLockReplace;
    protected bool _defSlotGravity;

    void Awake()
    {
        _animation = GetComponent<Animation>();
        _sr = GetComponent<SpriteRenderer>();
        // The block registers with the field cache when created and unregisters when destroyed, so
        // the cached item lists hold only live blocks.
        FieldAssistant.main.CacheItem(this);
    }
    void OnDestroy()
    {
        FieldAssistant.main.RemoveCachedItem(this);
    }
    public void StopAnimation()
    {
        _animation.Stop();
    }
    public void PlayAnimation(string name)
    {
        _animation.Play(name);
    }
    public override void Initialize()
    {
        _birth = SessionAssistant.EventCount;
        // The original gravity and lock flags are kept so TryCrush can restore them exactly once
        // the block is gone.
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
        // Sprites are indexed from zero, so level 2 shows sprites[1]. Level must stay between 1
        // and sprites.Length.
        _sr.sprite = sprites[level - 1];
    }
    public virtual bool ProcessMatchIn()
    {
        return true;
    }
    public virtual bool ProcessExplodeIn()
    {
        TryCrush();
        return true;
    }
    public virtual bool ProcessMatchNear(int nearId)
    {
        TryCrush();
        return true;
    }
    public virtual bool ProcessClear()
    {
        level = 1;
        TryCrush(true);        
        return true;
    }
    public virtual void TryCrush(bool force = false)
    {
        if (_birth == SessionAssistant.EventCount && !force)
            return;
        _birth = SessionAssistant.EventCount;
        MonoSingleton<Match3Engine.PoolManager>.Instance.BlockCrushEffect_Pool.GetObject().Spawn(null, gameObject.transform.position);
        AudioAssistant.Shot("BlockCrush");
        // Example: a level 2 block hit once becomes level 1, writes 1 into blocks[x, y], plays
        // Destroy and shows sprites[0]. The next hit, in a later event, removes the block.
        level--;
        FieldAssistant.main.field.blocks[slot.x, slot.y] = level;
        if (level == 0)
        {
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
            //Support for old levels logic
            if (color != -1)
            {
                CollectLevelLogic logic = SessionAssistant.logic;
                var colData = new CollectItemData()
                {
                    id = (int)Collectable.Color,
                    bornPos = transform.position,
                    item = transform,
                    simple = true
                };
                if (logic.Collect(colData))
                {

                }
            }            
            slot.SetBlock(null);
            Destroy(gameObject);
        }
        else
        {
            _animation.Play("Destroy");
            _sr.sprite = sprites[level - 1];
        }
    }
}

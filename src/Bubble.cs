/*
 * A chip behaviour for a bubble that climbs one slot after each player move. It either swallows
 * the chip above or, once full, swaps places with it. Init resets the pooled chip, swallows the
 * target chip and starts MainRoutine. MainRoutine waits for a new move and calls MoveBubble, which
 * runs SwapOneItem or SwapTwoItems, or pops the bubble through ClearChipFunction when the way up
 * is blocked. Popping either hands the bubble to the collect logic or recreates the swallowed chip
 * in place, then animates and returns the object to the pool.
 */
using System.Collections;
using UnityEngine;
using Match3Engine;

public class Bubble : ChipBehaviour
{
    public float swapDuration;
    public SpriteRenderer insiderImage;

    /// <summary>
    /// True while nothing has been swallowed. EatSlotContent clears it, and MoveBubble uses it to
    /// choose between eating and swapping.
    /// </summary>
    public bool insiderEmpty;

    bool _movingUp;
    Chip _chip;
    /// <summary>
    /// Moves count already handled. MainRoutine acts only when SessionAssistant.MovesCount differs
    /// from it, so the bubble rises at most once per move.
    /// </summary>
    int _lastMovesCount;
    public void Init(Slot targetSlot, bool destroy = false)
    {
        // The chip comes from a pool, so every lock is cleared and the insider sprite is made
        // transparent before reuse.
        GetChip().lockDestroy = false;
        GetChip().lockSwap = false;
        GetChip().lockMatch = false;
        GetChip().lockReplace = false;
        GetChip().lockGravity = false;
        insiderEmpty = true;
        _movingUp = false;
        _lastMovesCount = SessionAssistant.MovesCount;
        insiderImage.color = new Color(0, 0, 0, 0);
        // A bubble created with destroy set, or one landing on another bubble, pops at once.
        // Short-circuit evaluation means targetSlot is not read when destroy is true.
        if (destroy || (targetSlot.GetChip() && targetSlot.GetChip().chipType == "Bubble"))
            ClearChipFunction();
        else
        {
            EatSlotContent(targetSlot);
            StartCoroutine(MainRoutine());
        }
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.F))
            Debug.LogError(SessionAssistant.logic.GetMiniLogic<JuiceMiniLogic>().GetBornCount());
    }

    IEnumerator MainRoutine()
    {
        while (!GetChip().destroing)
        {
            Slot targetSlot = GetChip().parentSlot.slot.topSlot;
            if (targetSlot && SessionAssistant.MovesCount > 0 && !SessionAssistant.logic.IsFinished && _lastMovesCount != SessionAssistant.MovesCount)
            {
                // A full bubble carrying chip id 8 that stands on a slot with a collector pops
                // here, and DestroyChipFunction releases its content.
                if(!insiderEmpty && GetChip().id == 8 && GetChip().parentSlot && !GetChip().lockGravity && !GetChip().swappingAnim && GetChip().parentSlot.slot && _chip.parentSlot.slot.GetCollector())
                {
                    ClearChipFunction();
                }
                // Waits through Utils.WaitFor on SessionAssistant.main.CanIWait with a 0.3 second
                // argument, then records the move count and moves the bubble.
                yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.3f));
                _lastMovesCount = SessionAssistant.MovesCount;
                if (GetChip() && !GetChip().destroing && GetChip().parentSlot)
                    MoveBubble(GetChip().parentSlot.slot.topSlot);
            }
            yield return new WaitForEndOfFrame();
        }
    }
    public void MoveBubble(Slot targetSlot)
    {
        // A busy chip skips this move entirely. MainRoutine has already recorded the move count,
        // so the next attempt comes only after the next player move.
        if (_movingUp || GetChip().destroing || GetChip().move || GetChip().swapping || GetChip().matching)
            return;
        if (targetSlot)
        {
            // The slot above must be empty or hold a chip without a shell. A shelled chip, a block
            // or no slot above pops the bubble.
            if ((targetSlot.GetChip() && (bool)targetSlot.GetChip().shell == false) || targetSlot.GetChip() == null)
            {
                if (targetSlot.GetBlock() == null)
                {
                    _movingUp = true;
                    // A full bubble swaps with the chip above, and an empty one moves in and eats
                    // it. CanMove rejects a slot with no chip, so under an empty slot the bubble
                    // stays where it is.
                    if (insiderEmpty == false)
                    {
                        if (CanMove(targetSlot))
                            StartCoroutine(SwapTwoItems(this, targetSlot.GetChip()));
                        else
                            _movingUp = false;
                    }
                    else
                    {
                        if (CanEat(targetSlot))
                            StartCoroutine(SwapOneItem(this, targetSlot, true));
                        else
                            _movingUp = false;
                    }
                }
                else
                {
                    ClearChipFunction();
                }
            }
            else
            {
                ClearChipFunction();
            }
        }
        else
        {
            ClearChipFunction();
        }
    }

    IEnumerator SwapTwoItems(Bubble b, Chip c)
    {
        Chip _bc = b.GetChip();
        if (!b || !c)
        {
            yield break;
        }
        if (_bc.parentSlot.slot.locked == true || c.parentSlot.slot.locked == true)
        { 
            _movingUp = false;
            yield break; 
        }
        SessionAssistant.main.animate++;
        SlotForChip slotA = _bc.parentSlot;
        SlotForChip slotB = c.parentSlot;
        if (!slotA || !slotB)
        {
            yield break;
        }
        var posA = slotA.transform.position;
        var posB = slotB.transform.position;
        slotA.slot.waitChip = true;
        slotB.slot.waitChip = true;
        var progress = 0.0f;
        // Each frame moves both items toward the other's start position by progress /
        // swapDuration. The loop ends early once both are gone or being destroyed.
        while (progress < swapDuration)
        {
            if (b != null && !_bc.destroing)
                b.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
            if (c != null && !c.destroing)
                c.transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
            if ((b == null || _bc.destroing) && (c == null || c.destroing))
                break;
            progress += Time.deltaTime;
            yield return 0;
        }
        // The last frame leaves progress just under swapDuration, so positions are snapped to
        // their end points. Each moved chip then gets a new movement id.
        if (b != null && !_bc.destroing)
        {
            b.transform.position = posB;
            _bc.movementID = SessionAssistant.main.GetMovementID();
        }
        if (c != null && !c.destroing)
        {
            c.transform.position = posA;
            c.movementID = SessionAssistant.main.GetMovementID();
        }
        slotA.slot.waitChip = false;
        slotB.slot.waitChip = false;
        // Chips are placed crosswise: the bubble goes into the upper slot and the other chip into
        // the bubble's old slot. Any chip being destroyed is skipped.
        if (!_bc.destroing)
            slotB.SetChip(_bc);
        if (!c.destroing)
            slotA.SetChip(c);
        _movingUp = false;
        SessionAssistant.main.animate--;
        // Raising EventCount lets blocks whose birth guard matches the old count be crushed again.
        SessionAssistant.EventCount++;
    }
    IEnumerator SwapOneItem(Bubble b, Slot sb, bool hideChip = false)
    {
        var _bc = b.GetChip();
        if (!_bc || !sb)
        { 
            yield break; 
        }
        if (_bc.parentSlot.slot.locked == true || FieldAssistant.main.IsSlotLocked(sb, false))
        { 
            _movingUp = false;
            yield break; 
        }
        sb.waitChip = true;
        SessionAssistant.main.animate++;
        SlotForChip slotA = _bc.parentSlot;
        SlotForChip slotB = sb.GetComponent<SlotForChip>();
        var posA = slotA.transform.position;
        var posB = sb.transform.position;
        var progress = 0.0f;
        while (progress < swapDuration)
        {
            if (b == null || _bc.destroing)
                break;
            b.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
            progress += Time.deltaTime;
            yield return 0;
        }
        if (b != null && !_bc.destroing)
        {
            _bc.transform.position = posB;
            _bc.movementID = SessionAssistant.main.GetMovementID();
        }
        sb.waitChip = false;
        // With hideChip set and a chip still in the target slot, the bubble eats that chip. Eating
        // also makes the bubble chip that slot's chip. Otherwise the bubble chip is set there
        // directly.
        if (hideChip && slotB.GetChip())
            EatSlotContent(slotB.slot);
        else if(!_bc.destroing)
            slotB.SetChip(_bc);
        _movingUp = false;
        SessionAssistant.main.animate--;
        SessionAssistant.EventCount++;
    }

    /// <summary>
    /// True only when CanMove passes and the chip above has one of the listed ids. For example, a
    /// bubble under chip id 8 can eat it, while one under an unlisted id stays put.
    /// </summary>
    bool CanEat(Slot slot)
    {
        if (!CanMove(slot))
            return false;
        switch (slot.GetChip().id)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 8:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Refuses a slot with no chip, a shelled chip, a block or another bubble.
    /// </summary>
    bool CanMove(Slot slot)
    {
        if (slot.GetChip() == null ||
            (slot.GetChip() && slot.GetChip().shell != null) ||
            slot.GetBlock())
        {
            return false;
        }
        if (slot.GetChip().chipType == "Bubble")
            return false;
        return true;
    }
    /// <summary>
    /// The bubble takes over the eaten chip: it shows that chip's sprite fully opaque, copies its
    /// id and lock flags, hides the original and becomes the slot's chip. The id list matches
    /// CanEat. Any other id only logs an error and leaves the bubble empty.
    /// </summary>
    void EatSlotContent(Slot slot)
    {
        switch (slot.GetChip().id)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 8:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:

                if (slot.GetChip().id == 8)
                    SessionAssistant.logic.GetMiniLogic<JuiceMiniLogic>().AddJuiceInBubble();

                insiderImage.sprite = slot.GetChip().artRoot.GetComponent<SpriteRenderer>().sprite;
                insiderImage.color = new Color(1, 1, 1, 1);
                GetChip().id = slot.GetChip().id;
                GetChip().lockDestroy = slot.GetChip().lockDestroy;
                GetChip().lockSwap = slot.GetChip().lockSwap;
                GetChip().lockMatch = slot.GetChip().lockMatch;
                GetChip().lockReplace = slot.GetChip().lockReplace;
                GetChip().lockGravity = slot.GetChip().lockGravity;
                slot.GetChip().HideChip();
                slot.SetChip(GetChip());
                insiderEmpty = false;
                break;
            default:
                Debug.LogError("Wrong chip in Bubble!");
                break;
        }
    }

    IEnumerator DestroyChipFunction()
    {
        matching = true;
        CollectLevelLogic logic = SessionAssistant.logic;
        CollectItemData data = new CollectItemData()
        {
            id = (int)Collectable.Bubble,
            item = transform,
            bornPos = transform.position
        };
        // If the collect logic accepts the bubble, it is despawned at once and any swallowed chip
        // is not given back.
        if (logic.Collect(data))
        {
            AudioAssistant.Shot("ChipCrush");
            _chip.collapseToPowerup = false;
            matching = false;
            _chip.ParentRemove();
            Despawn();
            yield break;
        }
        // Otherwise the swallowed chip is rebuilt in the bubble's slot from the id the bubble
        // copied, using a factory chosen by element kind. An empty bubble releases nothing.
        if (!insiderEmpty)
        {
            Slot _slot = GetChip().parentSlot.slot;
            switch (GetChip().id)
            {
                case (int)Elements.Apple:
                case (int)Elements.Orange:
                case (int)Elements.Wutermelon:
                case (int)Elements.Plum:
                case (int)Elements.Cherry:
                case (int)Elements.Banana:
                    FieldAssistant.main.GetNewBerry(_slot.x, _slot.y, _slot.transform.position, GetChip().id, 0, 0, false);                   
                    break;
                case (int)Elements.Nut:
                    FieldAssistant.main.GetNewNut(_slot.x, _slot.y, _slot.transform.position, 0, 0, true);
                    break;
                case (int)Elements.Juice:
                    FieldAssistant.main.GetNewJuice(_slot.x, _slot.y, _slot.transform.position, 0, 0);
                    break;
                case (int)Elements.HBomb:
                case (int)Elements.VBomb:
                case (int)Elements.ChaoticBomb:
                case (int)Elements.DecreaseTimerBomb:
                case (int)Elements.SupernovaBomb:
                    FieldAssistant.main.GetNewBombByRadius(_slot.x, _slot.y, _slot.transform.position, GetChip().id, 0, 0);
                    break;
                default:
                    Debug.LogError("Wrong chip in Bubble!");
                    break;
            }
        }

        if (_chip.collapseToPowerup)
        {
            yield return StartCoroutine(FadeChipRoutine());
        }
        else
        {
            yield return StartCoroutine(DestroyChipNowRoutine());
        }
    }
    IEnumerator FadeChipRoutine()
    {
        _chip.PlayAnimation("FadeOut");
        // Both ending routines wait 0.1 seconds, detach the chip from its slot, wait for the
        // animation to end and then despawn into the pool.
        yield return new WaitForSeconds(0.1f);
        matching = false;
        _chip.ParentRemove();
        WaitWhile wait_anim = new WaitWhile(() => _chip.AnimationIsPlaying);
        yield return wait_anim;
        Despawn();
    }
    IEnumerator DestroyChipNowRoutine()
    {
        GetChip().destroing = true;
        _chip.PlayAnimation("Destroy");
        AudioAssistant.Shot("ChipCrush");
        yield return new WaitForSeconds(0.1f);
        matching = false;
        GetChip().ParentRemove();
        WaitWhile wait_anim = new WaitWhile(() => _chip.AnimationIsPlaying);
        yield return wait_anim;
        Despawn();
    }


    public void ClearChipFunction()
    {
        StartCoroutine(DestroyChipFunction());
    }

    public override Chip GetChip()
    {
        if (_chip == null)
            _chip = GetComponent<Chip>();
        return _chip;
    }

    /// <summary>
    /// The pool hooks keep FieldAssistant.main.allBubbles in step with the bubbles currently out of
    /// the pool.
    /// </summary>
    public override void OnPoolEnter()
    {
        base.OnPoolEnter();
        FieldAssistant.main.allBubbles.Remove(this);
    }
    public override void OnPoolExit()
    {
        base.OnPoolExit();
        FieldAssistant.main.allBubbles.Add(this);
    }
}

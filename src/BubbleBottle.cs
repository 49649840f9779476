/*
 * A block that counts hits instead of losing levels. Each crush raises level and sets the
 * Animator's Level parameter. The third hit resets the count to zero and spawns a bubble above the
 * bottle.
 */
using System.Collections;
using UnityEngine;
using Match3Engine;
public class BubbleBottle : Block
{
    public Bubble bubbleTemplate;
    public Transform bubbleSpawnPos;

    Animator _animator;

    public override void Initialize()
    {
        _birth = SessionAssistant.EventCount;
        level = 0;
        _animator = GetComponent<Animator>();
    }
    /// <summary>
    /// Attaches the bottle to a slot, switches off that slot's gravity and marks it locked.
    /// </summary>
    public void SetSlot(Slot slot)
    {
        this.slot = slot;
        slot.SetBlock(this);
        slot.gravity = false;
        slot.locked = true;
        transform.SetParent(slot.transform, false);
        transform.position = slot.transform.position;
    }
    public override bool ProcessMatchNear(int nearId)
    {
        return base.ProcessMatchNear(nearId);
    }
    public override bool ProcessExplodeIn()
    {
        return base.ProcessExplodeIn();
    }
    public override bool ProcessMatchIn()
    {
        return base.ProcessMatchIn();
    }

    public float PlayAnimation(int lvl)
    {
        if (_animator == null)
            _animator = GetComponent<Animator>();
        _animator.SetInteger("Level", lvl);
        // Returns the length of the state currently playing on layer 0, which can still be the
        // state from before the new Level value applies.
        return _animator.GetCurrentAnimatorStateInfo(0).length;
    }
    public override void TryCrush(bool force = false)
    {
        // There is no birth check, so every call counts. Hits 1 and 2 set level 1 and 2, and hit 3
        // reaches 3, resets to 0 and spawns a bubble.
        level++;
        float time = PlayAnimation(level);
        if (level >= 3)
        {
            level = 0;
            StartCoroutine(SpawnBubble(time));
        }
    }
    IEnumerator SpawnBubble(float animTime)
    {
        // The spawn waits 70% of the animation length.
        yield return new WaitForSeconds(animTime * 0.7f);

        // The bubble goes to the slot above when that slot exists and has no block. Otherwise it
        // is created on the bottle's own slot and popped at once.
        if (slot.topSlot && slot.topSlot.GetBlock() == null)
        {
            var b = FieldAssistant.main.GetNewBubble(slot.topSlot.x, slot.topSlot.y, slot.topSlot.transform.position);
            b.Init(slot.topSlot);
        }
        else
        {
            var b = FieldAssistant.main.GetNewBubble(slot.x, slot.y, slot.transform.position);
            b.Init(slot.topSlot, true);
        }
    }
}

/*
 * A block that sends a flying ladybug to the collect logic on every crush. When its level reaches
 * zero it gives gravity back to its slot and destroys itself.
 */
using UnityEngine;
using Match3Engine;
using DG.Tweening;

public class Bottle : Block
{
    public string collectPrefabName;

    public override void Initialize()
    {
        slot.gravity = false;
        _birth = SessionAssistant.EventCount;
    }    
    public override void TryCrush(bool force = false)
    {
        // Force is ignored here, so even a forced crush does nothing a second time within one
        // event.
        if (_birth == SessionAssistant.EventCount)
            return;
        _birth = SessionAssistant.EventCount;
        AudioAssistant.Shot("BlockCrush");
        _animation.Play("Damage");

        CollectLevelLogic logic = SessionAssistant.logic;
        var data = new CollectItemData()
        {
            id = (int)Collectable.LadyBug,
            bornPos = transform.position,            
            punchDir = new Vector3(3, 4, 0),
            objGenerator = () =>
            {
                return MonoSingleton<Match3Engine.PoolManager>.Instance.FlyLadybug_Pool.GetObject().Spawn(null, Vector3.down * 100).gameObject;
            }
        };
        logic.Collect(data);
        level--;
        FieldAssistant.main.field.blocks[slot.x, slot.y] = level;
        if (level == 0)
        {
            // Gravity is switched on directly rather than restored from a saved value, because
            // this Initialize does not record the slot's original gravity.
            slot.gravity = true;
            SlotGravity.Reshading();
            Destroy(gameObject);
        }

    }
}

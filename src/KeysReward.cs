/*
 * A reward that adds its amount of keys through GameController, shown with the "keys" prefab.
 */
using UnityEngine;

public class KeysReward : BaseReward
{
    public KeysReward(int amount) : base(amount, RewardType.Keys) {}

    public override string GetUIPrefabName() { return "keys"; }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        GameController.Instance.AddKeys(GetAmount());
    }
}

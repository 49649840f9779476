/*
 * A reward that adds its amount of Frendies through GameController, shown with the "FrendiesUI"
 * prefab.
 */
using UnityEngine;

public class FrendiesReward : BaseReward
{
    public FrendiesReward(int amount) : base(amount, RewardType.Frendies)
    {
    }

    public override string GetUIPrefabName()
    {
        return "FrendiesUI";
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        GameController.Instance.AddFrendies(GetAmount());
    }
}

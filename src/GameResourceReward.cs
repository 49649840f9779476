/*
 * A reward that adds an amount of one game resource type to the saved resource data. The resource
 * type is kept apart from the reward type, so one class serves several reward types.
 */
using Assets.Scripts.Core;

public class GameResourceReward : BaseReward
{
    private GameResourceType _type;

    public GameResourceReward(GameResourceType type, RewardType rewardType, int amount) : base(amount, rewardType)
    {
        _type = type;
    }

    public override string GetUIPrefabName()
    {
        throw new System.NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        // Writes straight into StorageController's save data under the stored resource type.
        StorageController.Instance.SavesData.GR.AddResources(_type, GetAmount());
    }
}

/*
 * A reward that adds the stored amount of hearts when received, under the OneLiveRefill type.
 */
namespace Assets.Scripts.Source.Core.Rewards.Rewards
{
    public class OneLiveRefillReward : BaseReward
    {
        public OneLiveRefillReward(int amount) : base(amount, RewardType.OneLiveRefill) { }

        public override string ToString()
        {
            return "OneLiveRefillReward";
        }

        public override string GetUIPrefabName() { return "oneliverefill"; }

        public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
        {
            // The amount passed at construction sets how many hearts are added, for example 2 adds
            // two.
            GameController.Instance.AddHearts(GetAmount());
        }
    }
}

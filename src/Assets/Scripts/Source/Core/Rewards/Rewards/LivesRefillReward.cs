/*
 * A reward that refills the player's hearts when received; it is stored under the LivesRefill type
 * and uses the "lives_refill" UI prefab.
 */
namespace Assets.Scripts.Source.Core.Rewards.Rewards
{
    public class LivesRefillReward : BaseReward
    {
        public LivesRefillReward(int amount) : base(amount, RewardType.LivesRefill) {}

        public override string ToString()
        {
            return "LivesRefillReward";
        }

        public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
        {
            // The refill ignores the constructor amount.
            GameController.Instance.RefillHearts();
        }

        public override string GetUIPrefabName() {return "lives_refill";}
    }
}

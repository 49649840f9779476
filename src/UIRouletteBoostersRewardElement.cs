/*
 * Roulette slot showing the first BoosterReward in the list, hidden when there is none.
 */
using System.Linq;

public class UIRouletteBoostersRewardElement : UIBaseRouletteRewardElement
{
	public override BaseReward GetRewardFromRewardList(RewardsList rl)
	{
		return rl.Rewards.FirstOrDefault((BaseReward x) => x is BoosterReward);
	}
}

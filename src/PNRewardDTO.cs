/*
 * A push-notification reward from the game server: the token key it answers to and its rewards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PNRewardDTO
{
	public string key;
	public List<RewardData> rewards;
}

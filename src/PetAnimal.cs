/*
 * Holds a pet's feeding state and its weighted reward list, which ReadPetRewards fills from XML.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class PetAnimal : BaseLockedObject
{
    public Vector3 StartPosition;

    public int EatingCount;
    public int TimeBetweenEating;
    public int LastEatTime;
    public int CurrentEatingCount;

    public EatState CurrentEatState;

    public List<RewardWithWeight> PetAnimalRewards;

    public float remainingTimeForNextEat;

    /// <summary>
    /// Replaces PetAnimalRewards with one entry per rewardwithweight element found from the
    /// reader's position onward. ReadToFollowing keeps scanning past the current element, so it
    /// reads to the end of the document. The type attribute is parsed ignoring case. Each reward
    /// then reads its own extra attributes from the same reader position.
    /// </summary>
    public void ReadPetRewards(XmlReader reader)
    {
        PetAnimalRewards = new List<RewardWithWeight>();
        while (reader.ReadToFollowing("rewardwithweight"))
        {
            int weight = System.Convert.ToInt32(reader.GetAttribute("weight"));
            int amount = System.Convert.ToInt32(reader.GetAttribute("amount"));
            RewardType type = (RewardType)System.Enum.Parse(typeof(RewardType), reader.GetAttribute("type"), true);
            BaseReward reward = BaseReward.CreateRewardByType(type, amount);
            RewardWithWeight roulleteReward = new RewardWithWeight()
            {
                reward = reward,
                weight = weight
            };
            PetAnimalRewards.Add(roulleteReward);
            reward.ReadAdditionalParamsFromXml(reader);
        }
    }

    public enum EatState
    {
        BetweenEating,
        NeedEat,
        GetReward
    }
}
